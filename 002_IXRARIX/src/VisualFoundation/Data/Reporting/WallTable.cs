/*
 * Builds the "Walls" model report table with one row per wall in the report. Each row shows name,
 * end points, thickness, height, material, self-weight flag, subgrade increment, length, weight
 * and the raw end coordinates. Cells are written with an incrementing column index that must
 * follow the order of the fourteen declared columns. Unlike the compound wall table, material
 * comes from each wall's own material. SetSmallVersion trims the table to its first three included
 * columns.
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
    /// Table listing the locations and propertes of walls of a project.
    /// </summary>
    public class WallTable : BaseReportTable
    {
        public const string TitleString = "Walls";
        
        public WallTable()
            : base(TitleString, TableGroup.Model, true)
        {
            AddTableColumn("Name", true);
            AddTableColumn("Start", true);
            AddTableColumn("End", true);
            AddTableColumn("Thickness", ETUnit.LENGTH_SMALL_UNIT, true);
            AddTableColumn("Height", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Material", true);
            AddTableColumn("Self Weight", true);
            AddTableColumn("Subgrade\nIncrement", ETUnit.DENSITY_UNIT, true);
            AddTableColumn("Length", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Weight", ETUnit.FORCE_UNIT, true);
            // The four coordinate columns repeat the end points as separate numbers. They are
            // declared with the last argument false, unlike the columns above.
            AddTableColumn("X1", ETUnit.LENGTH_LARGE_UNIT, false);
            AddTableColumn("Y1", ETUnit.LENGTH_LARGE_UNIT, false);
            AddTableColumn("X2", ETUnit.LENGTH_LARGE_UNIT, false);
            AddTableColumn("Y2", ETUnit.LENGTH_LARGE_UNIT, false);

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
            return new WallTable();
        }

        public override Type DataType
        {
            get 
            {
                return typeof(Wall);
            }
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool found = false;

            foreach (Member m in report.Walls)
            {
                // In test mode the first wall proves the table has content. With no walls the loop
                // never runs and false is returned.
                if (testOnly)
                    return true;

                TableRow row = AddRow(m);

                int col = 0;
                row.AddCell(col++, m.Name);
                row.AddCell(col++, m.Node1.PrintXY());
                row.AddCell(col++, m.Node2.PrintXY());
                // The Thickness column is filled from the member's Width.
                row.AddCell(col++, m.Width);

                row.AddCell(col++, m.Height);
                row.AddCell(col++, m.WallMaterial.ShortName);
                row.AddCell(col++, m.NeedSelfWeight ? "Yes" : "No");
                // When the wall does not modify the subgrade, the increment cell shows 0 rather
                // than the stored value.
                row.AddCell(col++, m.ModifySubgrade ? m.SubgradeIncrement : 0d);

                row.AddCell(col++, m.Length);
                // The weight uses the wall's own material, shown in the material column.
                row.AddCell(col++, m.Weight(m.WallMaterial.Gamma));

                // Coordinate cells are filled for every row at indices 10 to 13, in X1, Y1, X2, Y2
                // order.
                row.AddCell(col++, m.Node1.X);
                row.AddCell(col++, m.Node1.Y);

                row.AddCell(col++, m.Node2.X);
                row.AddCell(col++, m.Node2.Y);

                found = true;
            }

            return found;
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Walls.Any();
        }

        public void SetSmallVersion()
        {
            // Keeps the first three entries of IncludedColumns in their current order, or all of
            // them if fewer are included.
            List<ITableColumn> c = IncludedColumns.Take(3).ToList();
            IncludedColumns = c;
        }
    }
}
