/*
 * Collects punching shear results for one named group of objects. It keeps the largest check
 * boundary for display and picks the governing result by unity ratio. Each result wraps a
 * PunchingDemand and a CheckUnity and passes their values through. Instances do not change.
 * Through the public constructor, Error and Warning stay null, and WithWarning returns a new
 * instance that carries a warning.
 */
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using System.Linq;


using IXRARIX.Core.Interfaces;

using System.Collections.Immutable;
using IXRARIX.Design;
using IXRARIX.Design.Plates;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class PunchingCheck
    {
        private readonly string mGroupName;
        private readonly string mError;
        private readonly string mWarning;
        private readonly IReadOnlyList<CheckResult> mChecks;
        private readonly IReadOnlyList<int> mObjects;
        private readonly IPolygon3D mBoundary;
        private readonly string mReinfDisplay;

        public string GroupName => mGroupName;
        public string Error => mError;
        public string Warning => mWarning;

        public IReadOnlyList<CheckResult> Checks => mChecks;
        public IReadOnlyList<int> Objects => mObjects;
        public IPolygon3D Boundary => mBoundary;
        public string ReinfDisplay => mReinfDisplay;

        public PunchingCheck(string groupName, IEnumerable<CheckResult> checks, IEnumerable<int> objects, string reinfDisplay)
        {
            Debugging.AssertObject(checks, "checks sent to PunchingCheck");
            Debugging.AssertString(reinfDisplay, "reinforcement sent to PunchingCheck");
            mGroupName = groupName;
            mError = null;
            mWarning = null;
            mChecks = checks.ToImmutableList();
            mObjects = objects.ToImmutableList();
            // Picks the boundary with the greatest area among all results. For example, areas of
            // 2.0 and 3.5 keep the 3.5 boundary.
            mBoundary = checks.Select(c => c.Boundary).MaxBy(b => b.Area);
            mReinfDisplay = reinfDisplay;
        }

        /// <summary>
        /// Takes every field as given, so WithWarning can copy the existing state while replacing
        /// only the warning.
        /// </summary>
        private PunchingCheck(string groupName, string error, string warning, ImmutableList<CheckResult> checks, IEnumerable<int> objects, IPolygon3D boundary, string reinfDisplay)
        {
            mGroupName = groupName;
            mError = error;
            mWarning = warning;
            mChecks = checks;
            mObjects = objects.ToImmutableList();
            mBoundary = boundary;
            mReinfDisplay = reinfDisplay;
        }

        /// <summary>
        /// With no checks, the unity is 0 when no error is set and 10 when one is, so a group with
        /// an error still reads as failing.
        /// </summary>
        public double WorstCaseUnity => WorstCheck?.Unity ?? (Error == null ? 0.0 : 10.0);

        /// <summary>
        /// The Any guard keeps MaxBy from running on an empty list, and null is returned instead.
        /// </summary>
        public CheckResult WorstCheck => Checks.Any() ? Checks.MaxBy(cr => cr.Unity) : null;

        public PunchingCheck WithWarning(string warning)
        {
            // A null warning returns this same instance instead of a copy.
            if(warning == null)
            {
                return this;
            }

            return new PunchingCheck(GroupName, Error, warning, Checks.ToImmutableList(), Objects, Boundary, ReinfDisplay);
        }

        public class CheckResult{
            private readonly PunchingDemand mDemand;
            private readonly CheckUnity mCheck;
            private readonly IPolygon3D mBoundary;

            public CheckResult(IPolygon3D boundary, PunchingDemand demand, CheckUnity punchingCheck)
            {
                mDemand = demand;
                mBoundary = boundary;
                mCheck = punchingCheck;
            }
            
            /// <summary>
            /// Combination info, applied load and soil-footing come from the demand. Vu, PhiVn,
            /// Unity, Details and Error come from the CheckUnity, so Vu here is the check's demand,
            /// not PunchingDemand.Vu.
            /// </summary>
            public FactoredCombinationInfo FCInfo => mDemand.Info;

            public double AppliedLoad => mDemand.AppliedLoad;
            public double SoilFooting => mDemand.SoilFooting;
            public IPolygon3D Boundary => mBoundary;
            public double Vu => mCheck.Demand;
            public double PhiVn => mCheck.Capacity;
            public double Unity => mCheck.Ratio;
            public IReadOnlyCollection<Detail> Details => mCheck.Details;
            public string Error => mCheck.Error;
        }
    }
}
