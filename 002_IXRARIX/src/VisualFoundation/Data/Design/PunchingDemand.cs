/*
 * Stores the applied load and soil-footing value for one factored combination and exposes the net
 * punching demand as Vu.
 */
using System;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class PunchingDemand:IXRARIX.Design.Plates.Concrete.IPunchingDemand
    {
        private readonly double mAppliedLoad;
        private readonly double mSoilFooting;
        private readonly IXRARIX.Data.Load.FactoredCombinationInfo mInfo;

        public PunchingDemand(double appliedLoad, double soilFooting, IXRARIX.Data.Load.FactoredCombinationInfo info)
        {
            mAppliedLoad = appliedLoad;
            mSoilFooting = soilFooting;
            mInfo = info;
        }

        /// <summary>
        /// Takes the size of the difference, so applied 120 with soil 30 gives 90, and applied 30
        /// with soil 120 also gives 90.
        /// </summary>
        public double Vu => Math.Abs(AppliedLoad - SoilFooting);
        public double AppliedLoad => mAppliedLoad;
        public double SoilFooting => mSoilFooting;
        public IXRARIX.Data.Load.FactoredCombinationInfo Info => mInfo;
    }
}
