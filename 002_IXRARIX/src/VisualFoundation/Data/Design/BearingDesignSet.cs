/*
 * One bearing check for one factored combination. It pairs that combination's bearing results on
 * the mesh with a capacity, and reads demand, node location and unity per plate node through the
 * plate-ID-to-element map.
 */
using System.Collections.Immutable;
using IXRARIX.Core.Engineering.MeshResults;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;


namespace IXRARIX.VisualFoundation.Data.Design
{
    public class BearingDesignSet
    {
        private readonly MeshResult mResult;
        private readonly ImmutableDictionary<int, int> mMap;
        private readonly FactoredCombinationInfo mCombo;
        private readonly double mCapacity;

        public BearingDesignSet(FactoredCombinationInfo combo, double capacity, MeshResult mesh, ImmutableDictionary<int,int> plateMap)
        {
            mCombo = combo;
            mCapacity = capacity;
            mResult = mesh;
            mMap = plateMap;
        }

        public FactoredCombinationInfo Combo
        {
            get { return mCombo; }
        }

        public double Capacity
        {
            get { return mCapacity; }
        }

        public IPoint3D Location(int plateID, int nodeIndex)
        {
            // The plate ID selects the mesh element and nodeIndex the point within it; an unknown
            // ID throws KeyNotFoundException.
            return mResult.Element(mMap[plateID])[nodeIndex];
        }

         public double Demand(int plateID, int nodeIndex)
        {
            return mResult.Results[mMap[plateID]][nodeIndex];
        }

        public double Unity(int plateID, int nodeIndex)
        {
            // For example, 2500 / 3000 = 0.833. A zero capacity gives infinity or NaN rather than
            // an exception.
            return Demand(plateID,nodeIndex) / Capacity;
        }
    }
}
