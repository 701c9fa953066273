using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// Turns overlapping slab outlines and holes into mesh areas of equal properties that do not
	/// overlap: the plane is cut into the pieces covered by the same slabs, a piece covered by
	/// several takes the largest thickness (and that slab's material), and holes are cut out.
	/// </summary>
	public class AreaBinder
	{
		private readonly bool mMergeEqualRegions;
		private readonly Func<IEnumerable<int>, double[]> mProperties;

		/// <param name="mergeEqualRegions">True joins touching pieces of equal properties into one
		/// mesh area; false keeps each piece apart.</param>
		/// <param name="properties">The properties a piece takes from the IDs of the slabs covering
		/// it. Null: the thickness of slabs all of one thickness; a piece under slabs of several
		/// thicknesses stays apart.</param>
		public AreaBinder(bool mergeEqualRegions, Func<IEnumerable<int>, double[]> properties = null)
		{
			mMergeEqualRegions = mergeEqualRegions;
			mProperties = properties;
		}

		/// <param name="shapes">Each slab: outline, ID, name, thickness, material.</param>
		/// <returns>False when nothing is left to mesh.</returns>
		public bool Bind(IEnumerable<Tuple<IPolygon3D, int, string, double, IMeshMaterial>> shapes, IEnumerable<IPolygon3D> holes, out List<MeshArea> meshAreas)
		{
			var slabs = shapes.ToList();
			meshAreas = new List<MeshArea>();
			if (!slabs.Any())
				return false;
			var z = slabs[0].Item1.CornerPoints.First().Z;

			// Each piece of plane with the indices of the slabs covering it.
			var pieces = new List<(PathsD Paths, List<int> Slabs)>();
			for (var k = 0; k < slabs.Count; k++)
			{
				var slab = PolygonMath.Union(PolygonMath.ToPaths(new[] { slabs[k].Item1 }));
				var rest = slab;
				var next = new List<(PathsD, List<int>)>();
				foreach (var (paths, covering) in pieces)
				{
					AddIfAny(next, PolygonMath.Intersect(paths, slab), covering.Concat(new[] { k }).ToList());
					AddIfAny(next, PolygonMath.Difference(paths, slab), covering);
					rest = PolygonMath.Difference(rest, paths);
				}
				AddIfAny(next, rest, new List<int> { k });
				pieces = next;
			}

			var cut = PolygonMath.Union(PolygonMath.ToPaths(holes));
			pieces = pieces
				.Select(p => (PolygonMath.Difference(p.Paths, cut), p.Slabs))
				.Where(p => PolygonMath.Area(p.Item1) > 0)
				.ToList();

			// Pieces that become one mesh area. With merging, pieces of equal properties join; a
			// piece of other properties than its neighbours' stays apart, so that the mesh follows
			// the edges of such overlaps.
			double[] Properties(List<int> covering) => mProperties != null
				? mProperties(covering.Select(s => slabs[s].Item2))
				: covering.All(s => DoubleUtility.Equals(slabs[s].Item4, slabs[covering[0]].Item4)) ? new[] { slabs[covering[0]].Item4 } : null;
			var groups = new List<List<(PathsD Paths, List<int> Slabs, int Top)>>();
			foreach (var (paths, covering) in pieces)
			{
				var top = covering.OrderByDescending(s => slabs[s].Item4).First();
				var properties = Properties(covering);
				var group = mMergeEqualRegions && properties != null
					? groups.FirstOrDefault(g => Properties(g[0].Slabs)?.Zip(properties, (a, b) => DoubleUtility.Equals(a, b)).All(e => e) == true)
					: null;
				if (group == null)
					groups.Add(group = new List<(PathsD, List<int>, int)>());
				group.Add((paths, covering, top));
			}

			foreach (var group in groups)
			{
				var all = new PathsD(group.SelectMany(p => p.Paths));
				var top = group.First().Top;
				foreach (var (outer, innerHoles) in PolygonMath.Regions(all))
				{
					var region = new PathsD { outer };
					var covering = group
						.Where(p => PolygonMath.Area(PolygonMath.Intersect(p.Paths, region)) > 0)
						.SelectMany(p => p.Slabs)
						.Distinct()
						.OrderBy(s => s)
						.ToList();
					var area = new MeshArea(
						slabs[top].Item2,
						string.Join("|", covering.Select(s => slabs[s].Item3).Distinct()),
						PolygonMath.ToPolygon(outer, z),
						slabs[top].Item5,
						slabs[top].Item4);
					foreach (var hole in innerHoles)
						area.AddTrustWorthyHole(PolygonMath.ToPolygon(hole, z));
					meshAreas.Add(area);
				}
			}
			return meshAreas.Any();
		}

		private static void AddIfAny(List<(PathsD, List<int>)> pieces, PathsD paths, List<int> slabs)
		{
			if (PolygonMath.Area(paths) > 0)
				pieces.Add((paths, slabs));
		}
	}
}
