/*
 * Reports moments and shears at each plate's result locations, for every result case. The flow
 * matches the bearing pressure table: result cases, then their plate results filtered to the
 * plates in the report, then GenerateRows writing one row per non-centroid location from
 * ResultLocations. Each force cell indexes the PlateResult first by location and then by
 * PlateGlobalForce component. The cell order there must match the eight columns declared in the
 * constructor.
 */
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class PlateGlobalForcesTable : BaseReportTable
    {
        public const string TitleString = "Slab Global Forces";

        public PlateGlobalForcesTable() : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Plate", visible: true, detail: false);
            AddTableColumn("Result Case", visible: true, detail: false);
            AddTableColumn("Location", visible: true, detail: false);
            AddTableColumn("MX", ETUnit.LINEAR_MOMENT_UNIT, visible: true);
            AddTableColumn("MY", ETUnit.LINEAR_MOMENT_UNIT, visible: true);
            // The twisting moment MXY begins hidden, but GenerateRows still writes its value into
            // the sixth cell, so the column indices stay aligned.
            AddTableColumn("MXY", ETUnit.LINEAR_MOMENT_UNIT, visible: false);
            AddTableColumn("VX", ETUnit.LINEAR_FORCE_UNIT, visible: true);
            AddTableColumn("VY", ETUnit.LINEAR_FORCE_UNIT, visible: true);
            ResetTableDefaults();
        }

        public override string Description => "Displays multiple rows per plate per result case showing the global forces at plate corners and centroid.";

        public override ReportTable CloneDefault() => new PlateGlobalForcesTable();

        public override Type DataType => typeof(Plate);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool anyRows = false;

            IEnumerable<Plate> plates = report.Plates;
            foreach (ResultCase resultCase in report.ResultCases)
            {
                foreach (PlateResult plateResult in resultCase.PlateResults)
                {
                    // Membership is tested against the plate object itself, unlike the pile table,
                    // which matches by name.
                    if (plates.Contains(plateResult.ModelObject))
                    {
                        // Test mode returns true at the first matching plate result, so no rows
                        // are built.
                        if (testOnly)
                            return true;

                        anyRows = true;
                        // Generate one row per location (minus centroid)
                        GenerateRows(plateResult.ModelObject, resultCase.FullName, plateResult);
                    }
                }
            }
            return anyRows;
        }

        private void GenerateRows(Plate plate, string rcname, PlateResult result)
        {
            foreach (PlanarLocation loc in plate.ResultLocations())
            {
                // Centroid entries are skipped, so each remaining location gives one row; for
                // example, four corners across 2 result cases give 8 rows per plate.
                if (loc != PlanarLocation.Centroid)
                {
                    TableRow row = AddRow(plate);

                    int col = 0;
                    row.AddCell(col++, plate.Name);
                    row.AddCell(col++, rcname);
                    row.AddCell(col++, loc == PlanarLocation.Centroid ? plate.Centroid.Print() : plate.ReferencedNode(loc.NodeIndex()).Print());
                    // result[loc] gives the force set at one location, which is then indexed by
                    // component; all five force cells read the same location.
                    row.AddCell(col++, result[loc][PlateGlobalForce.MomentX]);
                    row.AddCell(col++, result[loc][PlateGlobalForce.MomentY]);
                    row.AddCell(col++, result[loc][PlateGlobalForce.MomentXY]);
                    row.AddCell(col++, result[loc][PlateGlobalForce.ShearX]);
                    row.AddCell(col++, result[loc][PlateGlobalForce.ShearY]);
                }
            }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.PlateResults.Any());
        }
    }
}
