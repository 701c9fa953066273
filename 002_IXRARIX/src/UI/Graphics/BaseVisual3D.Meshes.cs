using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;
using Point = System.Windows.Point;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Mesh builders the visuals share. Sizes given in pixels are local units that a pixel
	/// transform later scales to the screen.
	/// </summary>
	public abstract partial class BaseVisual3D
	{
		private static readonly GeometryFactory sFactory = new GeometryFactory();

		/// <summary>
		/// A prism of the given width (a cylinder when segments is large) from p1 to p2, with an
		/// end face at p1 (front) and at p2 (back) when asked. The p1 ring comes first in the
		/// positions and the p2 ring second.
		/// </summary>
		public static MeshGeometry3D Line(Point3D p1, Point3D p2, double size, int segments = 4, bool front = false, bool back = false)
		{
			Vector3D dir = p2 - p1;
			if (dir.Length < 1e-12)
				dir = new Vector3D(0, 0, 1);
			dir.Normalize();
			Perpendiculars(dir, out Vector3D u, out Vector3D v);

			int n = Math.Max(3, segments);
			double r = size / 2.0;
			var positions = new Point3DCollection(2 * n);
			var normals = new Vector3DCollection(2 * n);
			for (int end = 0; end < 2; end++)
			{
				Point3D c = end == 0 ? p1 : p2;
				for (int i = 0; i < n; i++)
				{
					double a = 2.0 * Math.PI * i / n + Math.PI / n;
					Vector3D radial = u * Math.Cos(a) + v * Math.Sin(a);
					positions.Add(c + radial * r);
					normals.Add(radial);
				}
			}

			var indices = new Int32Collection();
			for (int i = 0; i < n; i++)
			{
				int j = (i + 1) % n;
				AddTriangle(indices, i, j, n + j);
				AddTriangle(indices, i, n + j, n + i);
			}
			for (int i = 1; i + 1 < n; i++)
			{
				if (front)
					AddTriangle(indices, 0, i + 1, i);
				if (back)
					AddTriangle(indices, n, n + i, n + i + 1);
			}
			return new MeshGeometry3D { Positions = positions, Normals = normals, TriangleIndices = indices };
		}

		/// <summary>
		/// An arrow of pixelLength along dir from the origin, its shaft thickness pixels in radius
		/// and its head headRatio times as wide. Flipped, the arrow lies on the same side but
		/// points back at the origin.
		/// </summary>
		public static MeshGeometry3D Arrow(Vector3D dir, int pixelLength, int thickness, bool flip, int headRatio)
		{
			dir.Normalize();
			double length = Math.Max(1, pixelLength);
			double shaft = Math.Max(1, thickness);
			double headLength = length * 0.3;
			double headRadius = Math.Max(2.0, shaft * Math.Max(1, headRatio));
			var origin = new Point3D(0, 0, 0);

			var mesh = new MeshGeometry3D();
			if (!flip)
			{
				MergeMeshGeometries(Line(origin, origin + dir * (length - headLength), 2.0 * shaft, 8, true, false), ref mesh);
				MergeMeshGeometries(Cone(origin + dir * (length - headLength), origin + dir * length, headRadius), ref mesh);
			}
			else
			{
				MergeMeshGeometries(Line(origin + dir * headLength, origin + dir * length, 2.0 * shaft, 8, false, true), ref mesh);
				MergeMeshGeometries(Cone(origin + dir * headLength, origin, headRadius), ref mesh);
			}
			return mesh;
		}

		/// <summary>
		/// A support arrow that comes up from the far side of dir and points at the origin.
		/// </summary>
		public static MeshGeometry3D BottomArrow(Vector3D dir, int size, int thickness)
		{
			return Arrow(-dir, size, thickness, true, 3);
		}

		/// <summary>
		/// A three-quarter circle about axis, pixelLength across, with a head at its end; flip
		/// turns it the other way. startAngle (radians) sets where the arc begins.
		/// </summary>
		public static MeshGeometry3D ArcArrow(Vector3D axis, int pixelLength, int thickness, bool flip, double startAngle)
		{
			axis.Normalize();
			Perpendiculars(axis, out Vector3D u, out Vector3D v);
			double radius = Math.Max(2, pixelLength) / 2.0;
			double shaft = 2.0 * Math.Max(1, thickness);
			const int steps = 18;
			double sweep = 1.5 * Math.PI * (flip ? -1.0 : 1.0);
			double headAngle = 0.35 * Math.Sign(sweep);

			Func<double, Point3D> at = a => new Point3D(0, 0, 0) + (u * Math.Cos(a) + v * Math.Sin(a)) * radius;
			var mesh = new MeshGeometry3D();
			double end = startAngle + sweep - headAngle;
			for (int i = 0; i < steps; i++)
			{
				double a0 = startAngle + (end - startAngle) * i / steps;
				double a1 = startAngle + (end - startAngle) * (i + 1) / steps;
				MergeMeshGeometries(Line(at(a0), at(a1), shaft, 6, false, false), ref mesh);
			}
			MergeMeshGeometries(Cone(at(end), at(startAngle + sweep), Math.Max(2.0, shaft * 1.5)), ref mesh);
			return mesh;
		}

		/// <summary>
		/// The edges of a closed outline as lines of the given width.
		/// </summary>
		public static MeshGeometry3D Polygon(List<Point3D> pts, double width)
		{
			var mesh = new MeshGeometry3D();
			for (int i = 0; i < pts.Count; i++)
			{
				Point3D a = pts[i];
				Point3D b = pts[(i + 1) % pts.Count];
				if ((b - a).Length > 0.0)
					MergeMeshGeometries(Line(a, b, width, 4, false, false), ref mesh);
			}
			return mesh;
		}

		/// <summary>
		/// Appends source to target (a new mesh when target is null or frozen).
		/// </summary>
		public static void MergeMeshGeometries(MeshGeometry3D source, ref MeshGeometry3D target)
		{
			if (target == null)
				target = new MeshGeometry3D();
			else if (target.IsFrozen)
				target = target.Clone();
			if (source == null)
				return;

			int offset = target.Positions.Count;
			bool normals = source.Normals != null && source.Normals.Count == source.Positions.Count
				&& (offset == 0 || target.Normals.Count == offset);
			bool textures = source.TextureCoordinates != null && source.TextureCoordinates.Count == source.Positions.Count
				&& (offset == 0 || target.TextureCoordinates.Count == offset);

			var positions = Writable(target.Positions);
			foreach (var p in source.Positions)
				positions.Add(p);
			target.Positions = positions;

			var indices = Writable(target.TriangleIndices);
			foreach (var i in source.TriangleIndices)
				indices.Add(i + offset);
			target.TriangleIndices = indices;

			var n = normals ? Writable(target.Normals) : new Vector3DCollection();
			if (normals)
			{
				foreach (var v in source.Normals)
					n.Add(v);
			}
			target.Normals = n;

			var t = textures ? Writable(target.TextureCoordinates) : new PointCollection();
			if (textures)
			{
				foreach (var p in source.TextureCoordinates)
					t.Add(p);
			}
			target.TextureCoordinates = t;
		}

		private static T Writable<T>(T collection) where T : Freezable
		{
			return collection.IsFrozen ? (T)collection.Clone() : collection;
		}

		/// <summary>
		/// Sweeps the outlines, less the holes, along local Z over length: from offset, or centred
		/// on offset when centered. The ends are closed when withEnds.
		/// </summary>
		public static MeshGeometry3D CreateExtrudedMeshGeometry(List<List<Point>> outlines, List<List<Point>> holes, bool withEnds, double length, bool centered = false, double offset = 0.0)
		{
			double z0 = offset - (centered ? length / 2.0 : 0.0);
			double z1 = z0 + length;
			var positions = new Point3DCollection();
			var indices = new Int32Collection();

			foreach (var loop in outlines.Concat(holes ?? new List<List<Point>>()))
				AddSides(loop, z0, z1, positions, indices);

			if (withEnds)
			{
				foreach (var outline in outlines.Where(o => o.Count > 2))
				{
					var inside = (holes ?? new List<List<Point>>()).Where(h => h.Count > 2 && Contains(outline, h[0])).ToList();
					foreach (var triangle in Triangulate(outline, inside))
					{
						AddFace(triangle, z0, true, positions, indices);
						AddFace(triangle, z1, false, positions, indices);
					}
				}
			}
			return new MeshGeometry3D { Positions = positions, TriangleIndices = indices };
		}

		/// <summary>
		/// Sweeps a flat mesh (nodes and the node indices of its elements) over thickness: both
		/// faces from the elements, sides along the edges only one element uses. counterClockwise
		/// says how the elements run, so the faces point out.
		/// </summary>
		public static MeshGeometry3D CreateExtrudedMeshGeometry(List<Point> nodes, List<int[]> elements, bool counterClockwise, bool withEnds, double thickness, bool centered, double offset)
		{
			double z0 = offset - (centered ? thickness / 2.0 : 0.0);
			double z1 = z0 + thickness;
			var positions = new Point3DCollection();
			var indices = new Int32Collection();
			var edgeUse = new Dictionary<(int, int), int>();
			var directed = new List<(int, int)>();

			foreach (var element in elements)
			{
				for (int k = 0; k < element.Length; k++)
				{
					int a = element[k], b = element[(k + 1) % element.Length];
					var key = a < b ? (a, b) : (b, a);
					edgeUse.TryGetValue(key, out int used);
					edgeUse[key] = used + 1;
					directed.Add(counterClockwise ? (a, b) : (b, a));
				}

				if (withEnds)
				{
					for (int k = 1; k + 1 < element.Length; k++)
					{
						var tri = new[] { nodes[element[0]], nodes[element[k]], nodes[element[k + 1]] };
						if (!counterClockwise)
							Array.Reverse(tri);
						AddFace(tri, z0, true, positions, indices);
						AddFace(tri, z1, false, positions, indices);
					}
				}
			}

			foreach (var (a, b) in directed)
			{
				if (edgeUse[a < b ? (a, b) : (b, a)] == 1)
					AddSide(nodes[a], nodes[b], z0, z1, positions, indices);
			}
			return new MeshGeometry3D { Positions = positions, TriangleIndices = indices };
		}

		#region Helpers

		private static void AddTriangle(Int32Collection indices, int a, int b, int c)
		{
			indices.Add(a);
			indices.Add(b);
			indices.Add(c);
		}

		private static void Perpendiculars(Vector3D dir, out Vector3D u, out Vector3D v)
		{
			Vector3D helper = Math.Abs(dir.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0);
			if (Math.Abs(dir.Z) >= 0.9)
				helper = new Vector3D(0, 1, 0);
			u = Vector3D.CrossProduct(helper, dir);
			u.Normalize();
			v = Vector3D.CrossProduct(dir, u);
		}

		/// <summary>
		/// A closed cone from a base circle at baseCenter to the tip.
		/// </summary>
		private static MeshGeometry3D Cone(Point3D baseCenter, Point3D tip, double radius)
		{
			Vector3D dir = tip - baseCenter;
			if (dir.Length < 1e-12)
				dir = new Vector3D(0, 0, 1);
			dir.Normalize();
			Perpendiculars(dir, out Vector3D u, out Vector3D v);
			const int n = 12;
			var positions = new Point3DCollection();
			var indices = new Int32Collection();
			for (int i = 0; i < n; i++)
			{
				double a = 2.0 * Math.PI * i / n;
				positions.Add(baseCenter + (u * Math.Cos(a) + v * Math.Sin(a)) * radius);
			}
			positions.Add(tip);
			positions.Add(baseCenter);
			for (int i = 0; i < n; i++)
			{
				int j = (i + 1) % n;
				AddTriangle(indices, i, j, n);
				AddTriangle(indices, j, i, n + 1);
			}
			return new MeshGeometry3D { Positions = positions, TriangleIndices = indices };
		}

		private static void AddSides(List<Point> loop, double z0, double z1, Point3DCollection positions, Int32Collection indices)
		{
			for (int i = 0; i < loop.Count; i++)
				AddSide(loop[i], loop[(i + 1) % loop.Count], z0, z1, positions, indices);
		}

		private static void AddSide(Point a, Point b, double z0, double z1, Point3DCollection positions, Int32Collection indices)
		{
			if (a == b)
				return;
			int s = positions.Count;
			positions.Add(new Point3D(a.X, a.Y, z0));
			positions.Add(new Point3D(b.X, b.Y, z0));
			positions.Add(new Point3D(b.X, b.Y, z1));
			positions.Add(new Point3D(a.X, a.Y, z1));
			AddTriangle(indices, s, s + 1, s + 2);
			AddTriangle(indices, s, s + 2, s + 3);
		}

		/// <summary>
		/// One triangle at height z, facing down (bottom) or up.
		/// </summary>
		private static void AddFace(IList<Point> triangle, double z, bool bottom, Point3DCollection positions, Int32Collection indices)
		{
			int s = positions.Count;
			foreach (var p in triangle)
				positions.Add(new Point3D(p.X, p.Y, z));
			double cross = (triangle[1].X - triangle[0].X) * (triangle[2].Y - triangle[0].Y) - (triangle[1].Y - triangle[0].Y) * (triangle[2].X - triangle[0].X);
			bool up = cross > 0.0;
			if (up != bottom)
				AddTriangle(indices, s, s + 1, s + 2);
			else
				AddTriangle(indices, s, s + 2, s + 1);
		}

		private static bool Contains(List<Point> outline, Point p)
		{
			bool inside = false;
			for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
			{
				if ((outline[i].Y > p.Y) != (outline[j].Y > p.Y)
					&& p.X < (outline[j].X - outline[i].X) * (p.Y - outline[i].Y) / (outline[j].Y - outline[i].Y) + outline[i].X)
					inside = !inside;
			}
			return inside;
		}

		private static LinearRing Ring(List<Point> loop)
		{
			var coords = loop.Select(p => new Coordinate(p.X, p.Y)).ToList();
			coords.Add(coords[0]);
			return sFactory.CreateLinearRing(coords.ToArray());
		}

		/// <summary>
		/// Triangles covering the outline less its holes.
		/// </summary>
		private static IEnumerable<Point[]> Triangulate(List<Point> outline, List<List<Point>> holes)
		{
			NetTopologySuite.Geometries.Geometry result;
			try
			{
				var polygon = sFactory.CreatePolygon(Ring(outline), holes.Select(Ring).ToArray());
				result = PolygonTriangulator.Triangulate(polygon.IsValid ? polygon : polygon.Buffer(0));
			}
			catch (Exception)
			{
				yield break;
			}

			for (int i = 0; i < result.NumGeometries; i++)
			{
				var coords = result.GetGeometryN(i).Coordinates;
				if (coords.Length >= 3)
					yield return new[] { new Point(coords[0].X, coords[0].Y), new Point(coords[1].X, coords[1].Y), new Point(coords[2].X, coords[2].Y) };
			}
		}

		#endregion
	}
}
