/*
 * Lists the concrete design criteria in a two-column table without headers. Each criteria
 * subcategory becomes one cell holding its heading and indented name/value lines, and cells fill
 * rows left to right, two per row. A trailing half-filled row is padded with blank cells.
 */
using System;
using System.Collections.Generic;

using System.Linq;


using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;


namespace IXRARIX.VisualFoundation.Data.Reporting
{
	internal class DesignSettingsTable : BaseReportTable
	{
		public const string TitleString = "Design Settings";

		public DesignSettingsTable() : base("Design Settings", global::IXRARIX.Data.Report.TableGroup.Design, false)
		{
			this.ShowColumnHeaders = false;
			this.SortOrder = global::IXRARIX.Data.Report.ColumnSortOrder.Ascending;
			this.AddTableColumn("Parameters", true, false);
			this.AddTableColumn("Parameters1", true, false);
			this.ResetTableDefaults();
		}

		public override string Description
		{
			get
			{
				return "Displays a list of information used for design.";
			}
		}

		public override global::IXRARIX.Data.Report.ReportTable CloneDefault()
		{
			return new DesignSettingsTable();
		}

		public override global::System.Type DataType
		{
			get
			{
				return typeof(IReadOnlyReport);
			}
		}

		public override bool IsAvailableForProject(IReadOnlyProject project)
		{
			return true;
		}

		public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
		{
			return false;
		}

		/// <summary>
		/// In test mode the table reports data immediately without reading the criteria.
		/// </summary>
		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
		{
			if (testOnly)
			{
				return true;
			}
			ReportCategory reportCategory = report.Project.Criteria.ConcreteCriteria.Report(report.Project.Model.Concrete);
			// The first row is created before the loop, so a criteria report with no subcategories
			// still yields one row with two padding cells.
			global::IXRARIX.Data.Report.TableRow tableRow = base.AddRow(null);
			int num = 0;
			foreach (ReportCategory reportCategory2 in reportCategory.SubCategories)
			{
				// After two cells the next subcategory starts a new row; for example, three
				// subcategories give row one cells 0 and 1, and row two cell 0 plus a padded cell
				// 1.
				if (num > 1)
				{
					tableRow = base.AddRow(null);
					num = 0;
				}
				List<string> list = new List<string>
				{
					reportCategory2.Heading
				};
				foreach (ReportResult reportResult in reportCategory2.Results)
				{
					// The f'c entry is replaced by the concrete material's short name instead of
					// its reported value.
					list.Add((reportResult.Name == "f'c") ? ("   Material: " + report.Project.Model.Concrete.ShortName) : ("   " + reportResult.Name.Trim() + ": " + reportResult.Value));
				}
				string str = string.Join(global::System.Environment.NewLine, list);
				tableRow.AddCell(num++, str, "");
			}
			// Fills the remaining slots of the last row so that each row has both columns.
			for (int i = num; i < 2; i++)
			{
				tableRow.AddCell(i, "   ", "");
			}
			return true;
		}
	}
}
