using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Interfaces
{
	public static class IPoint3DEnumerableExtensions
	{
		/// <summary>
		/// The first point within the tolerance of the location, or null.
		/// </summary>
		public static T FirstAt<T>(this IEnumerable<T> points, IPoint3D location, double tolerance) where T : class, IPoint3D
		{
			return points.FirstOrDefault(p => p.IsClose(location, tolerance));
		}

		public static bool AnyAt<T>(this IEnumerable<T> points, IPoint3D location, double tolerance) where T : IPoint3D
		{
			return points.Any(p => p.IsClose(location, tolerance));
		}

		public static bool NoneAt<T>(this IEnumerable<T> points, IPoint3D location, double tolerance) where T : IPoint3D
		{
			return !points.AnyAt(location, tolerance);
		}

		/// <summary>
		/// The points without repeats: a point within the tolerance of an earlier one is left out.
		/// </summary>
		public static IEnumerable<T> DistinctByLocation<T>(this IEnumerable<T> points, double tolerance) where T : IPoint3D
		{
			return points.Distinct(IPoint3DExtensions.GetComparer<T>(tolerance));
		}

		/// <summary>
		/// The point nearest the location (the first of equals), or null when there are none.
		/// </summary>
		public static T Closest<T>(this IEnumerable<T> points, IPoint3D location) where T : class, IPoint3D
		{
			return points.MinBy(p => p.DistanceSquaredTo(location));
		}
	}
}
