/*
 * Runs a concrete beam check for design members against a set of analysis result cases. Each entry
 * point builds one BeamDesigner holding the model, the criteria and a snapshot of the result
 * cases. InternalDesign then turns each beam into a design-library member, with an adjusted shape,
 * an unbraced length, fixed K factors and one demand set per result case, and merges the
 * criteria's unity limit into the beam's own parameters. Forces pass through RotatedResult, which
 * re-maps shear and moment axes when the shape's principal angle is non-zero.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Members.Steel;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Design.Members.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class BeamDesigner
    {
        readonly IReadonlyModel mModel;
        readonly Criteria mCriteria;
        readonly IReadOnlyList<ResultCase> mAnalysisResults;
        /// <summary>
        /// Shared by every member built here, so all beams get the same K-factor pair.
        /// </summary>
        static readonly KPair KFactors = new KPair(1, false, 1, false, 1);

        /// <summary>
        /// Unlike DesignMany, this designs the beam even when its DisableChecks is set.
        /// </summary>
        public static MemberCheck Design(DesignMember beam, IReadonlyModel model, Criteria criteria, IEnumerable<ResultCase> analysisResults)
        {
            Debugging.AssertObject(beam, "beam sent to BeamDesign.Design");
            var pipeline = new BeamDesigner(model, criteria, analysisResults);
            return pipeline.InternalDesign(beam);
        }

        public static IReadOnlyList<MemberCheck> DesignMany(IEnumerable<DesignMember> beams, IReadonlyModel model, Criteria criteria, IEnumerable<ResultCase> analysisResults)
        {

            Debugging.AssertObject(beams, "beams sent to BeamDesign.DesignMany");
            Debugging.AssertCondition(beams.All(b => b != null), "null beam sent to BeamDesign.DesignMany");
            var instance = new BeamDesigner(model, criteria, analysisResults);
            // Beams with DisableChecks are left out, so the returned list can be shorter than the
            // input and its indices need not line up with it; the remaining beams keep input order
            // and share one designer.
            return beams.Where(beam=> !beam.DisableChecks).Select(beam=> instance.InternalDesign(beam)).ToImmutableList();
        }

        BeamDesigner(IReadonlyModel model, Criteria criteria, IEnumerable<ResultCase> analysisResults)
        {
            Debugging.AssertObject(model, "model sent to BeamDesigner");
            Debugging.AssertObject(criteria, "criteria sent to BeamDesigner");
            Debugging.AssertObject(analysisResults, "analysisResults sent to BeamDesigner");
            Debugging.AssertCondition(analysisResults.Any(), "empty analysisResults sent to BeamDesigner");

            mModel = model;
            mCriteria = criteria;
            // The result cases are copied into an immutable list, so every beam is checked against
            // the same set.
            mAnalysisResults = analysisResults.ToImmutableList();
        }


        MemberCheck InternalDesign(DesignMember beam)
        {
            var member = BuildMember(beam);
            var parameters = BuildFinalParameters(beam);

            // A non-null emergency message means the check process could not be built, and it
            // becomes the beam's result; a null design with no message yields null.
            var design = ConcreteBeamCheckProcess.TryConstruct(member, parameters, new System.Threading.CancellationToken(), out var emergency);
            if(emergency is { })
                return new MemberCheck(member.ID, emergency);
            // Only the unity calculation is guarded; exceptions from BuildMember or
            // BuildFinalParameters reach the caller.
            try
            {
                return design?.CalculateUnity();
            }
            catch (Exception e)
            {
                return new MemberCheck(member.ID, "Design Failed: " + e.Message);
            }
        }

        IXRARIX.Design.Members.Model.DesignMember BuildMember(DesignMember beam)
        {
            // No connections are given and bracing is unbraced over beam.Length, so the check
            // treats the beam as one unbraced span.
            return new IXRARIX.Design.Members.Model.DesignMember(memberID: beam.Member.ID,
                                                         concrete: mModel.Concrete,
                                                         shape: MakeShape(beam),
                                                         length: beam.Length,
                                                         connections: null,
                                                         bracing: Bracing.MakeUnbraced(beam.Length),
                                                         kFactors: KFactors,
                                                         framing: Core.Engineering.Framing.Beam,

                                                         results: MakeResults(beam));
        }
        ConcreteBeamParameters BuildFinalParameters(DesignMember beam)
        {
            // Keeps the beam's own concrete parameters and replaces only the unity success limit
            // with the criteria value.
            var builder = beam.ConcreteBeamParams.ToBuilder();
            builder.UnitySuccessLimit = mCriteria.ConcreteCriteria.UnitySuccessLimit;
            return builder.ToImmutable();
        }
        RectangleShape MakeShape(DesignMember beam)
        {
            return beam.Member.AdjustedShape(mModel.Thickness(beam.Member));

        }

        bool IsWonky(DesignMember beam)
        {
            return (MakeShape(beam).PrincipalAngle).NotZero();
        }
        private IReadOnlyList<MemberDemands> MakeResults(DesignMember beam)
        {
            return mAnalysisResults.Select(result=> new MemberDemands(false,
                    false,
                    false,
                    DesignController.MakeDesignParent(result.Parent, result.Tag),
                    MakeAnalysisResult(result, beam),
                    beam.ID,
                    1,
                    1)).ToList();
        }

        private RotatedResult MakeAnalysisResult(ResultCase result, DesignMember member)
        {
            // Single throws unless the result case holds exactly one result whose model object ID
            // matches this beam's member.
            return result.MemberResults.Single<MemberResult>(r => member.Member.ID == r.ModelObject.ID).Core.Map<IMemberResult, RotatedResult>(core => new RotatedResult(core, IsWonky(member)));
        }

        /// <summary>
        /// Forwards location data unchanged, re-maps member forces, and throws
        /// NotSupportedException for any stress or displacement query.
        /// </summary>
        class RotatedResult : IMemberResult, ILineResult<MemberDisplacement>, ILineResult, ILineResult<MemberForce>, ILineResult<MemberStress>
        {
            IMemberResult mCore;
            bool mIsWonky;
            public RotatedResult(IMemberResult core, bool isWonky)
            {
                mCore = core;
                mIsWonky = isWonky;
            }
            /// <summary>
            /// Fx and Mx pass through. With core Vy = 5 and Mz = 12, a non-wonky beam gives Vy =
            /// -5, Vz = 0, My = 0, Mz = -12, while a wonky one gives Vy = 0, Vz = 5, My = 12, Mz =
            /// 0, moving the values without a sign change. Any other force throws.
            /// </summary>
            public double this[MemberForce type, int location] => type switch
            {
                MemberForce.Fx or MemberForce.Mx => mCore[type, location],
                MemberForce.Vy => mIsWonky ? 0 : -mCore[type, location],
                MemberForce.Vz => mIsWonky ? mCore[MemberForce.Vy, location] : 0,
                MemberForce.My => mIsWonky ? mCore[MemberForce.Mz, location] : 0,
                MemberForce.Mz => mIsWonky ? 0 : -mCore[MemberForce.Mz, location],
                _ => throw new IXRARIXException("add a new member force?")
            };

            public double Length => mCore.Length;

            public int Locations => mCore.Locations;

            public string MemberName => mCore.MemberName;
            public ILine3D UndisplacedLocation => mCore.UndisplacedLocation;

            public double Offset(int location)
            {
                return mCore.Offset(location);
            }

            /// <summary>
            /// Timing is returned for the requested type as it is, so it is not re-mapped the way
            /// the force values are.
            /// </summary>
            public IWhen When(MemberForce type, int location)
            {
                return mCore.When(type, location);
            }

            public double this[MemberStress type, int location] => throw new NotSupportedException();

            public double this[MemberDisplacement type, int location] => throw new NotSupportedException();


            public IWhen When(MemberStress type, int location)
            {
                throw new NotSupportedException();
            }

            public IWhen When(MemberDisplacement type, int location)
            {
                throw new NotSupportedException();
            }
        }
    }
}
