/*
 * Builds a report table of controlling slab flexure design results, one row per result returned
 * for the project's named column-line regions. The constructor fixes the column order, and AddRow
 * must fill cells in that same order. GenerateTable first rewrites the four steel-area headers
 * with the project width text, then gathers the input and adds rows unless only testing.
 * Availability depends on the project having design plates, on reinforcement not varying across
 * solid areas, and on a by-column-line reinforcing pattern.
 */
using System;
using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data.Design;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

using IXRARIX.Core.Units;
using IXRARIX.Data.Report;



namespace IXRARIX.VisualFoundation.Data.Reporting
{
	internal class ColumnLineFlexureDesignTable : BaseReportTable
	{
		public const string TitleString = "Slab Flexure Design: by Column Line";

		public ColumnLineFlexureDesignTable() : base("Slab Flexure Design: by Column Line", global::IXRARIX.Data.Report.TableGroup.Design, false)
		{
			this.AddTableColumn("Boundary", true, false);
			this.AddTableColumn("Result Case", true, false);
			this.AddTableColumn("Location", true, false);
			this.AddTableColumn("Mu", ETUnit.LINEAR_MOMENT_UNIT, true, false);
			this.AddTableColumn("ϕMn", ETUnit.LINEAR_MOMENT_UNIT, true, false);
			this.AddTableColumn("ϕ", ETUnit.UNITLESS_UNIT, false, false);
			this.AddTableColumn("d", ETUnit.LENGTH_SMALL_UNIT, true, false);
			this.AddTableColumn("As Flexure", ETUnit.AREA_SMALL_UNIT, false, true);
			this.AddTableColumn("As Min", ETUnit.AREA_SMALL_UNIT, false, true);
			this.AddTableColumn("As Reqd", ETUnit.AREA_SMALL_UNIT, true, true);
			this.AddTableColumn("As Provd", ETUnit.AREA_SMALL_UNIT, false, false);
			this.AddTableColumn("Unity Check", ETUnit.UNITLESS_UNIT, true, true);
			this.AddTableColumn("Reinforcement", true, false);
			this.AddTableColumn("Location", false, false);
			this.ResetTableDefaults();
			// The extreme filter starts from the unity default with ShowAllExtremes switched off.
			global::IXRARIX.Data.Report.ExtremeFilterBuilder extremeFilterBuilder = global::IXRARIX.Data.Report.ExtremeFilter.UnityDefault.ToBuilder();
			extremeFilterBuilder.ShowAllExtremes = false;
			this.ExtremeFilter = extremeFilterBuilder.ToImmutable();
		}

		public override string Description
		{
			get
			{
				return "Displays controlling slab flexure results for each column line region.";
			}
		}

		public override global::IXRARIX.Data.Report.ReportTable CloneDefault()
		{
			return new ColumnLineFlexureDesignTable();
		}

		public override global::System.Type DataType
		{
			get
			{
				return typeof(IProgramTextReport);
			}
		}

		/// <summary>
		/// In test mode no rows are added, but the return value still reports whether the input
		/// would yield data, because HasData is evaluated either way.
		/// </summary>
		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
		{
			// Headers are rewritten on every call, including test runs, so they stay in step with
			// the current project width text.
			this.ModifyHeaders(report);
			FlexureByRegion.Input input = ColumnLineFlexureDesignTable.Input(report);
			if (!testOnly)
			{
				foreach (FlexureByRegion.Row row in FlexureByRegion.GenerateRows(input))
				{
					this.AddRow(row, report);
				}
			}
			return FlexureByRegion.HasData(input);
		}

		public override bool IsAvailableForProject(IReadOnlyProject project)
		{
			// The table is offered only when design plates exist and Varies reports false for the
			// slab reinforcement of the non-hole areas.
			return project.Design.DesignPlates.Any<global::IXRARIX.VisualFoundation.Data.Design.DesignPlate>() && !ColumnLineFlexureDesignTable.ReinforcementVaries(project);
		}

		public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
		{
			// This applies only to the by-column-line pattern, and only when the design view is
			// the default value or SteelSuggested.
			return pattern == ReinforcingPatternBoundary.ByColumnLines && (designType == default(DesignViewResult) || designType == DesignViewResult.SteelSuggested);
		}

		/// <summary>
		/// The "/width" suffix added here goes with the PerProjectWidth conversion that AddRow
		/// applies to the same four area columns.
		/// </summary>
		private void ModifyHeaders(IProgramTextReport report)
		{
			string text = report.ProjectWidthText();
			this.ModifyTableColumnHeader("As Flexure", "As Flexure/" + text);
			this.ModifyTableColumnHeader("As Min", "As Min/" + text);
			this.ModifyTableColumnHeader("As Reqd", "As Reqd/" + text);
			this.ModifyTableColumnHeader("As Provd", "As Provd/" + text);
		}

		/// <summary>
		/// The cell indices count up from 0 through the 14 columns declared in the constructor, so
		/// adding, removing or reordering a column there means changing this sequence in step.
		/// </summary>
		private void AddRow(FlexureByRegion.Row row, IProgramTextReport report)
		{
			global::IXRARIX.Data.Report.TableRow tableRow = base.AddRow(report.Project.ColumnLines);
			int num = 0;
			tableRow.AddCell(num++, row.Region, "");
			tableRow.AddCell(num++, row.Check.Combination, "");
			tableRow.AddCell(num++, row.Location, "");
			tableRow.AddCell(num++, row.Check.Mu, "");
			tableRow.AddCell(num++, row.Check.PhiMn, "");
			tableRow.AddCell(num++, row.Check.Phi, "");
			tableRow.AddCell(num++, row.Check.d, "");
			// The four steel areas pass through PerProjectWidth so their values match the "/width"
			// headers set by ModifyHeaders.
			tableRow.AddCell(num++, report.PerProjectWidth(row.Check.AsFlexRequired), "");
			tableRow.AddCell(num++, report.PerProjectWidth(row.Check.AsMinRequired), "");
			tableRow.AddCell(num++, report.PerProjectWidth(row.Check.AsRequired), "");
			tableRow.AddCell(num++, report.PerProjectWidth(row.Check.AsProvided), "");
			tableRow.AddCell(num++, row.Check.Unity, "");
			tableRow.AddCell(num++, row.Info.DisplayBars, "");
			tableRow.AddCell(num++, row.Check.Point.Print(-1, false, true), "");
		}

		/// <summary>
		/// Named boxes with a null second item are dropped before they become boundaries; each
		/// plate contributes its check, and result cases are passed by full name together with the
		/// one-layer setting.
		/// </summary>
		private static FlexureByRegion.Input Input(IProgramTextReport report)
		{
			return new FlexureByRegion.Input(from box in report.Project.ColumnLines.NamedBoxes()
			where box.Item2 != null
			select new FlexureByRegion.NamedBoundary(box.Item1, box.Item2, -1), from p in report.Project.Design.DesignPlates
			select p.Check, from rc in report.ResultCases
			select rc.FullName, report.Project.UseOneLayer);
		}

		private static IEnumerable<Area> Areas(IReadOnlyProject project)
		{
			return project.Areas.Where((Area area) => !area.IsHole);
		}

		/// <summary>
		/// Holes are excluded, so a hole with different reinforcement does not make the table
		/// unavailable.
		/// </summary>
		private static bool ReinforcementVaries(IReadOnlyProject project)
		{
			return ColumnLineFlexureDesignTable.Areas(project).Select(delegate(Area a)
			{
				return a.SlabReinforcement;
			}).Varies<SlabReinforcement>();
		}
	}
}
