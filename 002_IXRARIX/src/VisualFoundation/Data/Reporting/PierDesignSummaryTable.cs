/*
 * Produces a summary with one row per pier that has a design check, showing the worst unity, the
 * spec reference of the governing check and yes/no flags for errors and warnings. In test-only
 * mode no rows are added, and the result only tells whether any pier has a check.
 */
using IXRARIX.Data.Report;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using System;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class PierDesignSummaryTable : BaseReportTable
    {
        public PierDesignSummaryTable()
            : base("Pier Design Summary", TableGroup.Design, true)
        {
            // Cells are placed by a running index in GenerateTable, so this column order must
            // match the order in which cells are added there.
            AddTableColumn("Pier");
            AddTableColumn("Unity", Core.Units.ETUnit.UNITLESS_UNIT, true);
            AddTableColumn("Reference");
            AddTableColumn("Has Error(s)");
            AddTableColumn("Has Warning(s)");

            ResetTableDefaults();

            ExtremeFilter = ExtremeFilter.ShowAllDefault;
        }

        public override string Description => "Displays a summary of pier design checks (one row per pier).";

        public override ReportTable CloneDefault()
        {
            return new PierDesignSummaryTable();
        }

        public override Type DataType => typeof(Structure.Pier);

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Piers.Any();
        }

        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
        {
            return true;
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            // This is a lazy filter: piers without a check get no row, and the filter is evaluated
            // again for the Any result.
            var piers = report.DesignPiers.Where(p => p.Check != null);

            if (!testOnly)
            {
                foreach (DesignPier pier in piers)
                {
                    var cRow = AddRow(pier);

                    int iColumn = 0;
                    // The index goes up after each cell, so the five cells land in columns 0
                    // through 4.
                    cRow.AddCell(iColumn++, pier.Name);
                    cRow.AddCell(iColumn++, pier.Check.WorstUnity);
                    // Shows "NA" when there is no worst check or its reference is null.
                    cRow.AddCell(iColumn++, pier.Check.WorstCheck()?.Unity.SpecReference ?? "NA");
                    cRow.AddCell(iColumn++, pier.Check.HasError() ? "Yes" : "No");
                    cRow.AddCell(iColumn++, pier.Check.HasWarning() ? "Yes" : "No");
                }
            }
            return piers.Any();
        }
    }
}
