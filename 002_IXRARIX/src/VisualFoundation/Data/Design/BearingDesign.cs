/*
 * Checks soil bearing for a foundation model. BearingDesignController.Check turns each analysis
 * result that the criteria mark for bearing into a BearingDesignSet. It then folds all sets into
 * one mesh result that keeps, per plate node, the largest unity seen. BearingDesign holds those
 * sets, that envelope and a map from plate ID to the plate's position in the model's plate list,
 * which also serves as the element index into the mesh results.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Engineering.MeshResults;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class BearingDesign
    {
        /// <summary>
        /// Shared instance with no sets, a null envelope and a null map. HasChecks is false,
        /// MaxUnity and PlateUnity give 0 and UnityAtPoint gives null, so none of these reach the
        /// null map.
        /// </summary>
        public static BearingDesign Empty
        {
            get { return mEmpty; }
        }

        private static readonly BearingDesign mEmpty;

        private readonly MeshResult mMaxResult;

        private readonly ImmutableDictionary<int, int> mMap;

        public BearingDesign(ImmutableArray<BearingDesignSet> checks, MeshResult max, ImmutableDictionary<int,int> plateMap)
        {
            Sets = checks;
            mMaxResult = max;
            mMap = plateMap;
        }

        public IReadOnlyList<BearingDesignSet> Sets { get; }

        public bool HasChecks
        {
            // Both checks are needed: Empty has no envelope, and a design with no qualifying
            // combinations has an envelope but zero sets.
            get { return Sets.Count > 0 && mMaxResult != null; }
        }

        public double MaxUnity
        {
            get { return mMaxResult?.Max ?? 0; }
        }

        public double? UnityAtPoint(int plateID, IPoint3D point)
        {
            // The null-conditional skips the whole call, map lookup included, when there is no
            // envelope. An ID missing from the map throws KeyNotFoundException.
            return mMaxResult?.ValueAtPoint(mMap[plateID], point);
        }

        public double PlateUnity(int plateID)
        {
            var mesh = mMaxResult;
            if (mesh == null) return 0;
            // Largest unity over that plate's element nodes; for example, node values 0.4, 0.9 and
            // 0.7 give 0.9.
            return mesh.Results[mMap[plateID]].Max();
        }

        static BearingDesign()
        {
            mEmpty = new BearingDesign(ImmutableArray<BearingDesignSet>.Empty, null,null);
        }

    }

    internal class BearingDesignController
    {
        public static BearingDesign Check(DesignInput mInput)
        {
            // A repeated plate ID makes Add throw, since its second value differs from the first.
            var map = ImmutableDictionary.CreateBuilder<int, int>();
            for (int i = 0; i < mInput.Model.Plates.Count; i++)
                map.Add(mInput.Model.Plates[i].ID, i);
            var frc = map.ToImmutable();

            var sets = mInput.AnalysisResults.Where(rc => mInput.Criteria.IsUsedForBearing(rc.Parent)).Select(rc => new BearingDesignSet(DesignController.GetFCInfo(rc.Parent), Factor(mInput, rc.Parent), rc.Bearing, frc)).ToImmutableArray();
            var mesh = mInput.Model.Mesh.BasicMesh;
            var res = DoubleUtility.CreateArray(mesh.ElementCount, 3);
            // Each node keeps the larger of its stored value and this set's unity, so after the
            // loop it holds the envelope; for example, 0.6 then 0.8 leaves 0.8.
            foreach (var set in sets)
            {
                // Walks the plates in the same order as the map, so res[index] is the row that
                // mMap[plate.ID] reads later.
                int index = 0;
                foreach (var plate in mInput.Model.Plates)
                {
                    for (int node = 0; node < plate.NodeCount; node++)
                        res[index][node] = Math.Max(res[index][node], set.Unity(plate.ID,node));
                    index++;
                }
            }


            return new BearingDesign(sets, new MeshResult(mesh, res), frc);
        }

        private static double Factor(DesignInput mInput, FactoredCombination loadCase)
        {
            // With neither wind nor seismic, capacity is the allowable pressure; otherwise it is
            // multiplied, for example 3000 × 1.33 = 3990.
            if (!loadCase.ContainsWind && !loadCase.ContainsSeismic)
                return mInput.Criteria.AllowableBearingPressure;
            return mInput.Criteria.WindAndSeismicBearingIncrease * mInput.Criteria.AllowableBearingPressure;
        }
    }
}
