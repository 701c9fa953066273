/*
 * Builds the overturning stability table from the project's stability results. For every
 * StabilityResult it walks each load-combination check and writes one row per overturning check,
 * meaning one footing side. A row is written only when the report shows that combination and uses
 * its equation type for stability. GenerateTable drives the loops and GenerateRow fills the cells,
 * sharing a haveData flag by reference so a test-only pass can stop at the first qualifying row.
 * Moments appear as magnitudes, and the unity column divides the project's allowable overturning
 * safety factor by the computed one.
 */
using System;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Stability;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class OverturningStabilityTable : BaseReportTable
    {
        public const String TitleString = "Overturning Stability";

        public OverturningStabilityTable()
            : base(TitleString, TableGroup.Design, false)
        {
            // Column order here must match GenerateRow, which writes cells by an incrementing
            // index starting at 0.
            AddTableColumn("Combination Name", true);
            AddTableColumn("Effective Equation", false);
            AddTableColumn("Side", true);
            AddTableColumn("Overturning Moment", ETUnit.MOMENT_UNIT, true);
            AddTableColumn("Resisting Moment", ETUnit.MOMENT_UNIT, true);
            AddTableColumn("Actual \nSafety Factor", ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Allowable \nSafety Factor", ETUnit.UNITLESS_UNIT, true);
            AddTableColumn("Unity (Allowable Safety Factor/Actual Safety Factor)", ETUnit.UNITLESS_UNIT, false, true);
            ResetTableDefaults();
        }

        public override String Description
        {
            get { return "Displays one row footing side per combination case with overturning stability results."; }
        }

        public override ReportTable CloneDefault()
        {
            return new OverturningStabilityTable();
        }

        public override Type DataType
        {
            get { return typeof(StabilityResult); }
        }

        protected override bool GenerateTable(IProgramTextReport report, Boolean testOnly)
        {
            bool haveData = false;
            foreach (var si in report.Project.Stability)
            {
                var sr = si as StabilityResult;
                // Stability entries that are not StabilityResult are skipped without producing
                // rows.
                if (sr != null)
                    foreach (var checkResult in sr.Checks)
                    {
                        GenerateRow(checkResult, report, ref haveData, testOnly);
                        // In test-only mode GenerateRow only sets haveData and writes nothing, so
                        // this return reports that the table would have rows without building any.
                        if (haveData && testOnly)
                            return true;
                    }
            }

            return haveData;
        }

        private void GenerateRow(StabilityCheck item, IProgramTextReport report, ref bool haveData, Boolean testOnly)
        {
            // A row needs both the combination selected for display in the report and its
            // combination type enabled for stability checks.
            if (report.ShowResultCase(item.FCInfo.CombinationName))
                foreach (OverturningCheck result in item.Overturning)
                    if (report.EquationUsedForStability(item.FCInfo.CombinationType))
                    {
                        haveData = true;
                        if (testOnly)
                            return;

                        var row = AddRow(null);
                        Int32 cell = 0;
                        row.AddCell(cell++, item.FCInfo.CombinationName);
                        row.AddCell(cell++, item.FCInfo.EffectiveEquation);
                        row.AddCell(cell++, result.BoundaryVertex);
                        // Applied and resisting moments are shown as absolute values, so their
                        // sign does not appear in the table.
                        row.AddCell(cell++, Math.Abs(result.Applied));
                        row.AddCell(cell++, Math.Abs(result.Resistance));
                        // Factors above 1e20 are displayed as 100, but the unity cell below still
                        // divides by the uncapped factor; for example, allowable 1.5 over actual
                        // 3.0 gives a unity of 0.5.
                        row.AddCell(cell++, result.FactorOfSafety > 1e20 ? 100 : result.FactorOfSafety);
                        var specifiedSF = report.Project.Criteria.OverturningSafetyFactor;
                        row.AddCell(cell++, specifiedSF);
                        row.AddCell(cell++, specifiedSF / result.FactorOfSafety);

                    }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // A null Stability collection means the table is not offered.
            if (project.Stability != null)
                return project.Stability.Any(si => si is StabilityResult);
            return false;
        }
    }
}
