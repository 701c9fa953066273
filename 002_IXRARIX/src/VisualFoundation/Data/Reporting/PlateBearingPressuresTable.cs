/*
 * Reports bearing pressure and vertical displacement at the result locations of each plate, for
 * every result case. GenerateTable filters each case's plate results to the plates selected in the
 * report and passes each match to GenerateRows. GenerateRows writes one row per location returned
 * by the plate's ResultLocations and skips the centroid. Each row is labelled with the printed
 * node the location refers to, and its last two cells are read from the PlateResult at that same
 * location.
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
    internal class PlateBearingPressuresTable : BaseReportTable
    {
        public const string TitleString = "Bearing Pressures and Displacements";

        public PlateBearingPressuresTable() : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Plate", visible: true, detail: false);
            AddTableColumn("Result Case", visible: true, detail: false);
            AddTableColumn("Location", visible: true, detail: false);
            AddTableColumn("Bearing Pressure", ETUnit.PRESSURE_UNIT, visible: true);
            AddTableColumn("Displacement", ETUnit.LENGTH_SMALL_UNIT, visible: true);
            ResetTableDefaults();
        }

        public override string Description => "Displays multiple rows per plate per result case showing the bearing pressures and displacements.";

        public override ReportTable CloneDefault() => new PlateBearingPressuresTable();

        public override Type DataType => typeof(Plate);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool anyRows = false;

            IEnumerable<Plate> plates = report.Plates;
            foreach (ResultCase resultCase in report.ResultCases)
            {
                foreach (PlateResult plateResult in resultCase.PlateResults)
                {
                    if (plates.Contains(plateResult.ModelObject))
                    {
                        // Test mode returns true at the first plate result that belongs to a
                        // report plate, before any row is built.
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
            // For a plate whose ResultLocations yields four corners and the centroid, this writes
            // four rows per result case.
            foreach (PlanarLocation loc in plate.ResultLocations())
            {
                if (loc != PlanarLocation.Centroid)
                {
                    TableRow row = AddRow(plate);

                    int col = 0;
                    row.AddCell(col++, plate.Name);
                    row.AddCell(col++, rcname);
                    // The location label is the printed node that the location's NodeIndex refers
                    // to on this plate.
                    row.AddCell(col++, loc == PlanarLocation.Centroid ? plate.Centroid.Print() : plate.ReferencedNode(loc.NodeIndex()).Print());
                    row.AddCell(col++, result.BearingPressure(loc));
                    // Displacement is read in the global Z direction at the same location as the
                    // pressure in the previous cell.
                    row.AddCell(col++, result.Displacement(PlateDisplacement.GlobalZ, loc));
                }
            }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.PlateResults.Any());
        }
    }
}
