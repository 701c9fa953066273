/*
 * Lists each service load case in the report with its input settings, one row per case.
 * GenerateTable walks report.ServiceCases in order and writes seven cells whose order matches the
 * constructor's columns. It turns enum values and flags into readable text along the way. The
 * table is offered whenever the project has at least one service case.
 */
using IXRARIX.Data.Report;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using System;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class ServiceCaseTable : BaseReportTable
    {
        public const string TitleString = "Service Load Cases";

        public ServiceCaseTable() : base(TitleString, TableGroup.Project)
        {
            AddTableColumn("Name", visible:true, detail:false);
            AddTableColumn("Source", visible: true, detail:false);
            AddTableColumn("Uses Self Weight", visible: true, detail:false);
            AddTableColumn("Load Count", visible: true);
            // Pattern begins hidden, but each row still fills its fifth cell with LoadPattern,
            // keeping later columns in place.
            AddTableColumn("Pattern", visible: false);
            AddTableColumn("In Codes", visible: true, detail:false);
            AddTableColumn("Analyze", visible: true, detail:false);
            ResetTableDefaults();
        }

        public override string Description => "Displays one row per service load case, with input information.";

        public override ReportTable CloneDefault() => new ServiceCaseTable();

        public override Type DataType => typeof(ServiceCase);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool anyRows = false;

            foreach (ServiceCase serviceCase in report.ServiceCases)
            {
                // Test mode returns at the first case, so an empty case list makes the method
                // return false in either mode.
                if (testOnly)
                    return true;

                TableRow row = AddRow(serviceCase);

                int col = 0;
                row.AddCell(col++, serviceCase.Name);
                row.AddCell(col++, serviceCase.LoadSource.ToString().SplitCamelCase());
                // Only the Exclude self-weight option maps to No; every other option maps to Yes.
                row.AddCell(col++, (serviceCase.SelfWeightType == ServiceCase.SelfWeight.Exclude ? "No" : "Yes").SplitCamelCase());
                row.AddCell(col++, serviceCase.LoadCount);
                row.AddCell(col++, serviceCase.LoadPattern);
                // The two inclusion flags are written as Yes or No text rather than as raw
                // booleans.
                row.AddCell(col++, serviceCase.IncludeInBuildingCodes ? "Yes" : "No");
                row.AddCell(col++, serviceCase.IncludeInAnalysis ? "Yes" : "No");

                anyRows = true;
            }
            return anyRows;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.ServiceCases.Any();
        }
    }
}
