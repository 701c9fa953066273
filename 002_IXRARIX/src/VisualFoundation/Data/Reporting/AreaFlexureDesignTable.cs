/*
 * Builds a design report table of slab flexure results, grouped by each area that is not a hole.
 * GenerateTable first renames the four steel-area headers with the report's width text. It then
 * turns each area into a FlexureByRegion.Input holding the area's outside boundary, the plate
 * design checks whose parent is that area, the report's result case names and the slab's one-layer
 * setting. Unless only testing, inputs with at least one check are expanded into rows by
 * FlexureByRegion.GenerateRows, and each row is written against the area whose ID it carries.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Collections.Generic;
using System.Linq;
using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class AreaFlexureDesignTable : BaseReportTable
    {
        public const string TitleString = "Slab Flexure Design: by Slab";

        public AreaFlexureDesignTable()
            : base(TitleString, TableGroup.Design, false)
        {
            // AddRow fills cells by a running index in this same order, so adding, removing or
            // moving a column here needs the matching change there.
            AddTableColumn("Boundary", true, false);
            AddTableColumn("Result Case", true, false);
            AddTableColumn("Layer", true, false);
            AddTableColumn("Mu", ETUnit.LINEAR_MOMENT_UNIT, true, false);
            AddTableColumn("ϕMn", ETUnit.LINEAR_MOMENT_UNIT, true, false);
            AddTableColumn("ϕ", ETUnit.UNITLESS_UNIT, false, false);
            AddTableColumn("d", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("As Flexure", ETUnit.AREA_SMALL_UNIT, false, true);
            AddTableColumn("As Min", ETUnit.AREA_SMALL_UNIT, false, true);
            AddTableColumn("As Reqd", ETUnit.AREA_SMALL_UNIT, true, true);
            AddTableColumn("As Provd", ETUnit.AREA_SMALL_UNIT, false, false);
            AddTableColumn("Unity Check", ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Reinforcement", true, false);
            AddTableColumn("Location", false, false);
            ResetTableDefaults();
            ExtremeFilter = ExtremeFilter.ShowAllDefault;
        }

        public override string Description { get { return "Displays controlling slab flexure results for each boundary"; } }
        public override ReportTable CloneDefault() => new AreaFlexureDesignTable();
        public override Type DataType => typeof(void);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            // Headers are renamed before any row is added, on every generation, so they follow the
            // current report's width text.
            ModifyHeaders(report);

            IEnumerable<FlexureByRegion.Input> input = Input(report);
            if (!testOnly)
            {
                // Inputs with no design checks give no rows here but still reach HasData below;
                // Input is a lazy query, so the return line evaluates Areas and Checks again.
                foreach (FlexureByRegion.Row row in input.Where(i => i.DesignChecks.Any()).SelectMany(FlexureByRegion.GenerateRows))
                    AddRow(row, report);
            }
            // The result comes from HasData, not from whether rows were added, so test-only mode
            // gives the same answer.
            return input.Any(FlexureByRegion.HasData);
        }

        public override bool IsAvailableForProject(IReadOnlyProject project) => project.Design.DesignPlates.Any();
        /// <summary>
        /// Offered only for by-slab reinforcing patterns and only for the steel-required or
        /// steel-suggested views.
        /// </summary>
        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) =>
            pattern == ReinforcingPatternBoundary.BySlab &&
            (designType == DesignViewResult.SteelRequired || designType == DesignViewResult.SteelSuggested);

        private void ModifyHeaders(IProgramTextReport report)
        {
            // The same four columns get their values through PerProjectWidth in AddRow, so header
            // and value use the same width basis.
            string widthText = report.ProjectWidthText();
            ModifyTableColumnHeader("As Flexure", $"As Flexure/{widthText}");
            ModifyTableColumnHeader("As Min", $"As Min/{widthText}");
            ModifyTableColumnHeader("As Reqd", $"As Reqd/{widthText}");
            ModifyTableColumnHeader("As Provd", $"As Provd/{widthText}");
        }

        private void AddRow(FlexureByRegion.Row row, IProgramTextReport report)
        {
            // First throws if no non-hole area has the row's ID; rows come from Input, which is
            // built from this same Areas query.
            TableRow tr = AddRow(Areas(report).First(a => a.ID == row.ID));
            int i = 0;
            tr.AddCell(i++, row.Region);
            tr.AddCell(i++, row.Check.Combination);
            // The Layer column receives row.Location, while the Location column at the end
            // receives the check point.
            tr.AddCell(i++, row.Location);
            tr.AddCell(i++, row.Check.Mu);
            tr.AddCell(i++, row.Check.PhiMn);
            tr.AddCell(i++, row.Check.Phi);
            tr.AddCell(i++, row.Check.d);
            tr.AddCell(i++, report.PerProjectWidth(row.Check.AsFlexRequired));
            tr.AddCell(i++, report.PerProjectWidth(row.Check.AsMinRequired));
            tr.AddCell(i++, report.PerProjectWidth(row.Check.AsRequired));
            tr.AddCell(i++, report.PerProjectWidth(row.Check.AsProvided));
            tr.AddCell(i++, row.Check.Unity);
            tr.AddCell(i++, row.Info.DisplayBars);
            tr.AddCell(i++, row.Check.Point.Print());
        }

        /// <summary>
        /// Each area becomes one input with a single named boundary built from its name, outside
        /// boundary and ID.
        /// </summary>
        private static IEnumerable<FlexureByRegion.Input> Input(IProgramTextReport report) => Areas(report)
            .Select(a => new FlexureByRegion.Input(
                new[]
                {
                    new FlexureByRegion.NamedBoundary(a.Name, a.OutsideBoundary, a.ID)
                }, Checks(report.Project.Design.DesignPlates, a), report.ResultCases.Select(rc => rc.FullName), a.SlabReinforcement.UseOneLayer));

        private static IEnumerable<Area> Areas(IProgramTextReport report) => report.Areas.Where(a => !a.IsHole);

        /// <summary>
        /// The ?. keeps plates that have no Check from being dereferenced.
        /// </summary>
        private static IEnumerable<Design.PlateDesign> Checks(IEnumerable<Design.DesignPlate> designPlates, Area area) =>
            designPlates.Where(dp => dp.Check?.Parent == area.ID).Select(dp => dp.Check);
    }
}
