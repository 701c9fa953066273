using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.TwoD
{
	public static class Utilities
	{
		/// <summary>
		/// The points the mesh must hold for these refine points: each point itself and, for a
		/// refined one, rings of points around it out to its offset, spaced by the refinement's
		/// length at their distance.
		/// </summary>
		public static IEnumerable<IPoint3D> Work(this IEnumerable<IRefine> points)
		{
			foreach (var point in points)
			{
				yield return new Point3D(point.X, point.Y, point.Z);
				var refinement = point.Refinement;
				if (refinement == null || refinement.IsValid() != null)
					continue;
				for (var radius = refinement.StartLength; radius <= refinement.Offset; radius += refinement.LengthAt(radius))
				{
					var count = Math.Max(6, (int)Math.Ceiling(2 * Math.PI * radius / refinement.LengthAt(radius)));
					for (var k = 0; k < count; k++)
					{
						var angle = 2 * Math.PI * k / count;
						yield return new Point3D(point.X + radius * Math.Cos(angle), point.Y + radius * Math.Sin(angle), point.Z);
					}
				}
			}
		}

		/// <summary>
		/// Removes, through the change, every vertex that no area uses.
		/// </summary>
		public static void CleanUpVerts<TArea, TVertex>(IChange change, IEnumerable<TArea> areas, IEnumerable<TVertex> vertices)
			where TArea : IEnumerable<TVertex>
		{
			var used = new HashSet<TVertex>(areas.SelectMany(a => a));
			foreach (var vertex in vertices.Where(v => !used.Contains(v)).ToList())
				change.Remove(vertex);
		}

		/// <summary>
		/// Whether the perimeter has area and lies within the slab outline, nothing of it beyond.
		/// </summary>
		public static bool Punches(IPolygon3D slab, IPolygon3D perimeter)
		{
			var area = PolygonMath.Area(PolygonMath.ToPaths(new[] { perimeter }));
			if (!(area > 0))
				return false;
			var beyond = PolygonMath.Difference(PolygonMath.ToPaths(new[] { perimeter }), PolygonMath.ToPaths(new[] { slab }));
			return PolygonMath.Area(beyond) <= 1e-6 * area;
		}
	}
}
