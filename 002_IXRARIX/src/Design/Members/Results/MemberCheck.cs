/*
 * Holds one member's check results, blocking errors and warnings as immutable lists, and answers
 * queries over them. The full constructor drops null messages and repeated warnings. HasError and
 * HasWarning look at both the message lists and each check's unity. Every WorstCheck overload
 * first narrows the checks by title, type or result case, then passes them to Worst. The
 * case-filtered overloads go through IDesignCheckExtensions.Checks, which keeps checks that have
 * no parent case.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Demands;

namespace IXRARIX.Design.Members.Results
{
	/// <summary>
	/// Every check of one member, with the errors that stopped checks and the warnings raised.
	/// </summary>
	public class MemberCheck
	{
		private readonly ImmutableList<CheckResult> mChecks;
		private readonly ImmutableList<string> mErrors;
		private readonly ImmutableList<string> mWarnings;

		/// <summary>
		/// A member whose design could not be made.
		/// </summary>
		public MemberCheck(int memberID, string error)
			: this(memberID, Enumerable.Empty<CheckResult>(), error.SequenceOne(), Enumerable.Empty<string>())
		{
		}

		public MemberCheck(int memberID, IEnumerable<CheckResult> checks, IEnumerable<string> errors, IEnumerable<string> warnings)
		{
			MemberID = memberID;
			mChecks = checks.ToImmutableOrEmpty();
			mErrors = errors.Where(e => e != null).ToImmutableOrEmpty();
			// Only warnings are deduplicated; errors keep repeats. For example, warnings "a",
			// null, "a" become just "a".
			mWarnings = warnings.Where(w => w != null).Distinct().ToImmutableOrEmpty();
		}

		public int MemberID { get; }

		public IReadOnlyList<CheckResult> Checks => mChecks;

		public IReadOnlyList<string> Errors => mErrors;

		public IReadOnlyList<string> Warnings => mWarnings;

		/// <summary>
		/// True for a stored error message or for any check whose unity carries an error.
		/// </summary>
		public bool HasError() => mErrors.Any() || mChecks.Any(c => c.Unity.Error != null);

		public bool HasWarning() => mWarnings.Any() || mChecks.Any(c => c.Unity.Warning != null);

		/// <summary>
		/// The largest unity of all checks; a member with an error and no checks reads 10.
		/// </summary>
		public double WorstUnity => mChecks.Any() ? mChecks.Max(c => c.Unity.Ratio) : (mErrors.Any() ? 10.0 : 0.0);

		public CheckResult WorstCheck() => Worst(mChecks);

		public CheckResult WorstCheck(string title) => Worst(mChecks.Where(c => CheckTypes.SameTitle(c.CheckTitle, title)));

		/// <summary>
		/// Checks made on the section alone pass whatever the filter returns.
		/// </summary>
		public CheckResult WorstCheck(Func<DemandParent, bool> caseFilter) => Worst(IDesignCheckExtensions.Checks(this, caseFilter));

		public CheckResult WorstCheck(string title, Func<DemandParent, bool> caseFilter) =>
			Worst(IDesignCheckExtensions.Checks(this, caseFilter).Where(c => CheckTypes.SameTitle(c.CheckTitle, title)));

		public CheckResult WorstCheckByType(CheckType type) => Worst(mChecks.Where(c => c.Type == type));

		/// <summary>
		/// Highest ratio wins, and equal ratios keep their earlier order because OrderByDescending
		/// is stable. For example, ratios 0.8, 1.2, 1.2 give the first 1.2 check. No checks gives
		/// null.
		/// </summary>
		private static CheckResult Worst(IEnumerable<CheckResult> checks) => checks.OrderByDescending(c => c.Unity.Ratio).FirstOrDefault();
	}
}
