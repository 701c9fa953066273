/*
 * Collects piers, walls and piles from the model as punching sources and bundles them with grade
 * beam outlines, plate geometry, per-plate depths and the concrete criteria into a punching model.
 * A private worker then runs the check over the strength result cases. The worker builds the
 * demand for each result case and punch boundary from factored service loads, pile forces inside
 * the boundary, integrated bearing and factored self weight.
 */
using IXRARIX.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;
using System.Threading;

namespace IXRARIX.VisualFoundation.Data.Design
{
    internal class PunchingController
    {
        internal static IEnumerable<PunchingCheck> CheckPunching(DesignInput input, IReadOnlyList<PlateDesign> plateDesign, CancellationToken cancel)
        {
            // Piers and piles pick up any per-object overrides from the design input. Walls get no
            // overrides, are located at their midpoint and pass their length-to-width ratio as the
            // last argument. Piles are the only source that passes false for the flag.
            var punchers = input.Model.Piers.Select(pier => new Puncher(pier.Name, pier.ID, pier, true, OverridePunchingOffset(pier), OverridePunchingReinforcement(pier), pier.OutlineWithOffset(0.0), null)).ToList();
            var walls = input.Model.Walls.Select(wall => new Puncher(wall.Name, wall.ID, wall.MidPoint(), true, null, null, wall.Outline(), wall.Length / wall.Width)).ToList();
            var piles = input.Model.Piles.Select(pile => new Puncher(pile.Name, pile.ID, pile, false, OverridePunchingOffset(pile), OverridePunchingReinforcement(pile), pile.OutlineWithOffset(0.0), null)).ToList();
            var gbs = input.Model.GradeBeams.Select(x => x.Outline()).ToList();

            // Both per-plate depths come from MinDBottom and differ only in the bottomTension
            // flag.
            double maxPlateDepth(int i) => MinDBottom(i, true);
            double minPlateDepth(int i) => MinDBottom(i, false);
            IEnumerable<int> plateIndexes() => Enumerable.Range(0, input.Model.Plates.Count);

            double MinDBottom(int i, bool bottomTension)
            {
                Plate p = input.Model.Plates[i];
                double thickness = p.Thickness;

                //Punching depth between grid reinforcement min bottom cover and plate thickness less top cover
                var pr = plateDesign.Any() ? plateDesign[i].Reinforcement : null;

                // With no plate designs, the depth falls back to the model's value at the plate
                // centroid. Otherwise plateDesign is indexed by plate position, so a non-empty
                // list must line up one-to-one with input.Model.Plates.
                if (pr == null)
                {
                    return input.Model.MinD(p.Centroid, bottomTension);
                }
                else
                {
                    // The flag is inverted before being passed to the reinforcement's MinD.
                    return pr.MinD(!bottomTension, thickness);
                }
            }

            // Pile inputs are searched before pier inputs, and the first entry matching the object
            // wins. A null result means there is no override.
            double? OverridePunchingOffset(BaseData d) =>
                input.Piles.FirstOrDefault(p => p.Pile == d)?.OverridePunchingOffset
                ?? input.Piers.FirstOrDefault(p => p.Pier == d)?.OverridePunchingOffset;

            PunchingReinforcement OverridePunchingReinforcement(BaseData d) =>
                input.Piles.FirstOrDefault(p => p.Pile == d)?.PunchingReinforcement
                ?? input.Piers.FirstOrDefault(p => p.Pier == d)?.PunchingReinforcement;

            // The depth sequences are deferred LINQ queries, so MinDBottom runs only when
            // PunchModel enumerates them. Single throws unless the foundation has exactly one
            // constant-properties mesh area. The first outline set joins grade beams with pier and
            // wall outlines; the second joins grade beams with pile outlines.
            var model = new PunchModel(
                punchers.Concat(walls).Concat(piles),
                input.Foundation.ConstantPropertiesMeshAreas.Single(),
                gbs.Concat(punchers.Select(x => x.Outline)).Concat(walls.Select(x => x.Outline)),
                gbs.Concat(piles.Select(x => x.Outline)),
                input.Model.Plates, 
                input.Model.Plates.Select(p => p.Thickness),
                plateIndexes().Select(i => maxPlateDepth(i)), 
                plateIndexes().Select(i => minPlateDepth(i)));

            var criteria = new PunchingCriteria(input.Criteria.ConcreteCriteria.CodeType, input.Criteria.ConcreteCriteria.HighSeismic,
                input.Criteria.ConcreteCriteria.NeglectSizeEffect,
                input.Model.Concrete,
                input.Criteria.ConcreteCriteria.WallGroupAspectRatio, input.Criteria.ConcreteCriteria.MaxSubGroup);

            // Result cases whose parent combination is not of the strength type are skipped.
            IEnumerable<ResultCase> results = input.AnalysisResults.Where(rc => rc.Parent.CombinationType == CombinationType.Strength);

            return new Worker(model, criteria, results, input.Model, cancel).Work();
        }

        private class Worker : PunchingController<ResultCase>
        {
            private readonly IReadonlyModel mDataModel;

            public Worker(
                PunchModel m,
                PunchingCriteria c,
                IEnumerable<ResultCase> results,
                IReadonlyModel dataModel,
                CancellationToken cancel)
                : base(m, c, results, cancel)
            {
                mDataModel = dataModel;
            }

            protected override PunchingDemand GetPunchingLoads(ResultCase rc, IPolygon3D punchBoundary)
            {
                // Each factor multiplies the case's summed resultant loads over the boundary. A
                // null case makes the product null, and ?? turns that into 0. For example, factors
                // 1.2 and 1.6 on resultants 10 and 5 give 12 + 8 = 20.
                double f(KeyValuePair<ServiceCase, double> x) => x.Value * x.Key?.ResultantLoads.Sum(l => l.ResultantOverBoundary(punchBoundary)) ?? 0;

                double m = rc.Parent.CasesAndFactors.Sum(f);

                // Forces are negated as they are summed, so a pile force of -100 inside the
                // boundary adds 100.
                double v = rc.PileResults.Where(pr => punchBoundary.IsPointContained(pr.ModelObject)).Sum(pr => -pr.Force);

                double q = rc.Bearing.Integrate(punchBoundary);

                //Get the dead load on the area the punching polygon is centered on
                double qDead = 0;

                // Only the first area at the boundary centroid is consulted, and self weight is
                // added only when that area's mesh includes it.
                var area = mDataModel.Foundation.AreasAt(punchBoundary.Centroid).FirstOrDefault();
                if (area != null && area.Mesh.IncludeSelfWeight)
                {
                    double h = mDataModel.Thickness(punchBoundary.Centroid);

                    // All dead-load factors are summed before multiplying. For example, factor
                    // 1.2, unit weight 24, thickness 0.5 and area 2 give 1.2 × 24 × 0.5 × 2 =
                    // 28.8.
                    qDead = rc.Parent.CasesAndFactors.Where(c => c.Key.LoadSource == LoadSource.Dead_Loads).Sum(c => c.Value) * mDataModel.Concrete.Gamma * h * punchBoundary.Area;
                }

                return new PunchingDemand(m, v, q, qDead, DesignController.GetFCInfo(rc.Parent));
            }
        }
    }
}
