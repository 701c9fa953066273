/*
 * Produces one row per pile that has a design check, showing the worst-case, soil and strength
 * unities along with yes/no error and warning flags. Rows are added only outside test-only mode.
 * The result tells whether any pile has a check.
 */
using IXRARIX.Data.Report;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class PileDesignSummaryTable : BaseReportTable
    {
        public PileDesignSummaryTable()
            : base("Pile Design Summary", TableGroup.Design, true)
        {
            // Cells are added by a running index, so these six columns must stay in the same order
            // as the cells in GenerateTable.
            AddTableColumn("Pile");
            AddTableColumn("Unity", Core.Units.ETUnit.UNITLESS_UNIT, true);
            AddTableColumn("Geotechnical Unity", Core.Units.ETUnit.UNITLESS_UNIT, true);
            AddTableColumn("Structural Unity", Core.Units.ETUnit.UNITLESS_UNIT, true);
            AddTableColumn("Has Error(s)");
            AddTableColumn("Has Warning(s)");

            ResetTableDefaults();

            ExtremeFilter = ExtremeFilter.ShowAllDefault;
        }

        public override string Description => "Displays a summary of pile design checks (one row per pile).";

        public override ReportTable CloneDefault()
        {
            return new PileDesignSummaryTable();
        }

        public override Type DataType => typeof(Pile);

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Piles.Any();
        }

        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
        {
            return true;
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            // This is a lazy filter: piles without a check are skipped, and the filter is
            // evaluated again by the final Any.
            var piles = report.DesignPiles.Where(p => p.Check != null);

            if (!testOnly)
            {
                foreach (DesignPile pile in piles)
                {
                    var cRow = AddRow(pile);

                    int iColumn = 0;
                    cRow.AddCell(iColumn++, pile.Name);
                    cRow.AddCell(iColumn++, pile.Check.WorstCaseUnity);
                    // Soil unity fills the Geotechnical column and strength unity fills the
                    // Structural column.
                    cRow.AddCell(iColumn++, pile.Check.SoilUnity);
                    cRow.AddCell(iColumn++, pile.Check.StrengthUnity);
                    // Shows "Yes" when the pile check has its own Error or when the strength check
                    // reports an error; comparing with true treats a missing strength check as
                    // having no error.
                    cRow.AddCell(iColumn++, pile.Check.Error == null && pile.Check.StrengthCheck?.HasError() != true ? "No" : "Yes");
                    // Warnings come only from the strength check, so a missing strength check
                    // shows "No".
                    cRow.AddCell(iColumn++, pile.Check.StrengthCheck?.HasWarning() == true ? "Yes" : "No");

                }
            }
            return piles.Any();
        }
    }
}
