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
	}
}
