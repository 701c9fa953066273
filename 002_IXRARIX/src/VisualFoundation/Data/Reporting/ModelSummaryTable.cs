/*
 * Produces a single-row, single-cell table without headers that summarises the project as
 * multi-line text. The text covers slab net area, the distinct subgrade moduli of reported areas,
 * and counts of columns, piles, walls and grade beams. It then names the non-empty service cases
 * and counts area, column and member loads. The table is offered for every project and has content
 * whenever the report carries a project.
 */
using System;
using System.Collections.Generic;

using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Units;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table to provide summary of report contents
    /// </summary>
    class ModelSummaryTable : BaseReportTable
    {
        public const string TitleString = "Model Summary";
        
        public ModelSummaryTable()
            : base(TitleString, TableGroup.Model, false)
        {
            AddTableColumn(TitleString, true);

            ResetTableDefaults();
            // The single column only carries the summary text, so its heading is hidden.
            ShowColumnHeaders = false;
        }

        public override string Description
        {
            get 
            {
                return "Displays a summary of the model elements in this foundation.";
            }
        }

        public override ReportTable CloneDefault()
        {
            return new ModelSummaryTable();
        }

        public override Type DataType
        {
            get 
            {
                return typeof(Project);
            }
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool found = false;

            // Without a project there is nothing to summarise and false is returned. With one,
            // test mode returns true right away.
            if (report.Project != null)
            {
                IReadOnlyProject project = report.Project;

                if (testOnly)
                    return true;

                // The row is bound to no data object, since it describes the project as a whole.
                TableRow row = AddRow(null);

                int col = 0;
                // Each later item is appended as a new line indented by five spaces. For example,
                // "Model Summary:\n     Slab Net Area: ..." is followed by "\n     3 Wall(s)".
                string sy = "Model Summary:\n";
                sy += "     Slab Net Area: " + ETUnit.AREA_LARGE_UNIT.show((project.Model.Foundation.NetArea));

                // Moduli are collected from the report's areas, keeping each distinct value once
                // in first-seen order. Values are compared exactly, so two moduli that differ only
                // slightly are both listed.
                List<double> listSubgradeModulus = new List<double>();
                foreach (Area a in report.Areas)
                {
                    if (!listSubgradeModulus.Contains(a.SubgradeModulus))
                        listSubgradeModulus.Add(a.SubgradeModulus);
                }
                if (listSubgradeModulus.Count > 0)
                {
                    // One value uses the singular label, and several are joined with commas. For
                    // example, moduli 100, 150, 100 give "Slab Subgrade Modulii: 100, 150". With a
                    // single value the loop below adds nothing.
                    if (listSubgradeModulus.Count == 1)
                        sy += "\n     Slab Subgrade Modulus: " + ETUnit.DENSITY_UNIT.show(listSubgradeModulus[0]);
                    else
                        sy += "\n     Slab Subgrade Modulii: " + ETUnit.DENSITY_UNIT.show(listSubgradeModulus[0]);
                    for (int i = 1; i < listSubgradeModulus.Count; i++)
                        sy += ", " + ETUnit.DENSITY_UNIT.show(listSubgradeModulus[i]);
                }

                // These counts come from the project rather than the report, and each line is left
                // out when its count is zero.
                if (project.Piers.Any())
                    sy += "\n     " + (project.Piers.Count()).ToString() + " Column(s)";
                    
                if (project.Piles.Any())
                    sy += "\n     " + (project.Piles.Count()).ToString() + " Pile(s)";
                    
                if (project.Walls.Any())
                    sy += "\n     " + project.Walls.Count().ToString() + " Wall(s)";

                if (project.GradeBeams.Any())
                    sy += "\n     " + project.GradeBeams.Count().ToString() + " Grade Beam(s)";
                    
                // This line is always written, even as "0 Service Case(s) With Loads". The names
                // that follow are prefixed with ": " for the first and ", " for the rest, so no
                // colon appears when no case qualifies.
                sy += "\n     " + project.ServiceCases.Count(sc => !sc.IsEmpty).ToString() + " Service Case(s) With Loads";

                bool first = true;
                foreach (ServiceCase sc in project.ServiceCases.Where(sc => !sc.IsEmpty))
                {
                    if (first)
                        sy += ": ";
                    else
                        sy += ", ";
                    first = false;

                    sy += sc.Name;
                }

                // Loads are counted by their runtime type, and member loads are labelled as wall
                // loads.
                if (project.Loads.Any(l => l is AreaLoad))
                    sy += "\n     " + project.Loads.Count(l => l is AreaLoad).ToString() + " Area Load(s)";
                    
                if (project.Loads.Any(l => l is PierLoad))
                    sy += "\n     " + project.Loads.Count(l => l is PierLoad).ToString() + " Column Load(s)";
                    
                if (project.Loads.Any(l => l is MemberLoad))
                    sy += "\n     " + project.Loads.Count(l => l is MemberLoad).ToString() + " Wall Load(s)";

                row.AddCell(col++, sy);

                found = true;
            }

            return found;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // Return true if table is available for any project.
            return true;
        }
    }
}
