/*
 * Lists each strong flexure check of each grade beam within the report's result cases. Each result
 * gets its own row with the moment demand Mu, the factored capacity ϕMn and their ratio. AddRow
 * fills cells by index, so its order must follow the column order in the constructor.
 */
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Reporting
	{
	public class BeamFlexureDesignTable : BeamDesignTable
		{
		public const string TitleString = "Beam Flexural Strength";

		public BeamFlexureDesignTable()
		    : base(TitleString)
			{
			AddTableColumn("Grade Beam", true);
			AddTableColumn("Result Case");
			AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT);
			AddTableColumn("Reference");
			AddTableColumn("Mu", ETUnit.MOMENT_UNIT);
			AddTableColumn("ϕMn", ETUnit.MOMENT_UNIT);
			AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
			AddTableColumn("Details");
			ResetTableDefaults();
			ExtremeFilter = ExtremeFilter.UnityDefault;
			}

		public override ReportTable CloneDefault() => new BeamFlexureDesignTable();

		public override string Description => "Displays beam flexural strength (ϕMn vs Mu) design checks.";

		#region Table

		protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
			FilteredChecks(beam, filteredCases, CheckType.StrongFlexure);

		protected override void AddRow(DesignMember beam, CheckResult check)
			{
			var row = AddRow(beam);
			int i = 0;
			row.AddCell(i++, beam.Name);
			row.AddCell(i++, ResultCase(check));
			row.AddCell(i++, Offset(check));
			row.AddCell(i++, check.Unity.SpecReference);
			// Demand and Capacity fill the Mu and ϕMn columns, which are declared with moment
			// units; swapping these two lines would swap those columns.
			row.AddCell(i++, check.Unity.Demand);
			row.AddCell(i++, check.Unity.Capacity);
			row.AddCell(i++, check.Unity.Ratio);
			row.AddCell(i++, Details(check));
			}

		#endregion
		}
	}
