/*
 * Gathers all analysis results of one factored load combination: plate, member, pile and pier
 * results, the bearing mesh result, a statics check, and the self weight with its location. The
 * combined result set and the extremes are built lazily on first use, the extremes from this case
 * itself. Deep cloning rebuilds the case against a read reference, finding the combination by ID
 * and cloning each per-object result, while the bearing, statics check and self weight are shared.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.MeshResults;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.FEA.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class ResultCase
    {
        private readonly int mTag;
        private FactoredCombination mParent;
        private readonly Lazy<HashSet<Result>> mAll;
        private readonly Lazy<Extremes> mExtremes;

        private readonly IReadOnlyList<PlateResult> mPlateResults;
        private readonly MeshResult mBearing;

        private readonly IReadOnlyList<MemberResult> mMemberResults;
        private readonly IReadOnlyList<PileResult> mPileResults;
        private readonly IReadOnlyList<PierResult> mPierResults;

        private readonly StaticsCheck mStaticsCheck;

        private readonly ImmutableVector mSelfWeight;
        private readonly ImmutablePoint3D mSelfWeightLocation;

        public ResultCase(int tag, FactoredCombination combo,
            ImmutableArray<PlateResult> plateResults,
            MeshResult bearing,
            ImmutableArray<MemberResult> memberResults,
            ImmutableArray<PileResult> pileResults,
            ImmutableArray<PierResult> pierResults,
            StaticsCheck staticsCheck,
            IVector3D selfWeight,
            IPoint3D selfWeightLocation)
        {
            mTag = tag;
            Parent = combo;
            this.mMemberResults = memberResults;
            this.mPileResults = pileResults;
            this.mPlateResults = plateResults;
            this.mBearing = bearing;
            this.mPierResults = pierResults;
            this.mStaticsCheck = staticsCheck;
            // A null self weight becomes the zero vector and a null location the origin, so
            // HasSelfWeight is false and later reads need no null checks.
            this.mSelfWeight = selfWeight?.ToImmutable() ?? ImmutableVector.Zero;
            this.mSelfWeightLocation = selfWeightLocation?.ToImmutable() ?? ImmutablePoint3D.Origin;
            // Both lazies capture this instance and read the result lists, which are readonly and
            // set only in the constructors, so the built set and extremes match those lists.
            mAll = new Lazy<HashSet<Result>>(BuildAll);
            mExtremes = new Lazy<Extremes>(() => new Extremes(this));
        }

        public ResultCase DeepClone(IReadReference reference)
        {
            return new ResultCase(this, reference);
        }

        private ResultCase(ResultCase toDeepClone, IReadReference reference)
        {
            mTag = toDeepClone.Tag;
            // The combination is looked up by the source's ID, so the clone points at the object
            // the reference holds under that ID rather than at the source's combination.
            Parent = reference.FindObjectByID<FactoredCombination>(toDeepClone.Parent.ID);
            mMemberResults = Clone(toDeepClone.MemberResults, r => r.DeepClone(reference));

            mPlateResults = Clone(toDeepClone.PlateResults, r => r.DeepClone(reference));

            // Taken over by reference, not cloned, so both cases share this object, as with the
            // statics check and self weight below.
            mBearing = toDeepClone.Bearing;

            mPileResults = Clone(toDeepClone.PileResults, r => r.DeepClone(reference));

            mPierResults = Clone(toDeepClone.PierResults, r => r.DeepClone(reference));

            mStaticsCheck = toDeepClone.StaticsCheck;
            mSelfWeight = toDeepClone.SelfWeight;
            mSelfWeightLocation = toDeepClone.SelfWeightLocation;

            mAll = new Lazy<HashSet<Result>>(BuildAll);
            mExtremes = new Lazy<Extremes>(() => new Extremes(this));
        }
        
        private ImmutableArray<T> Clone<T>(IEnumerable<T> results, Func<T, T> clone)
        {
            return results.Select(clone).ToImmutableArray();
        }

        /// <summary>
        /// Bearing is left out; only the four per-object result lists go into the set, and
        /// duplicates collapse by the results' equality.
        /// </summary>
        private HashSet<Result> BuildAll()
        {
            var hs = new HashSet<Result>();
            hs.AddRange(MemberResults);
            hs.AddRange(PileResults);
            hs.AddRange(PlateResults);
            hs.AddRange(PierResults);
            return hs;
        }

        public int Tag => mTag;

        public FactoredCombination Parent
        {
            get => mParent;
            set
            {
                mParent = value;
            }
        }

        /// <summary>
        /// Reads through Parent, so it follows any later assignment to that property.
        /// </summary>
        public string FullName => Parent.Name;

        /// <summary>
        /// Strength for a strength combination; every other kind (allowable, deflection, no
        /// design) is a service level result.
        /// </summary>
        public LoadCaseType Type => Parent.CombinationType == CombinationType.Strength ? LoadCaseType.Strength : LoadCaseType.Service;

        public IReadOnlyList<PlateResult> PlateResults => mPlateResults;
        public MeshResult Bearing => mBearing;
        public IReadOnlyList<MemberResult> MemberResults => mMemberResults;
        public IReadOnlyList<PileResult> PileResults => mPileResults;
        public IReadOnlyList<PierResult> PierResults => mPierResults;

        public IEnumerable<Result> Results => mAll.Value;

        /// <summary>
        /// Membership is tested against the hash set, which is built on the first call.
        /// </summary>
        public bool Contains(Result r) => Results.Contains(r);

        public Extremes Extremes => mExtremes.Value;

        public StaticsCheck StaticsCheck => mStaticsCheck;
        /// <summary>
        /// Length is compared with zero, so any non-zero self weight counts, and the zero vector
        /// stored for null input does not.
        /// </summary>
        public bool HasSelfWeight => SelfWeight.Length > 0;

        public ImmutableVector SelfWeight => mSelfWeight;
        public ImmutablePoint3D SelfWeightLocation => mSelfWeightLocation;

        /// <summary>
        /// Only service cases can match; any other LoadCase type, or null, gives false.
        /// </summary>
        public bool DependsOn(LoadCase lc)
        {
            var sc = lc as ServiceCase;
            return sc != null && Parent.ContainsServiceCase(sc);
        }
    }
}
