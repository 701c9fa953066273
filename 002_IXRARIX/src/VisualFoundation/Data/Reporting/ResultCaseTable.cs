using IXRARIX.Data.Load;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Tabular report that shows result cases.
    /// </summary>
    /// <seealso cref="IXRARIX.Data.Report.TableReport" />
    public class ResultCaseTable : BaseReportTable
    {
        /// <summary>
        /// The title string
        /// </summary>
        public const string TitleString = "Result Cases";

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultCaseTable"/> class.
        /// </summary>
        public ResultCaseTable()
            : base(TitleString, TableGroup.Results, primary: false)
        {
            // Column order must match the cell order in GenerateTable because cells are placed by
            // index.
            AddTableColumn("Name", true, false);
            AddTableColumn("ID", true, false);
            AddTableColumn("Design Checks", true, false);
            AddTableColumn("Result Type", true, false);
            AddTableColumn("Seismic Type", true, false);
            AddTableColumn("Effective Equation", false, false);
            ResetTableDefaults();
        }

        /// <summary>
        /// Returns a description of the table.
        /// </summary>
        public override string Description
        {
            get
            {
                return "Displays one row per result case.";
            }
        }
        /// <summary>
        /// Clones a table and resets its default properties.
        /// </summary>
        /// <returns></returns>
        public override ReportTable CloneDefault()
        {
            return new ResultCaseTable();
        }

        /// <summary>
        /// Gets the type of all the items.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public override System.Type DataType
        {
            get
            {
                return typeof(ResultCase);
            }
        }

        /// <summary>
        /// This is called from GenerateTable() to do the row output and is implemented by the derived class.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="testOnly">if set to <c>true</c> [test only].</param>
        /// <returns></returns>
        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            var MadeOutput = false;

            foreach (var item in report.ResultCases)
            {
                if (testOnly)
                {
                    return true;
                }

                // Rows are added with no data item, unlike the other tables, which pass the item
                // they display.
                var row = AddRow(null);

                var cPos = 0;

                row.AddCell(cPos++, item.FullName, "");
                row.AddCell(cPos++, report.GetResultCaseID(item), "");
                row.AddCell(cPos++, DesignChecks(item), "");

                // Every result case is reported with the result type "Static".
                row.AddCell(cPos++, "Static", "");
                row.AddCell(cPos++, SeismicType(item), "");
                row.AddCell(cPos++, EffectiveEquation(item), "");

                MadeOutput = true;
            }

            return MadeOutput;
        }

        private string SeismicType(ResultCase rc)
        {

            // Only factored combinations that contain seismic loads get a seismic type; all other
            // parents give "N.A.".
            if (rc.Parent is FactoredCombination typed && typed.ContainsSeismic)
            {
                if (typed.IsSeismicOS)
                {
                    return "Over-Strength";
                }
                else
                {
                    return "Normal";
                }
            }
            else
            {
                return "N.A.";
            }
        }

        private string DesignChecks(ResultCase rc)
        {
            // Parents that are not factored combinations are reported as no design.
            if (rc.Parent is FactoredCombination typed)
            {
                return LoadUtilities.CombinationTypeName(typed.CombinationType);
            }
            else
            {
                return LoadUtilities.CombinationTypeName(CombinationType.NoDesign);
            }
        }

        private string EffectiveEquation(ResultCase rc)
        {
            if (rc.Parent is FactoredCombination typed)
            {
                return typed.EffectiveEquation;
            }
            else
            {
                return "N.A.";
            }
        }
        /// <summary>
        /// Available when the project has any results.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyProject project) => project.Results.Any();
    }
}
