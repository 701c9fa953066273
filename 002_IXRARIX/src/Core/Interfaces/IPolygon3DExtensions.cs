using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Interfaces
{
	public static class IPolygon3DExtensions
	{
		/// <summary>
		/// Polygons with the same corner locations, whatever corner they start at and whichever way
		/// they run.
		/// </summary>
		public static IEqualityComparer<IPolygon3D> LocationEqual { get; } = new LocationComparer();

		sealed class LocationComparer : IEqualityComparer<IPolygon3D>
		{
			public bool Equals(IPolygon3D a, IPolygon3D b)
			{
				if (ReferenceEquals(a, b))
					return true;
				if (a == null || b == null || a.CornerCount != b.CornerCount)
					return false;
				return a.CornerPoints.All(p => b.CornerPoints.Any(q => q.IsSameLocation(p)))
					&& b.CornerPoints.All(p => a.CornerPoints.Any(q => q.IsSameLocation(p)));
			}

			public int GetHashCode(IPolygon3D polygon)
			{
				return polygon.CornerCount;
			}
		}
	}
}
