/*
 * Builds the "Compound Walls" model report table, with one row per compound wall in the report.
 * The constructor declares ten columns. GenerateTable fills cells in that same order by
 * incrementing a column index, so the two lists must stay aligned. Material and weight come from
 * the report's concrete, not from each wall. SetSmallVersion trims the table to its first three
 * included columns.
 */
using System;
using System.Collections.Generic;

using IXRARIX.Data.Report;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Table listing the locations and propertes of compound walls of a project.
    /// </summary>
    public class CompoundWallTable : BaseReportTable
    {
        public const string TitleString = "Compound Walls";
        
        public CompoundWallTable()
            : base(TitleString, TableGroup.Model, true)
        {
            AddTableColumn("Name", true);
            AddTableColumn("Center", true);
            AddTableColumn("Shape", true);
            // Columns given a unit show their numeric cells in that unit. The others hold text,
            // such as the name, the formatted center or the shape label.
            AddTableColumn("Shape Width/Radius", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Shape Height", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Thickness", ETUnit.LENGTH_SMALL_UNIT, true);
            AddTableColumn("Wall Height", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Material", true);
            AddTableColumn("Self Weight", true);
            AddTableColumn("Weight", ETUnit.FORCE_UNIT, true);            

            ResetTableDefaults();
        }

        public override string Description
        {
            get 
            {
                return "Displays one row per member element with input properties.";
            }
        }

        public override ReportTable CloneDefault()
        {
            return new CompoundWallTable();
        }

        public override Type DataType
        {
            get 
            {
                return typeof(CompoundWall);
            }
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool found = false;

            foreach (CompoundWall c in report.CompoundWalls)
            {
                // In test mode the first wall is enough to show the table would have content, so
                // no rows are built. With no walls the loop body never runs and false is returned.
                if (testOnly)
                    return true;

                TableRow row = AddRow(c);

                // Cell indices count up from 0 in the order the columns were declared, so a new
                // column needs its cell inserted at the same position here.
                int col = 0;
                row.AddCell(col++, c.Name);
                row.AddCell(col++, c.Center.PrintXY());
                // Any shape other than Circular is printed as Rectangular.
                row.AddCell(col++, (c.Type == CompoundWall.Shape.Circular) ? "Circular" : "Rectangular");
                row.AddCell(col++, c.ShapeWidth);

                row.AddCell(col++, c.ShapeHeight);
                row.AddCell(col++, c.Width);
                row.AddCell(col++, c.Height);

                // Every row takes its material and unit weight from the report's concrete, so all
                // compound walls show the same material. The weight is the wall's Weight evaluated
                // at that concrete's Gamma.
                row.AddCell(col++, report.Concrete.ShortName);
                row.AddCell(col++, c.NeedSelfWeight ? "Yes" : "No");
                row.AddCell(col++, c.Weight(report.Concrete.Gamma));

                found = true;
            }

            return found;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.CompoundWalls.Any();
        }

        public void SetSmallVersion()
        {
            // Keeps the first three entries of IncludedColumns in their current order, or all of
            // them if fewer than three are included.
            List<ITableColumn> c = IncludedColumns.Take(3).ToList();
            IncludedColumns = c;
        }
    }
}
