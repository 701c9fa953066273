/*
 * Builds the pier results table from each result case's pier results. Only piers whose data object
 * is in the report's Columns set are included. Each pier's internal forces are sampled at
 * MemberResultLocations evenly spaced points, one row per point. The sample index becomes a length
 * ratio from 0 to 1, which GenerateRow turns into an offset and passes to the result core to read
 * axial force, shears and moments. UsesMemberResultLocations returns true, marking this as a table
 * that uses the location count.
 */
using System;
using System.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class PierResultTable : BaseReportTable
    {
        public const String TitleString = "Pier Results";

        public PierResultTable()
            : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Pier", true);
            AddTableColumn("Result Case", true);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Axial", ETUnit.FORCE_UNIT, true, true);
            AddTableColumn("Strong Shear", ETUnit.FORCE_UNIT, true, true);
            AddTableColumn("Weak Shear", ETUnit.FORCE_UNIT, true, true);
            AddTableColumn("Strong Moment", ETUnit.MOMENT_UNIT, true, true);
            AddTableColumn("Weak Moment", ETUnit.MOMENT_UNIT, true, true);

            ResetTableDefaults();
        }

        public override String Description
        {
            get { return "Displays many rows per pier (at offsets along length), per result case with local forces."; }
        }

        public override ReportTable CloneDefault()
        {
            return new PierResultTable();
        }

        public override Type DataType
        {
            get { return typeof(Pier); }
        }

        public override Boolean UsesMemberResultLocations
        {
            get { return true; }
        }

        protected override bool GenerateTable(IProgramTextReport report, Boolean testOnly)
        {
            bool haveData = false;
            foreach (var rc in report.ResultCases)
                foreach (var p in rc.PierResults)
                    if (report.Columns.Contains(p.DataObject))
                    {
                        // Each sample location along the pier produces its own row.
                        for (int i = 0; i < MemberResultLocations; ++i)
                        {
                            // The test check sits inside the location loop, so test mode returns
                            // true only when a selected pier has at least one location.
                            if (testOnly)
                                return true;

                            // The ratio is i/(count-1), so with 5 locations rows sit at 0, 0.25,
                            // 0.5, 0.75 and 1 of the length. The cast to Double prevents integer
                            // division, which would give 0 for every point but the last.
                            GenerateRow(rc.FullName, p, (Double)i / (MemberResultLocations - 1));
                            haveData = true;
                        }
                    }


            return haveData;
        }

        private void GenerateRow(String rcName, PierResult result, Double ratio)
        {
            // Rows are tied to the pier's model object, so the row can be associated with that
            // pier.
            var row = AddRow(result.ModelObject);
            Int32 cell = 0;
            row.AddCell(cell++, result.DataObject.Name);
            row.AddCell(cell++, rcName);
            // The offset is length × ratio; for example, a 4 m pier at ratio 0.25 gives 1 m.
            row.AddCell(cell++, result.ModelObject.Length * ratio);
            row.AddCell(cell++, result.Core.ValueAtRatio(MemberForce.Fx, ratio));
            // Strong-axis quantities come from Vy and Mz and weak-axis ones from Vz and My,
            // matching the column headers.
            row.AddCell(cell++, result.Core.ValueAtRatio(MemberForce.Vy, ratio));
            row.AddCell(cell++, result.Core.ValueAtRatio(MemberForce.Vz, ratio));
            row.AddCell(cell++, result.Core.ValueAtRatio(MemberForce.Mz, ratio));
            row.AddCell(cell++, result.Core.ValueAtRatio(MemberForce.My, ratio));

        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // The table is offered when any result case has at least one pier result.
            return project.Results.Any(rc => rc.PierResults.Any());
        }

    }
}
