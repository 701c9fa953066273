using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// A sweep along one global axis: candidates sorted by the low end of their bounds are tried
	/// against an item only while they can still reach it.
	/// </summary>
	public static class SpacialComparison
	{
		public static IReadOnlyList<T> SortByMinimum<T>(IEnumerable<T> items, Cartesian axis) where T : IBoundsProvider
		{
			return items.OrderBy(i => i.Bounds.MinimumPoint.XYZ(axis)).ToList();
		}

		/// <summary>
		/// The results of compare for each candidate (sorted as by SortByMinimum) whose extent along
		/// the axis comes within tolerance of the item's; the item is an IBoundsProvider or an
		/// IPoint3D.
		/// </summary>
		public static IEnumerable<TResult> Iterate<TItem, TCandidate, TResult>(TItem item, IEnumerable<TCandidate> sortedCandidates, Cartesian axis, double tolerance, Func<TItem, TCandidate, TResult> compare)
			where TCandidate : IBoundsProvider
		{
			var bounds = item is IBoundsProvider provider ? provider.Bounds : new ImmutableBox((IPoint3D)item);
			double low = bounds.MinimumPoint.XYZ(axis) - tolerance;
			double high = bounds.MaximumPoint.XYZ(axis) + tolerance;
			foreach (var candidate in sortedCandidates)
			{
				var candidateBounds = candidate.Bounds;
				if (candidateBounds.MinimumPoint.XYZ(axis) > high)
					yield break;
				if (candidateBounds.MaximumPoint.XYZ(axis) >= low)
					yield return compare(item, candidate);
			}
		}
	}
}
