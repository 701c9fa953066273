/*
 * Describes the seismic design inputs as an immutable value: the short-period spectral
 * acceleration, the design category, and four component infos for site, force resisting system,
 * building and period. Changes are made in one of two ways. Each With method returns a new
 * instance that differs in one part, or the value is converted to the mutable Builder, edited, and
 * turned back with ToImmutable. The Builder is also the serialized form and writes the parts in a
 * fixed order between two version stamps. Validation, equality and the report all walk the same
 * four component infos.
 */
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using IXRARIX.Data.Load.Building_Codes.ASCE7;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Serialization;

namespace IXRARIX.Data.Load.ASCE7
{
    public class SeismicCriteria
    {
        /// <summary>
        /// Shared instance made by the static initializer below; its SDS of 0.15 meets the positive
        /// check in the constructor.
        /// </summary>
        public static SeismicCriteria Default => _default;

        public SeismicCriteria(
            double sds,
            SeismicDesignCategory sdc,
            SiteInfo siteInfo,
            SFRSInfo sfrs,
            BuildingInfo buildingInfo,
            PeriodInfo periodInfo)
        {
            // These assertions require a positive SDS and non-null parts, and they run again each
            // time a With method or ToImmutable builds a new instance.
            Debugging.AssertCondition(sds > 0, "sds must be positive in SeismicCriteria");
            Debugging.AssertObject(siteInfo, "SiteInfo sent to SeismicData");
            Debugging.AssertObject(sfrs, "SFRSInfo sent to SeismicData");
            Debugging.AssertObject(buildingInfo, "BuildingInfo sent to SeismicData");
            Debugging.AssertObject(periodInfo, "PeriodInfo sent to SeismicData");

            _sds = sds;
            _sdc = sdc;
            _site = siteInfo;
            _sfrs = sfrs;
            _bldg = buildingInfo;
            _period = periodInfo;
        }

        public Builder ToBuilder() => new Builder(this);

        public SeismicCriteria WithSDS(double sds) => new SeismicCriteria(sds, SeismicDesignCategory, Site, SeismicForceSystem, BuildingInfo, Period);
        public SeismicCriteria WithSDC(SeismicDesignCategory sdc) => new SeismicCriteria(SDS, sdc, Site, SeismicForceSystem, BuildingInfo, Period);
        /// <summary>
        /// These three rebuild only the force resisting system part through its own With methods
        /// and copy every other part unchanged.
        /// </summary>
        public SeismicCriteria WithType5Irregularity(bool type5Irreg) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, SeismicForceSystem.WithType5Irregularity(type5Irreg), BuildingInfo, Period);
        public SeismicCriteria WithOmega(IReadOnlyList<double> omega) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, SeismicForceSystem.WithOmega(omega), BuildingInfo, Period);
        public SeismicCriteria WithRho(IReadOnlyList<double> rho) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, SeismicForceSystem.WithRho(rho), BuildingInfo, Period);
        public SeismicCriteria With(SiteInfo site) => new SeismicCriteria(SDS, SeismicDesignCategory, site, SeismicForceSystem, BuildingInfo, Period);
        public SeismicCriteria With(SFRSInfo sfrs) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, sfrs, BuildingInfo, Period);
        public SeismicCriteria With(BuildingInfo bldg) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, SeismicForceSystem, bldg, Period);
        public SeismicCriteria With(PeriodInfo period) => new SeismicCriteria(SDS, SeismicDesignCategory, Site, SeismicForceSystem, BuildingInfo, period);

        public double SDS { get { return _sds; } }
        public SeismicDesignCategory SeismicDesignCategory { get { return _sdc; } }
        public SiteInfo Site { get { return _site; } }
        public SFRSInfo SeismicForceSystem { get { return _sfrs; } }
        public BuildingInfo BuildingInfo { get { return _bldg; } }
        public PeriodInfo Period { get { return _period; } }

        /// <summary>
        /// Each component info is turned into its Builder before reporting, and the risk category
        /// row is placed ahead of them.
        /// </summary>
        public DataTable GetReportTable(RiskCategory risk) =>
            Utilities.ThreeColumnDataTable(
                "Seismic Criteria",
                MoreLinq.Enumerate<IASCE7Data>(
                        Site, SeismicForceSystem, BuildingInfo, Period
                    )
                    .Select(i => i.ToBuilder())
                    .Prepend(new RiskUI(risk))
                    .Select(i => i.BuildReport()));

        /// <summary>
        /// Returns the first error message found, or null when everything is valid. The ?? chain
        /// stops at the first non-null result, so later parts are not checked, and this order
        /// decides which message is reported. For example, with SDS 0 the result is the SDS message
        /// even if Site is also invalid.
        /// </summary>
        public string IsValid() => (SDS > 0 ? null : "SDs must be positive")
            ?? Site.IsValid()
            ?? SeismicForceSystem.IsValid()
            ?? BuildingInfo.IsValid()
            ?? Period.IsValid();

        public override bool Equals(object obj) => Equals(obj as SeismicCriteria);

        /// <summary>
        /// Only Site feeds the hash. This stays consistent with Equals as long as Site remains
        /// among the compared parts and its own equality and hash agree.
        /// </summary>
        public override int GetHashCode() => Site.GetHashCode();

        public bool Equals(SeismicCriteria other)
        {
            // Equals(object) passes null for any object that is not a SeismicCriteria, so this
            // branch also returns false for those.
            if ((object)other is null)
                return false;
            // SDS is compared through DoubleUtility rather than ==, while the remaining parts use
            // their own == operators.
            return DoubleUtility.Equals(SDS, other.SDS) &&
                SeismicDesignCategory == other.SeismicDesignCategory &&
                Site == other.Site &&
                SeismicForceSystem == other.SeismicForceSystem &&
                BuildingInfo == other.BuildingInfo &&
                Period == other.Period;
        }
        public static bool operator ==(SeismicCriteria a, SeismicCriteria b)
        {
            // Casting to object forces a reference comparison, so these checks do not recurse into
            // this operator; the same instance, or two nulls, count as equal.
            if ((object)a == (object)b)
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(SeismicCriteria a, SeismicCriteria b) => !(a == b);

        public class Builder : UIObject, Core.Interfaces.IReadWrite
        {
            /// <summary>
            /// Written both before and after the payload; any change to the field order in Write
            /// and Read needs a new value here.
            /// </summary>
            private const int VERSION = 20201022;

            /// <summary>
            /// Reads the private fields of the given instance directly and converts each part to
            /// its own Builder, so edits made here leave the original untouched.
            /// </summary>
            public Builder(SeismicCriteria data)
            {
                SDS = data._sds;
                SeismicDesignCategory = data._sdc;
                Site = data._site.ToBuilder();
                SeismicForceSystem = data._sfrs.ToBuilder();
                BuildingInfo = data._bldg.ToBuilder();
                Period = data._period.ToBuilder();
            }

            /// <summary>
            /// Builds a new immutable instance, which runs the constructor assertions again on the
            /// edited values.
            /// </summary>
            public SeismicCriteria ToImmutable() => new SeismicCriteria(SDS, SeismicDesignCategory, Site.ToImmutable(), SeismicForceSystem.ToImmutable(), BuildingInfo.ToImmutable(), Period.ToImmutable());

            public double SDS { get; set; }
            public SeismicDesignCategory SeismicDesignCategory { get; set; }
            public SiteInfo.Builder Site { get; set; }
            public SFRSInfo.Builder SeismicForceSystem { get; set; }
            public BuildingInfo.Builder BuildingInfo { get; set; }
            public PeriodInfo.Builder Period { get; set; }

            /// <summary>
            /// The order is SDS, design category as int, Site, force system, building, then period.
            /// Read must follow it exactly, because the stream carries no field tags.
            /// </summary>
            public void Write(BinaryWriter stream)
            {
                stream.Write(VERSION);
                stream.Write(SDS);
                stream.Write((int)SeismicDesignCategory);
                Site.Write(stream);
                SeismicForceSystem.Write(stream);
                BuildingInfo.Write(stream);
                Period.Write(stream);
                stream.Write(VERSION);
            }

            public void Read(BinaryReader stream)
            {
                // The version read here is handed on so that the trailing stamp written by Write
                // can be checked after all parts are read.
                int firstVersion = ReadFile.CheckVersion(stream, "Builder", VERSION);

                SDS = stream.ReadDouble();
                // Casting an int to an enum does no range check, so an unknown stored number
                // becomes an undefined SeismicDesignCategory.
                SeismicDesignCategory = (SeismicDesignCategory)stream.ReadInt32();
                Site = read<SiteInfo.Builder>(stream);
                SeismicForceSystem = read<SFRSInfo.Builder>(stream);
                BuildingInfo = read<BuildingInfo.Builder>(stream);
                Period = read<PeriodInfo.Builder>(stream);

                ReadFile.DoubleCheckVersion(stream, firstVersion);
            }

            /// <summary>
            /// Creates an empty part with its parameterless constructor and lets that part fill
            /// itself from the stream.
            /// </summary>
            internal static T read<T>(BinaryReader stream) where T : Core.Interfaces.IReadWrite, new()
            {
                T result = new T();
                result.Read(stream);
                return result;
            }
        }

        private static readonly SeismicCriteria _default = new SeismicCriteria(
            0.15,
            SeismicDesignCategory.A,
            SiteInfo.Default,
            SFRSInfo.Default,
            BuildingInfo.Default,
            PeriodInfo.Default);

        private readonly double _sds;
        private readonly SeismicDesignCategory _sdc;
        private readonly SiteInfo _site;
        private readonly SFRSInfo _sfrs;
        private readonly BuildingInfo _bldg;
        private readonly PeriodInfo _period;
    }
}
