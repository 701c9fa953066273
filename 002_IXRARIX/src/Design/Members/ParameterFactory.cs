/*
 * Maps each MemberDesignType to its parameter builder and serializes builders together with that
 * type so they can be rebuilt on load. Create picks the builder; Write emits a version, the type
 * as Int16, the builder's own data and the version again; Read reverses this, calling Create with
 * default criteria to get a builder of the right type before it reads its data. Types lists the
 * enum values lazily, and Name gives display text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Aluminum;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.CFS;
using IXRARIX.Design.Members.Generic;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.Design.Members
{
    public static class ParameterFactory
    {
        /// <summary>
        /// Written at both ends of each record; changing it alters the format that Read checks.
        /// </summary>
        private const int Version = 20180515;

        /// <summary>
        /// Built once on first access to Types, and includes extension values of the enum.
        /// </summary>
        private static Lazy<IReadOnlyList<MemberDesignType>> mTypes = EnumHelpers.BuildLazyCollection<MemberDesignType>(includesExtensions: true);

        public static ParametersBuilder Create(DesignParameterCriteria criteria, MemberDesignType designType)
        {
            switch (designType)
            {
                case MemberDesignType.ConcreteColumn:
                    // Both concrete types share one builder class, with the flag true for columns
                    // and false for beams; only concrete receives the whole criteria rather than
                    // just its case summary.
                    return new ConcreteParametersBuilder(criteria, true);
                case MemberDesignType.ConcreteBeam:
                    return new ConcreteParametersBuilder(criteria, false);                    
                case MemberDesignType.Generic:
                    return new GenericParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.ColdForm:
                    return new CFSParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Wood:
                    return new WoodParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Steel:
                    return new SteelParameters.Builder(criteria.CaseSummary);
                case MemberDesignType.Aluminum:
                    return new AluminumParameters.Builder(criteria.CaseSummary);
                // Any value without a case ends here, including an Int16 read from a stream that
                // matches no member.
                default:
                    throw new IXRARIXException("designType type not recognized");
            }
        }

        public static void Write(BinaryWriter stream, ParametersBuilder builder)
        {
            stream.Write(Version);
            // The type goes before the builder's payload so Read knows which builder to create
            // before reading it.
            stream.Write((Int16)builder.DesignType);
            builder.Write(stream);
            stream.Write(Version);
        }

        public static ParametersBuilder Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, nameof(ParameterFactory), Version);
            var designType = (MemberDesignType)stream.ReadInt16();
            // Criteria are not stored in the stream, so a read builder is constructed with
            // DesignParameterCriteria.Default, whose case summary is all false.
            var builder = Create(DesignParameterCriteria.Default, designType);
            builder.Read(stream, project);
            // Consumes the trailing Version that Write appends after the builder's payload, using
            // the version from the leading check.
            ReadFile.DoubleCheckVersion(stream, version);
            return builder;
        }

        public static IReadOnlyList<MemberDesignType> Types
        {
            get { return mTypes.Value; }
        }

        public static string Name(this MemberDesignType type)
        {
            switch (type)
            {
                case MemberDesignType.ConcreteColumn:
                    return "Concrete Column";
                case MemberDesignType.ConcreteBeam:
                    return "Concrete Beam";
                case MemberDesignType.Generic:
                    return "Generic";
                case MemberDesignType.ColdForm:
                    return "Cold Form Steel";
                case MemberDesignType.Wood:
                    return "Wood";
                case MemberDesignType.Steel:
                    return "Steel";
                case MemberDesignType.Aluminum:
                    return "Aluminum";
                // Must cover the same types as Create; a type without a name throws.
                default:
                    throw new IXRARIXException("Add a new MemberDesignType?");
            }
        }
    }
}
