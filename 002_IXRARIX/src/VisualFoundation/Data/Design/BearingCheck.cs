/*
 * Holds the bearing results at one location, one CheckResult per entry passed in, and reports the
 * governing one as the result with the highest unity ratio. Results are fixed once built, and
 * WithAverage attaches an average pressure by making a new result.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using System.Linq;

using IXRARIX.Core.Interfaces;

using System.Collections.Immutable;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class BearingCheck
    {
        private readonly IPoint3D mLocation;
        private readonly IReadOnlyList<CheckResult> mChecks;
        public IPoint3D Location => mLocation;
        public IReadOnlyList<CheckResult> Checks => mChecks;

        public BearingCheck(IPoint3D loction, IEnumerable<CheckResult> checks)
        {
            Debugging.AssertObject(loction, "location sent to BearingCheck");
            Debugging.AssertObject(checks, "checks sent to BearingCheck");
            mLocation = loction.ToImmutable();
            // ToImmutableArray enumerates checks once here, so later changes to the source
            // collection do not show in Checks.
            mChecks = checks.ToImmutableArray();
        }

        /// <summary>
        /// With no checks the unity is 0, which reads as passing.
        /// </summary>
        public double WorstCaseUnity => WorstCheck?.Unity ?? 0;
        public CheckResult WorstCheck => Checks.Any() ? Checks.MaxBy(cr => cr.Unity) : null;


        public class CheckResult
        {
            private readonly double mPressure;
            private readonly double mCapacity;
            private readonly FactoredCombinationInfo mFCInfo;
            private readonly double mAveragePressure;
            public double Pressure => mPressure;
            public double Capacity => mCapacity;
            public FactoredCombinationInfo FCInfo => mFCInfo;
            public double AveragePressure => mAveragePressure;
            /// <summary>
            /// The sign of the pressure is ignored, so a pressure of -150 with a capacity of 100
            /// gives 1.5. A capacity of zero or less gives 10, so the result reads as failing.
            /// </summary>
            public double Unity => Capacity > 0 ? Math.Abs(Pressure) / Capacity : 10;
            public CheckResult(double pressure, double capacity, FactoredCombinationInfo fcInfo, double averagePressure)
            {
                mPressure = pressure;
                mCapacity = capacity;
                mFCInfo = fcInfo;
                mAveragePressure = averagePressure;
            }

            /// <summary>
            /// Returns a copy with only the average replaced and leaves the original unchanged.
            /// </summary>
            public CheckResult WithAverage(double averagePressure)
            {
                return new CheckResult(Pressure, Capacity, FCInfo, averagePressure);
            }
        }
    }
}
