using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Core.Utility.Reporting
{
	/// <summary>
	/// A titled group of reported values, with groups inside it: the report of an object's
	/// properties, one sub-category per property category.
	/// </summary>
	public class ReportCategory
	{
		public ReportCategory(string heading, IEnumerable<ReportCategory> subCategories, IEnumerable<ReportResult> results)
		{
			Heading = heading;
			SubCategories = subCategories.ToImmutableList();
			Results = results.ToImmutableList();
		}

		public string Heading { get; }

		public IReadOnlyList<ReportCategory> SubCategories { get; }

		public IReadOnlyList<ReportResult> Results { get; }
	}
}
