using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data.TwoD;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;

namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// Turns one area load into plate loads: the load's outline is clipped against each plate, the
	/// pressure is integrated over the overlap, and each plate gets the corner forces that match
	/// it statically (the consistent loads of the plate's linear shape functions).
	/// </summary>
	public class AreaLoadGenerator<TLoad, TLine, TPlate>
		where TLoad : IAreaLoad
		where TLine : IDLine
		where TPlate : IDPlate
	{
		private const double MISSING_LOAD_WARNING = 0.01;

		private readonly TLoad mLoad;
		private readonly ILoadCriteria mCriteria;
		private readonly List<PipelineError> mErrors = new List<PipelineError>();
		private readonly List<string> mWarnings = new List<string>();
		private readonly List<GeneratedLoad> mPlateLoads = new List<GeneratedLoad>();

		/// <param name="project">The project the load belongs to; may be null.</param>
		public AreaLoadGenerator(TLoad load, IProject project, ILoadCriteria criteria)
		{
			mLoad = load;
			Project = project;
			mCriteria = criteria;
		}

		public IProject Project { get; }

		public IReadOnlyList<PipelineError> Errors => mErrors;

		public IEnumerable<string> Warnings => mWarnings;

		public IReadOnlyList<GeneratedLoad> PlateLoads => mPlateLoads;

		/// <summary>
		/// Replaces the plate loads with those of the given plates. Lines take nothing: the load
		/// must go onto plates.
		/// </summary>
		/// <returns>False when the load cannot be generated; Errors tells why.</returns>
		public bool GenerateLoads(IEnumerable<TPlate> plates, IEnumerable<TLine> lines, Performance performance, Action checkCancel)
		{
			mErrors.Clear();
			mWarnings.Clear();
			mPlateLoads.Clear();
			var name = $"Area load {mLoad.AreaName} in {mLoad.LoadCaseName}";
			if (!mLoad.LoadPlates)
			{
				mErrors.Add(new PipelineError(name + " does not load plates.", null));
				return false;
			}
			var boundary = mLoad.Boundary?.CornerPoints.ToList();
			if (boundary == null || boundary.Count < 3 || Math.Abs(SignedArea(boundary)) <= 0)
			{
				mErrors.Add(new PipelineError(name + " has no valid outline.", null));
				return false;
			}
			// The pressure acts along the outline's normal: +Z for counter-clockwise corners.
			var normal = SignedArea(boundary) > 0 ? 1.0 : -1.0;
			var loadPath = new PathsD { new PathD(boundary.Select(p => new PointD(p.X, p.Y))) };
			var bounds = Clipper.GetBounds(loadPath);
			var depth = Depth(performance);

			foreach (var plate in plates)
			{
				checkCancel?.Invoke();
				var corners = plate.Corners;
				if (corners.Max(p => p.X) < bounds.left || corners.Min(p => p.X) > bounds.right ||
					corners.Max(p => p.Y) < bounds.top || corners.Min(p => p.Y) > bounds.bottom)
					continue;
				var forces = new double[corners.Count];
				for (var k = 1; k + 1 < corners.Count; k++)
					AddForces(corners, new[] { 0, k, k + 1 }, loadPath, normal, depth, forces);
				if (forces.Any(f => f != 0))
					mPlateLoads.Add(new GeneratedLoad(plate.ID, corners, forces, (mLoad as IID)?.ID ?? -1));
			}

			var whole = mLoad.CalculateResultant(mCriteria) * normal;
			var generated = mPlateLoads.Sum(l => l.CornerForces.Sum());
			if (Math.Abs(whole) > 0 && Math.Abs(whole - generated) > MISSING_LOAD_WARNING * Math.Abs(whole))
				mWarnings.Add($"{name}: {100 * Math.Abs(whole - generated) / Math.Abs(whole):0.#}% of the load falls on no plate.");
			return true;
		}

		/// <summary>
		/// Adds to the forces on the triangle's corners (indices into the plate corners) the
		/// consistent loads of the pressure over the part of the triangle inside the load outline.
		/// </summary>
		private void AddForces(IReadOnlyList<IPoint3D> corners, int[] triangle, PathsD loadPath, double normal, int depth, double[] forces)
		{
			var t = triangle.Select(i => new PointD(corners[i].X, corners[i].Y)).ToArray();
			var twiceArea = (t[1].x - t[0].x) * (t[2].y - t[0].y) - (t[2].x - t[0].x) * (t[1].y - t[0].y);
			if (twiceArea == 0)
				return;
			var z = triangle.Average(i => corners[i].Z);
			var overlap = Clipper.Intersect(new PathsD { new PathD(t) }, loadPath, FillRule.NonZero, 8);
			var factory = new GeometryFactory();
			foreach (var piece in overlap.Where(p => p.Count >= 3 && Math.Abs(Clipper.Area(p)) > 0))
			{
				var ring = piece.Select(p => new Coordinate(p.x, p.y)).Concat(new[] { new Coordinate(piece[0].x, piece[0].y) }).ToArray();
				var pieces = PolygonTriangulator.Triangulate(factory.CreatePolygon(ring));
				for (var g = 0; g < pieces.NumGeometries; g++)
				{
					var c = pieces.GetGeometryN(g).Coordinates;
					Integrate(new PointD(c[0].X, c[0].Y), new PointD(c[1].X, c[1].Y), new PointD(c[2].X, c[2].Y), depth);
				}
			}

			// Shape function i of the plate triangle at p: the barycentric coordinate.
			double Shape(int i, PointD p)
			{
				var a = t[(i + 1) % 3];
				var b = t[(i + 2) % 3];
				return ((a.x - p.x) * (b.y - p.y) - (b.x - p.x) * (a.y - p.y)) / twiceArea;
			}

			// Three points inside the piece (barycentric 2/3, 1/6, 1/6) integrate the pressure
			// (linear) times a shape function (linear) exactly, and none lies on the load's outline,
			// where a hit test may go either way; a piece whose corners, centre and points do not
			// all fall alike on the load (it reaches over a hole's edge) is quartered.
			void Integrate(PointD a, PointD b, PointD c, int level)
			{
				var area = Math.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;
				if (area == 0)
					return;
				var samples = new[] { Inside(a, b, c), Inside(b, c, a), Inside(c, a, b) };
				var hits = samples.Select(p => mLoad.HitTest(new Point3D(p.x, p.y, z), null)).ToArray();
				if (level > 0 && new[] { a, b, c, new PointD((a.x + b.x + c.x) / 3, (a.y + b.y + c.y) / 3) }.Select(p => mLoad.HitTest(new Point3D(p.x, p.y, z), null)).Concat(hits).Distinct().Count() > 1)
				{
					var ab = Mid(a, b);
					var bc = Mid(b, c);
					var ca = Mid(c, a);
					Integrate(a, ab, ca, level - 1);
					Integrate(ab, b, bc, level - 1);
					Integrate(ca, bc, c, level - 1);
					Integrate(ab, bc, ca, level - 1);
					return;
				}
				for (var s = 0; s < 3; s++)
				{
					if (hits[s] != ETAreaHit.AREA_HIT)
						continue;
					var pressure = mLoad.MagnitudeAtPoint(new Point3D(samples[s].x, samples[s].y, z), hits[s], mCriteria) * normal;
					for (var i = 0; i < 3; i++)
						forces[triangle[i]] += pressure * Shape(i, samples[s]) * area / 3;
				}
			}
		}

		private static int Depth(Performance performance)
		{
			switch (performance)
			{
				case Performance.Normal:
					return 4;
				default:
					throw new ArgumentOutOfRangeException(nameof(performance));
			}
		}

		private static PointD Mid(PointD a, PointD b) => new PointD((a.x + b.x) / 2, (a.y + b.y) / 2);

		private static PointD Inside(PointD a, PointD b, PointD c) => new PointD((4 * a.x + b.x + c.x) / 6, (4 * a.y + b.y + c.y) / 6);

		private static double SignedArea(IReadOnlyList<IPoint3D> points)
		{
			var area = 0.0;
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
				area += points[j].X * points[i].Y - points[i].X * points[j].Y;
			return area / 2;
		}
	}
}
