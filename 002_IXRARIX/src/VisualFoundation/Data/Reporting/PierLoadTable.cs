using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Load;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Tabular report that shows pier loads.
    /// </summary>
    /// <seealso cref="IXRARIX.Data.Report.TableReport" />
    internal class PierLoadTable : BaseReportTable
    {
        /// <summary>
        /// The title string
        /// </summary>
        public const string TitleString = "Pier Loads";

        /// <summary>
        /// Initializes a new instance of the <see cref="PierLoadTable"/> class.
        /// </summary>
        public PierLoadTable()
            : base(TitleString, TableGroup.Loads, primary: true)
        {
            // Column order must match the cell order in GenerateTable because cells are placed by
            // index.
            AddTableColumn("Pier", true, false);
            AddTableColumn("Service Case", true, false);
            AddTableColumn("Sliding X", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Sliding Y", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Axial", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Moment X", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Moment Y", ETUnit.MOMENT_UNIT, true, false);
            ResetTableDefaults();
        }

        /// <summary>
        /// Returns a description of the table.
        /// </summary>
        public override string Description
        {
            get
            {
                return "Displays one row per pier load in each reported load case, with input information.";
            }
        }
        /// <summary>
        /// Clones a table and resets its default properties.
        /// </summary>
        /// <returns></returns>
        public override ReportTable CloneDefault()
        {
            return new PierLoadTable();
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
                return typeof(PierLoad);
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

            // Rows are grouped by service case, so one pier with loads in three cases gives three
            // rows.
            foreach (var serviceCase in report.ServiceCases)
            {
                foreach (var item in report.NodeLoads(serviceCase))
                {
                    // Set before the testOnly check so the early return and the normal return
                    // agree on whether output exists.
                    MadeOutput = true;

                    if (testOnly)
                    {
                        return true;
                    }

                    var row = AddRow(item);

                    var cPos = 0;
                    // Loads without an element still get a row, labelled "Undef.", so the cell
                    // positions stay aligned.
                    if (item.Element != null)
                    {
                        row.AddCell(cPos++, item.Element.Name, "");
                    }
                    else
                    {
                        row.AddCell(cPos++, "Undef.", "");
                    }

                    row.AddCell(cPos++, serviceCase.Name, "");
                    // Fx and Fy are written to the Sliding X and Sliding Y columns, Fz to Axial.
                    row.AddCell(cPos++, item.Fx, "");
                    row.AddCell(cPos++, item.Fy, "");
                    row.AddCell(cPos++, item.Fz, "");
                    row.AddCell(cPos++, item.Mx, "");
                    row.AddCell(cPos++, item.My, "");
                }
            }

            return MadeOutput;
        }
        /// <summary>
        /// Available when any service case holds pier loads; cases with no loads add no rows.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyProject project) => project.ServiceCases.Any((sc) => sc.PierLoads.Any());
    }
}
