/*
 * Shared base for the grade beam design report tables. GenerateTable builds the set of result case
 * tags the report asks for and takes each design beam that has a check object. For each beam it
 * asks the subclass's FilteredChecks which results to list, then calls the subclass's AddRow once
 * per beam and result pair. The static helpers give subclasses a result case filter, a filter by
 * check type, and common cell values that fall back to "None" or 0 when a result has no point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Design.Demands;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Model;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Reporting
	{
	public abstract class BeamDesignTable : BaseReportTable
		{
		protected BeamDesignTable(string title, bool isPrimary = false)
		    : base(title, TableGroup.Design, isPrimary) {}

		public override Type DataType => typeof(Structure.GradeBeam);

		public override bool IsAvailableForProject(IReadOnlyProject project) => project.Design.HaveMemberChecks;

		public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) => true;

		/// <summary>
		/// Beams without a Check object are removed here, so subclass AddRow methods can use
		/// beam.Check without a null test.
		/// </summary>
		protected static IEnumerable<DesignMember> FilteredBeams(IProgramTextReport report) =>
			report.DesignGradeBeams.Where(m => m.Check != null);

		/// <summary>
		/// Tags are gathered into a HashSet, so duplicate result cases collapse and each CaseFilter
		/// lookup is a set membership test.
		/// </summary>
		protected static HashSet<int> DesiredCases(IProgramTextReport report) => new HashSet<int>(report.ResultCases.Select(c => c.Tag));

		private class Entry
			{
			public DesignMember Member { get; }

			public CheckResult Check { get; }

			public Entry(DesignMember member, CheckResult check)
				{
				Member = member;
				Check = check;
				}
			}

		private IEnumerable<Entry> Rows(IProgramTextReport report)
			{
			var filteredCases = DesiredCases(report);
			// Lazily pairs each beam with each of its results; a beam with three results yields
			// three entries, one after another, in beam order.
			return FilteredBeams(report).SelectMany(beam => FilteredChecks(beam, filteredCases).Select(check => new Entry(beam, check)));
			}

		protected abstract IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases);

		protected abstract void AddRow(DesignMember beam, CheckResult check);

		/// <summary>
		/// Keeps only the checks of the given type whose result case is selected; there is no
		/// reduction to a worst case, so one beam can give many rows.
		/// </summary>
		protected static IEnumerable<CheckResult> FilteredChecks(DesignMember member, HashSet<int> desiredCases, CheckType type) =>
			IDesignCheckExtensions.Checks(member.Check, CaseFilter(desiredCases)).Where(c => c.Type == type);

		protected static Func<DemandParent, bool> CaseFilter(HashSet<int> desiredCases) => p => desiredCases.Contains(p.ResultCaseTag);

		protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
			{
			var rows = Rows(report);

			// In test mode Any stops at the first entry and no rows are added, which only probes
			// whether the table would have content.
			if (testOnly)
				return rows.Any();
			// The query is materialized once, so the same entries are added and then counted
			// without running the filters twice.
			var list = rows.ToList();
			list.ForEach(row => AddRow(row.Member, row.Check));
			return list.Any();
			}

		#region Table Cells

		/// <summary>
		/// A result with no point, such as the placeholder made by the summary table, shows "None".
		/// </summary>
		protected static string ResultCase(CheckResult check) => check.Point?.Parent.Name ?? "None";

		/// <summary>
		/// Without a point the offset is reported as 0.
		/// </summary>
		protected static double Offset(CheckResult check) => check.Point?.Location.Offset ?? 0;

		protected static string Details(CheckResult check) => check.Unity.Details.Select(d => d.Display).Display();

		#endregion
		}
	}
