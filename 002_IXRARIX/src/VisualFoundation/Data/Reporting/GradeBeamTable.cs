using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Tabular report that shows grade beams.
    /// </summary>
    /// <seealso cref="IXRARIX.Data.Report.TableReport" />
    public class GradeBeamTable : BaseReportTable
    {
        /// <summary>
        /// The title string
        /// </summary>
        public const string TitleString = "Grade Beams";

        /// <summary>
        /// Initializes a new instance of the <see cref="GradeBeamTable"/> class.
        /// </summary>
        public GradeBeamTable()
            : base(TitleString, TableGroup.Model, primary: true)
        {
            // Column order must match the cell order in GenerateTable because cells are placed by
            // index.
            AddTableColumn("Name", true, false);
            AddTableColumn("Start", true, false);
            AddTableColumn("End", true, false);
            AddTableColumn("Width", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Projection", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Material", true, false);
            AddTableColumn("Self Weight", true, false);
            // The newline splits the header over two lines.
            AddTableColumn("Subgrade\nIncrement", ETUnit.DENSITY_UNIT, true, false);
            AddTableColumn("Length", ETUnit.LENGTH_LARGE_UNIT, true, false);
            AddTableColumn("Weight", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("X1", ETUnit.LENGTH_LARGE_UNIT, false, false);
            AddTableColumn("Y1", ETUnit.LENGTH_LARGE_UNIT, false, false);
            AddTableColumn("X2", ETUnit.LENGTH_LARGE_UNIT, false, false);
            AddTableColumn("Y2", ETUnit.LENGTH_LARGE_UNIT, false, false);
            ResetTableDefaults();
        }

        /// <summary>
        /// Returns a description of the table.
        /// </summary>
        public override string Description
        {
            get
            {
                return "Displays one row per grade beam with input properties.";
            }
        }
        /// <summary>
        /// Clones a table and resets its default properties.
        /// </summary>
        /// <returns></returns>
        public override ReportTable CloneDefault()
        {
            return new GradeBeamTable();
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
                return typeof(GradeBeam);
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

            foreach (var item in report.GradeBeams)
            {
                if (testOnly)
                {
                    return true;
                }

                var row = AddRow(item);

                var cPos = 0;

                row.AddCell(cPos++, item.Name, "");
                row.AddCell(cPos++, item.Node1.PrintXY(-1, false), "");
                row.AddCell(cPos++, item.Node2.PrintXY(-1, false), "");
                row.AddCell(cPos++, item.Width, "");
                // Height is written to the Projection column.
                row.AddCell(cPos++, item.Height, "");
                // Every grade beam shows the report's one concrete, and weight below uses that
                // concrete's Gamma.
                row.AddCell(cPos++, report.Concrete.ShortName, "");
                row.AddCell(cPos++, item.NeedSelfWeight ? "Yes" : "No", "");
                // Shows 0 when subgrade modification is off, even if an increment value is stored.
                row.AddCell(cPos++, item.ModifySubgrade ? item.SubgradeIncrement : 0d, "");
                row.AddCell(cPos++, item.Length, "");
                row.AddCell(cPos++, item.Weight(report.Concrete.Gamma), "");
                row.AddCell(cPos++, item.Node1.X, "");
                row.AddCell(cPos++, item.Node1.Y, "");
                row.AddCell(cPos++, item.Node2.X, "");
                row.AddCell(cPos++, item.Node2.Y, "");

                MadeOutput = true;
            }

            return MadeOutput;
        }
        /// <summary>
        /// Available when the project has at least one grade beam.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyProject project) => project.GradeBeams.Any();

        public void SetSmallVersion()
        {
            // Keeps only the first three included columns, which by default are Name, Start and
            // End.
            var newCols = IncludedColumns.Take(3).ToList();

            IncludedColumns = newCols;
        }
    }
}
