/*
 * Builds a report table that gives each grade beam one row for its single worst design check. If
 * the beam has errors but no checks, it gets a placeholder row instead. The base class collects
 * the beams and passes each one through FilteredChecks. AddRow then writes the cells by index, in
 * the same order the constructor declares the columns, so the two must be edited together.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Model;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Reporting
	{
	public class BeamDesignSummaryTable : BeamDesignTable
		{
		public const string TitleString = "Beam Design Summary";

		public BeamDesignSummaryTable()
		    : base(TitleString, true)
			{
			AddTableColumn("Beam", true);
			AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
			AddTableColumn("Result Case", false);
			AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, false);
			AddTableColumn("Reference", false);
			AddTableColumn("Controlling Limit State");
			AddTableColumn("Error");
			AddTableColumn("Warning");
			ResetTableDefaults();
			ExtremeFilter = ExtremeFilter.ShowAllDefault;
			}

		public override ReportTable CloneDefault() => new BeamDesignSummaryTable();

		public override string Description => "Displays a summary of concrete beam design checks.";

		#region Table

		/// <summary>
		/// Returns a collection of checks to add to the table for the DesignMember.
		/// </summary>
		protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases)
			{
			// If the check object exists, holds no checks and reports an error, a made-up result
			// is returned instead: zero unity, "N/A" as the reference, the first error text and
			// the title "None". This keeps the beam in the table.
			if (beam.Check != null && !beam.Check.Checks.Any() && beam.Check.HasError())
				return new CheckResult(CheckType.StrongDeflection, null, new CheckUnity(0, ETUnit.UNITLESS_UNIT, "N/A", beam.Check.Errors.FirstOrDefault())).WithTitle("None").SequenceOne();
			// Otherwise only checks whose result case tag is in filteredCases are considered, and
			// the worst of them is wrapped as a one-element sequence; a null Check or a null worst
			// result gives an empty sequence and no row.
			return beam.Check?.WorstCheck(CaseFilter(filteredCases))?.SequenceOne() ?? Enumerable.Empty<CheckResult>(); // default should return a single element list
			}

		protected override void AddRow(DesignMember beam, CheckResult worst)
			{
			var row = AddRow(beam);
			int i = 0;
			row.AddCell(i++, beam.Name);
			row.AddCell(i++, worst.Unity.Ratio);
			row.AddCell(i++, ResultCase(worst));
			row.AddCell(i++, Offset(worst));
			row.AddCell(i++, worst.Unity.SpecReference);
			row.AddCell(i++, worst.CheckTitle);
			// Dereferencing beam.Check here relies on FilteredBeams in the base class having
			// dropped beams whose Check is null.
			row.AddCell(i++, beam.Check.Errors.FirstOrDefault() ?? "None");
			row.AddCell(i++, beam.Check.Warnings.FirstOrDefault() ?? "None");
			}

		#endregion
		}
	}
