/*
 * Builds the pile input table, writing one row per pile in the report's pile list with its
 * geometry, section, material, capacity code, stiffness and mesh refinement. Each row is tied to
 * its pile object through AddRow. Availability is judged from the project's piles, while the rows
 * come from the report's pile collection.
 */
using System;
using System.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Results;

using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class PileTable : BaseReportTable
    {
        public const String TitleString = "Piles";

        public PileTable()
            : base(TitleString, TableGroup.Model, true)
        {
            AddTableColumn("Name", true);
            AddTableColumn("Location", true);
            AddTableColumn("Shape", true);
            AddTableColumn("Theta", ETUnit.ANGLE_UNIT, true);
            AddTableColumn("Material", true);
            AddTableColumn("Length", ETUnit.LENGTH_LARGE_UNIT, true);
            AddTableColumn("Code", true);
            AddTableColumn("Stiffness", ETUnit.LINEAR_FORCE_UNIT, true);
            AddTableColumn("Mesh Refinement", true);

            ResetTableDefaults();
        }

        public override String Description
        {
            get { return "Displays one row per pile element, with input information."; }
        }

        public override ReportTable CloneDefault()
        {
            return new PileTable();
        }

        public override Type DataType
        {
            get { return typeof(Pile); }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Piles.Any();
        }

        protected override bool GenerateTable(IProgramTextReport report, Boolean testOnly)
        {
            bool haveData = false;
            foreach (Pile p in report.Piles)
            {
                // Test mode returns at the first pile, so an empty pile list leaves haveData
                // false.
                if (testOnly)
                    return true;

                haveData = true;

                // Unlike the summary tables, each row carries its pile object rather than null.
                var row = AddRow(p);
                Int32 cell = 0;
                row.AddCell(cell++, p.Name);
                row.AddCell(cell++, p.PrintXY(-1, false));
                row.AddCell(cell++, p.Section.SectionName);
                row.AddCell(cell++, p.Theta);
                row.AddCell(cell++, p.Material.ShortName);
                row.AddCell(cell++, p.Length);
                // The capacity type enum is shown through its display name from ModelEnums.Name.
                row.AddCell(cell++, ModelEnums.Name(p.CapacityType));
                row.AddCell(cell++, p.Stiffness);
                // Piles without a refinement show "-NA-" instead of calling Report on a null
                // refinement.
                row.AddCell(cell++, p.Refinement == null ? "-NA-" : p.Refinement.Report()
                    );
            }

            return haveData;
        }
    }
}
