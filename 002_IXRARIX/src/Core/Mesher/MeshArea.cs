using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// A region to mesh: an outline less its holes, with the ID, name, material and thickness of
	/// the slab it stands for, the mesher options and the largest element area allowed in it.
	/// </summary>
	public class MeshArea : IMeshArea
	{
		private readonly List<IPolygon3D> mHoles = new List<IPolygon3D>();

		public MeshArea(IPolygon3D boundary) : this(-1, string.Empty, boundary, null, 0.0)
		{
		}

		public MeshArea(int id, string name, IPolygon3D boundary, IMeshMaterial material, double thickness)
		{
			Debugging.AssertObject(boundary, "boundary sent to MeshArea");
			ID = id;
			Name = name;
			Boundary = boundary;
			Material = material;
			Thickness = thickness;
			Options = MesherOptions.Default;
		}

		/// <summary>
		/// Shares the outline and hole polygons; the hole list itself is copied.
		/// </summary>
		public MeshArea(MeshArea other)
			: this(other.ID, other.Name, other.Boundary, other.Material, other.Thickness)
		{
			mHoles.AddRange(other.mHoles);
			Options = other.Options;
			MeshElementMaximumArea = other.MeshElementMaximumArea;
		}

		public int ID { get; }

		public string Name { get; }

		public IPolygon3D Boundary { get; }

		public IReadOnlyList<IPolygon3D> Holes => mHoles;

		public IEnumerable<IPoint3D> AllPoints => Boundary.CornerPoints.Concat(mHoles.SelectMany(h => h.CornerPoints));

		public IMeshMaterial Material { get; }

		public double Thickness { get; }

		public MesherOptions Options { get; private set; }

		/// <summary>
		/// The largest area of one element; zero or less for no limit.
		/// </summary>
		public double MeshElementMaximumArea { get; set; }

		public double NetArea => Math.Abs(PolygonMath.SignedArea(Boundary.CornerPoints)) - mHoles.Sum(h => Math.Abs(PolygonMath.SignedArea(h.CornerPoints)));

		public void SetOptions(MesherOptions options)
		{
			Debugging.AssertObject(options, "options sent to MeshArea.SetOptions");
			Options = options;
		}

		/// <summary>
		/// Cuts a hole: only its part inside the outline counts, and holes that overlap it are
		/// merged with it into one.
		/// </summary>
		public void AddHole(IPolygon3D hole)
		{
			var z = Boundary.CornerPoints.First().Z;
			var inside = PolygonMath.Intersect(PolygonMath.ToPaths(new[] { hole }), PolygonMath.ToPaths(new[] { Boundary }));
			if (PolygonMath.Area(inside) <= 0)
				return;
			var overlapping = mHoles.Where(h => PolygonMath.Area(PolygonMath.Intersect(PolygonMath.ToPaths(new[] { h }), inside)) > 0).ToList();
			inside.AddRange(PolygonMath.ToPaths(overlapping));
			foreach (var h in overlapping)
				mHoles.Remove(h);
			foreach (var (outer, _) in PolygonMath.Regions(inside))
				mHoles.Add(PolygonMath.ToPolygon(outer, z));
		}

		/// <summary>
		/// Adds a hole known to lie inside the outline and clear of the other holes.
		/// </summary>
		public void AddTrustWorthyHole(IPolygon3D hole)
		{
			Debugging.AssertObject(hole, "hole sent to MeshArea.AddTrustWorthyHole");
			mHoles.Add(hole);
		}

		/// <summary>
		/// Whether the polygon lies within the outline (holes aside).
		/// </summary>
		public bool BoundaryContains(IPolygon3D polygon)
		{
			var outside = PolygonMath.Difference(PolygonMath.ToPaths(new[] { polygon }), PolygonMath.ToPaths(new[] { Boundary }));
			return PolygonMath.Area(outside) <= DoubleUtility.Tolerance * Math.Max(1.0, Math.Abs(PolygonMath.SignedArea(polygon.CornerPoints)));
		}

		/// <summary>
		/// Tests the point against the outline only; hit tells whether it is inside or on it.
		/// </summary>
		public bool IsPointInArea(IPoint3D pt, bool includeOnBoundary, double tolerance, out HitDetails hit)
		{
			hit = PolygonMath.Locate(Boundary.CornerPoints.ToList(), pt.X, pt.Y, tolerance);
			return hit == HitDetails.Inside || (includeOnBoundary && hit == HitDetails.OnBoundary);
		}

		/// <summary>
		/// Whether the point is strictly inside a hole; a point on a hole's edge is on the area.
		/// </summary>
		public bool IsPointInHole(IPoint3D pt) => IsPointInHole(pt, DoubleUtility.Tolerance);

		private bool IsPointInHole(IPoint3D pt, double tolerance) =>
			mHoles.Any(h => PolygonMath.Locate(h.CornerPoints.ToList(), pt.X, pt.Y, tolerance) == HitDetails.Inside);

		public ETAreaHit HitTest(IPoint3D pt) => HitTest(pt, null);

		public ETAreaHit HitTest(IPoint3D pt, double? tolerance)
		{
			var tol = tolerance ?? DoubleUtility.Tolerance;
			if (IsPointInHole(pt, tol))
				return ETAreaHit.HOLE_HIT;
			return IsPointInArea(pt, true, tol, out _) ? ETAreaHit.AREA_HIT : ETAreaHit.NO_HIT;
		}
	}
}
