/*
 * Lists each minimum longitudinal steel check of each grade beam within the report's result cases.
 * Each result gets its own row with the required area, the provided area and the unity. AddRow
 * fills cells by index, so its order must follow the column order in the constructor.
 */
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Reporting
	{
	public class BeamMinSteelTable : BeamDesignTable
		{
		public const string TitleString = "Beam Flexural Minimum Steel";

		public BeamMinSteelTable()
		    : base(TitleString)
			{
			AddTableColumn("Beam", true);
			AddTableColumn("Result Case", true);
			AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, true);
			AddTableColumn("Reference", true);
			AddTableColumn("As Minimum", ETUnit.AREA_SMALL_UNIT, true);
			AddTableColumn("As Provided", ETUnit.AREA_SMALL_UNIT, true);
			AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
			AddTableColumn("Details", true);
			ResetTableDefaults();
			ExtremeFilter = ExtremeFilter.UnityDefault;
			}

		public override ReportTable CloneDefault() => new BeamMinSteelTable();

		public override string Description => "Displays beam minimum flexural steel (As minimum vs As provided) design checks.";

		#region Table

		protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
			FilteredChecks(beam, filteredCases, CheckType.MinLongSteel);

		protected override void AddRow(DesignMember beam, CheckResult check)
			{
			var row = AddRow(beam);
			int i = 0;
			row.AddCell(i++, beam.Name);
			row.AddCell(i++, ResultCase(check));
			row.AddCell(i++, Offset(check));
			row.AddCell(i++, check.Unity.SpecReference);
			// Demand fills "As Minimum" and Capacity fills "As Provided", both declared in small
			// area units.
			row.AddCell(i++, check.Unity.Demand);
			row.AddCell(i++, check.Unity.Capacity);
			// The unity cell takes the CheckUnity's explicit conversion to double, whereas the
			// other beam tables use its Ratio property.
			row.AddCell(i++, (double)check.Unity);
			row.AddCell(i++, Details(check));
			}

		#endregion
		}
	}
