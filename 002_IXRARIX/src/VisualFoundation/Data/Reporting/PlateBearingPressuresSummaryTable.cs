/*
 * Summarises bearing pressures with one row per result case that has bearing data, giving the
 * maximum, minimum and average pressure. Cases whose Bearing is null are filtered out both here
 * and in IsAvailableForProject, so the table is offered only when at least one case has bearing
 * results.
 */
using System;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class PlateBearingPressuresSummaryTable : BaseReportTable
    {
        public const String TitleString = "Bearing Pressure Summary";

        public PlateBearingPressuresSummaryTable()
            : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Result Case", true);
            AddTableColumn("Maximum Pressure", ETUnit.PRESSURE_UNIT, true, true);
            AddTableColumn("Minimum Pressure", ETUnit.PRESSURE_UNIT, true, true);
            AddTableColumn("Average Pressure", ETUnit.PRESSURE_UNIT, true, true);

            ResetTableDefaults();
        }

        public override String Description
        {
            get { return "Displays one row per result case showing the bearing pressures."; }
        }

        public override ReportTable CloneDefault()
        {
            return new PlateBearingPressuresSummaryTable();
        }

        public override Type DataType
        {
            get { return typeof(ResultCase); }
        }

        protected override bool GenerateTable(IProgramTextReport report, Boolean testOnly)
        {
            bool haveData = false;
            // The filter guarantees rc.Bearing is non-null inside the loop body.
            foreach (ResultCase rc in report.ResultCases.Where(x => x.Bearing != null))
            {
                if (testOnly)
                    return true;

                haveData = true;

                // Rows are not tied to a model object because each one summarises a whole result
                // case.
                var row = AddRow(null);
                Int32 cell = 0;
                row.AddCell(cell++, rc.FullName);
                row.AddCell(cell++, rc.Bearing.Max);
                row.AddCell(cell++, rc.Bearing.Min);
                row.AddCell(cell++, rc.Bearing.Average);
            }

            return haveData;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.Bearing != null);
        }
    }
}
