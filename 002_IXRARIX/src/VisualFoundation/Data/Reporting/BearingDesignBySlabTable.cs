/*
 * Builds a soil bearing table with at most one row per slab and shown bearing combination, taken
 * at the mesh node with the highest unity. All model plates are cast to MeshedPlate once. Then,
 * for each report area and each bearing set whose combination the report shows, FindMax scans
 * every node of the plates that belong to that slab. A found node supplies the location, demand
 * and unity, beside the set's capacity. In test-only mode the first find returns true at once;
 * otherwise the result tells whether any row was added.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class BearingDesignBySlabTable : BaseReportTable
    {
        public const string TitleString = "Soil Bearing Capacity By Slab";

        public BearingDesignBySlabTable()
            : base(TitleString, TableGroup.Design, true)
        {
            AddTableColumn("Slab", true, false);
            AddTableColumn("Combination Name", true, false);
            AddTableColumn("Effective Equation", false, false);
            AddTableColumn("Location", true, false);
            AddTableColumn("Demand", ETUnit.PRESSURE_UNIT, true, false);
            AddTableColumn("Capacity", ETUnit.PRESSURE_UNIT, true, false);
            AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
            ResetTableDefaults();
            // The filter is immutable, so the unity default is copied through a builder with
            // ShowAllExtremes turned off.
            var builder = ExtremeFilter.UnityDefault.ToBuilder();
            builder.ShowAllExtremes = false;
            ExtremeFilter = builder.ToImmutable();
        }
        public override ReportTable CloneDefault() => new BearingDesignBySlabTable();
        public override string Description => "Displays one row per slab, pre result case with soil bearing design results.";
        public override Type DataType => typeof(void);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            var rows = false;
            // Cast once outside the loops so every slab and set reuses the same array; Cast throws
            // if any model plate is not a MeshedPlate.
            MeshedPlate[] plates = report.Project.Model.Plates.Cast<MeshedPlate>().ToArray();
            foreach (Area slab in report.Areas)
            {
                foreach (BearingDesignSet set in Sets(report))
                {
                    var (p, n) = FindMax(plates, slab, set);
                    // Both indexes stay at -1 when the slab has no plates or none of its nodes has
                    // a unity above -1; such slab and set pairs get no row.
                    if (p >= 0 && n >= 0)
                    {
                        // Returning here skips adding the row, so a test run adds no rows.
                        if (testOnly)
                            return true;

                        rows = true;
                        TableRow tr = AddRow(slab);
                        int i = 0;
                        tr.AddCell(i++, slab.Name);
                        tr.AddCell(i++, set.Combo.CombinationName);
                        tr.AddCell(i++, set.Combo.EffectiveEquation);
                        // The plate ID and node index from FindMax are the keys the set uses for
                        // location, demand and unity.
                        tr.AddCell(i++, set.Location(p, n).PrintXY());
                        tr.AddCell(i++, set.Demand(p, n));
                        tr.AddCell(i++, set.Capacity);
                        tr.AddCell(i++, set.Unity(p, n));
                    }
                }
            }
            return rows;
        }

        private IEnumerable<BearingDesignSet> Sets(IProgramTextReport report)
        {
            // Sets are filtered by combination name through the report's result-case choice, so
            // hidden combinations are never scanned.
            return report.Project.Design.BearingChecks.Sets
                .Where(x => report.ShowResultCase(x.Combo.CombinationName));
        }

        private static (int Plate, int Node) FindMax(MeshedPlate[] plates, Area slab, BearingDesignSet set)
        {
            // -1 works as a "not found" marker, because real plate IDs and node indexes are
            // compared against it by the caller.
            int maxPlateIndex = -1, maxNodeIndex= -1;
            // Starting at -1 lets any unity above -1 win, including zero.
            double max = -1;
            foreach (MeshedPlate p in plates.Where(p => p.BelongsTo(slab)))
            {
                for (int i = 0; i < p.NodeCount; i++)
                {
                    double unity = set.Unity(p.ID, i);
                    // The strict comparison keeps the first node scanned on a tie: for unities
                    // 0.8, 0.8 and 0.5, the first node is returned.
                    if (unity > max)
                    {
                        maxPlateIndex = p.ID;
                        maxNodeIndex = i;
                        max = unity;
                    }
                }
            }
            return (maxPlateIndex, maxNodeIndex);
        }

        /// <summary>
        /// Offered only when the project's bearing checks report that checks exist, and only in the
        /// bearing-unity design view.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyProject project) => project.Design.BearingChecks.HasChecks;
        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) =>
            designType == DesignViewResult.BearingUnity;
    }
}
