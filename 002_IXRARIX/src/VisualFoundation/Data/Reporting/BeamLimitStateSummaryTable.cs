/*
 * Produces one row per beam for each distinct check title, holding the worst result under that
 * title among the report's result cases. Titles collects the distinct titles from the beam's
 * checks. FilteredChecks asks for the worst result under each title, and AddRow formats demand and
 * capacity as text.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.Design.Results;
using IXRARIX.Design.Model;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Reporting
	{
	internal class BeamLimitStateSummaryTable : BeamDesignTable
		{
		public const string TitleString = "Beam Limit State Summary";

		public BeamLimitStateSummaryTable()
		    : base(TitleString)
			{
			AddTableColumn("Beam", true);
			AddTableColumn("Unity", ETUnit.UNITLESS_UNIT);
			AddTableColumn("Limit State", true);
			AddTableColumn("Result Case", true);
			AddTableColumn("Reference", true);
			AddTableColumn("Demand", false);
			AddTableColumn("Capacity", false);
			AddTableColumn("Details", false);
			ResetTableDefaults();
			ExtremeFilter = ExtremeFilter.ShowAllDefault;
			}

		public override ReportTable CloneDefault() => new BeamLimitStateSummaryTable();

		public override string Description => "Displays a summary of concrete beam limit states.";

		#region Table

		protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
			Titles(beam).Select(title => beam.Check?.WorstCheck(title, CaseFilter(filteredCases)))
			.Where(c => c != null);

		/// <summary>
		/// Titles come from all checks, before any case filtering, and Distinct keeps first-seen
		/// order: titles A, B, A give rows for A then B.
		/// </summary>
		private static IEnumerable<string> Titles(DesignMember beam) => beam.Check?.Checks.Select(c => c.CheckTitle).Distinct() ?? Enumerable.Empty<string>();

		protected override void AddRow(DesignMember beam, CheckResult cr)
			{
			var row = AddRow(beam);
			int i = 0;
			row.AddCell(i++, beam.Name);
			row.AddCell(i++, cr.Unity.Ratio);
			row.AddCell(i++, cr.CheckTitle);
			row.AddCell(i++, ResultCase(cr));
			row.AddCell(i++, cr.Unity.SpecReference);
			// The Demand and Capacity columns were added without a unit, so each value is
			// formatted here as a string in the unit stored on this result's unity; rows for
			// different limit states can therefore show different units.
			string Show(double d) => Unit.show(cr.Unity.Unit, d, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
			row.AddCell(i++, Show(cr.Unity.Demand));
			row.AddCell(i++, Show(cr.Unity.Capacity));
			row.AddCell(i++, Details(cr));
			}

		#endregion
		}
	}
