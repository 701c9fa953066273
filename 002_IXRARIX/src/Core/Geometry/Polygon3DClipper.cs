using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// Boolean operations on plan polygons, done by Clipper2 (coordinates kept to 1e-8). Inputs
	/// may run either way round; outlines come out counter-clockwise and holes clockwise, at the
	/// Z of the first input's first corner.
	/// </summary>
	public class Polygon3DClipper
	{
		public enum ClipHoleResult
		{
			/// <summary>The polygons share no area.</summary>
			NoOverlap,
			/// <summary>Cutting the second from the first leaves pieces without holes.</summary>
			ClippingRequired,
			/// <summary>The second lies inside the first, so cutting it leaves a hole.</summary>
			HoleRequired,
			/// <summary>The second covers the first; nothing is left.</summary>
			Covered
		}

		const int Decimals = 8;

		/// <summary>
		/// Areas up to this much per unit of perimeter are rounding, not shape.
		/// </summary>
		const double AreaPerLength = 1e-7;

		public static Polygon3DClipper Default { get; } = new Polygon3DClipper();

		/// <summary>
		/// Sorts out what cutting b from a leaves; pieces holds the pieces only for
		/// ClippingRequired and is empty otherwise.
		/// </summary>
		public ClipHoleResult HoleOrClip(IPolygon3D a, IPolygon3D b, out List<Polygon3D> pieces)
		{
			pieces = new List<Polygon3D>();
			double z = ZOf(a);
			if (Negligible(Math.Abs(Clipper.Area(Clipper.Intersect(Paths(a), Paths(b), FillRule.NonZero, Decimals))), a))
				return ClipHoleResult.NoOverlap;
			var tree = Execute(ClipType.Difference, Paths(a), Paths(b));
			if (Negligible(Math.Abs(Clipper.Area(Clipper.PolyTreeToPathsD(tree))), a))
				return ClipHoleResult.Covered;
			var outlines = Enumerable.Range(0, tree.Count).Select(i => (PolyPathD)tree[i]).ToList();
			if (outlines.Any(o => o.Count > 0))
				return ClipHoleResult.HoleRequired;
			pieces = outlines.Select(o => ToPolygon(o.Polygon, z)).ToList();
			return ClipHoleResult.ClippingRequired;
		}

		/// <summary>
		/// True when inner lies within outer; with includeBoundary inner may touch outer's sides,
		/// otherwise no corner of inner may lie on them.
		/// </summary>
		public bool IsPolygonContained(IPolygon3D outer, IPolygon3D inner, bool includeBoundary)
		{
			double outside = Math.Abs(Clipper.Area(Clipper.Difference(Paths(inner), Paths(outer), FillRule.NonZero, Decimals)));
			if (!Negligible(outside, inner))
				return false;
			return includeBoundary || inner.CornerPoints.All(c => outer.IsPointContained(c, false));
		}

		/// <summary>
		/// The union of the two; false when it is empty or, with onlyIfJoined, when it is more than
		/// one outline (the polygons neither overlap nor touch). Outlines come first in the result.
		/// </summary>
		public bool Merge(IPolygon3D a, IPolygon3D b, out List<Polygon3D> result, bool onlyIfJoined = false)
		{
			double z = ZOf(a);
			result = Clipper.Union(Paths(a), Paths(b), FillRule.NonZero, Decimals)
				.OrderBy(p => Clipper.Area(p) < 0)
				.Select(p => ToPolygon(p, z)).ToList();
			int outlines = result.Count(p => !p.HasClockwiseOrdering);
			return outlines > 0 && (!onlyIfJoined || outlines == 1);
		}

		/// <summary>
		/// The regions the two share; false (and an empty list) when they share no area.
		/// </summary>
		public bool Intersect(IPolygon3D a, IPolygon3D b, out List<Polygon3D> result)
		{
			double z = ZOf(a);
			result = Clipper.Intersect(Paths(a), Paths(b), FillRule.NonZero, Decimals)
				.Select(p => ToPolygon(p, z))
				.Where(p => !Negligible(Math.Abs(p.Area), p)).ToList();
			return result.Count > 0;
		}

		/// <summary>
		/// The regions left of the subjects after the holes are cut out, each outline with the
		/// holes that lie in it; null when the operation fails.
		/// </summary>
		public List<(Polygon3D, List<Polygon3D>)> Subtract(IEnumerable<IPolygon3D> subjects, IEnumerable<IPolygon3D> holes)
		{
			var subjectList = subjects.ToList();
			if (subjectList.Count == 0)
				return new List<(Polygon3D, List<Polygon3D>)>();
			double z = ZOf(subjectList[0]);
			var subjectPaths = new PathsD(subjectList.SelectMany(Paths));
			var holePaths = new PathsD(holes.SelectMany(Paths));
			var clipper = new ClipperD(Decimals);
			clipper.AddSubject(subjectPaths);
			clipper.AddClip(holePaths);
			var tree = new PolyTreeD();
			if (!clipper.Execute(ClipType.Difference, FillRule.NonZero, tree))
				return null;
			var result = new List<(Polygon3D, List<Polygon3D>)>();
			AddOutlines(tree, z, result);
			return result;
		}

		/// <summary>
		/// Adds each outline below the node with its holes; islands inside holes come as outlines
		/// of their own.
		/// </summary>
		static void AddOutlines(PolyPathD node, double z, List<(Polygon3D, List<Polygon3D>)> result)
		{
			for (int i = 0; i < node.Count; i++)
			{
				var outline = (PolyPathD)node[i];
				var holes = new List<Polygon3D>();
				for (int j = 0; j < outline.Count; j++)
				{
					var hole = (PolyPathD)outline[j];
					holes.Add(ToPolygon(hole.Polygon, z));
					AddOutlines(hole, z, result);
				}
				result.Add((ToPolygon(outline.Polygon, z), holes));
			}
		}

		static PolyTreeD Execute(ClipType type, PathsD subject, PathsD clip)
		{
			var clipper = new ClipperD(Decimals);
			clipper.AddSubject(subject);
			clipper.AddClip(clip);
			var tree = new PolyTreeD();
			clipper.Execute(type, FillRule.NonZero, tree);
			return tree;
		}

		/// <summary>
		/// The polygon as a Clipper path run counter-clockwise, so that overlaps add up under the
		/// non-zero rule whichever way the inputs run.
		/// </summary>
		static PathsD Paths(IPolygon3D polygon)
		{
			var path = new PathD(polygon.CornerPoints.Select(c => new PointD(c.X, c.Y)));
			if (Clipper.Area(path) < 0)
				path.Reverse();
			return new PathsD { path };
		}

		static Polygon3D ToPolygon(PathD path, double z)
		{
			return new Polygon3D(path.Select(p => new Point3D(p.x, p.y, z)));
		}

		static double ZOf(IPolygon3D polygon)
		{
			return polygon.CornerCount > 0 ? polygon.Corner(0).Z : 0.0;
		}

		static bool Negligible(double area, IPolygon3D reference)
		{
			return area <= AreaPerLength * Math.Max(1.0, reference.Perimeter);
		}
	}
}
