using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;

namespace IXRARIX.Core.Engineering.MeshResults
{
	/// <summary>
	/// A result given at the corners of each triangle of a mesh (one array per element, in
	/// element order) and varying linearly over each triangle.
	/// </summary>
	public class MeshResult
	{
		private readonly Mesh mMesh;
		private readonly ImmutableArray<double[]> mResults;

		public MeshResult(Mesh mesh, IEnumerable<double[]> results)
		{
			mMesh = mesh;
			mResults = results.Select(r => (double[])r.Clone()).ToImmutableArray();
		}

		public IReadOnlyList<double[]> Results => mResults;

		public IReadOnlyList<IPoint3D> Element(int index) => mMesh.Elements[index].CornerPoints;

		public double Max => Corners().DefaultIfEmpty(0.0).Max();

		public double Min => Corners().DefaultIfEmpty(0.0).Min();

		/// <summary>
		/// The mean over the mesh's area.
		/// </summary>
		public double Average
		{
			get
			{
				double area = 0.0;
				double sum = 0.0;
				for (int i = 0; i < mResults.Length; i++)
				{
					double a = Math.Abs(TriangleArea(Element(i)));
					area += a;
					sum += a * (mResults[i][0] + mResults[i][1] + mResults[i][2]) / 3.0;
				}
				return area > 0.0 ? sum / area : 0.0;
			}
		}

		/// <summary>
		/// The value at a point of an element, interpolated from its corners in plan.
		/// </summary>
		public double ValueAtPoint(int element, IPoint3D point)
		{
			var corners = Element(element);
			var values = mResults[element];
			double area = Cross(corners[0], corners[1], corners[2]);
			if (area == 0.0)
			{
				return values.Take(3).Average();
			}
			double w0 = Cross(corners[1], corners[2], point) / area;
			double w1 = Cross(corners[2], corners[0], point) / area;
			return w0 * values[0] + w1 * values[1] + (1.0 - w0 - w1) * values[2];
		}

		/// <summary>
		/// The integral of the result over the part of the mesh inside the polygon (in plan), e.g.
		/// the force of a pressure.
		/// </summary>
		public double Integrate(IPolygon3D polygon)
		{
			var corners = polygon.CornerPoints;
			double minX = corners.Min(p => p.X), maxX = corners.Max(p => p.X);
			double minY = corners.Min(p => p.Y), maxY = corners.Max(p => p.Y);
			double total = 0.0;
			for (int i = 0; i < mResults.Length; i++)
			{
				var triangle = Element(i);
				if (triangle.Max(p => p.X) < minX || triangle.Min(p => p.X) > maxX || triangle.Max(p => p.Y) < minY || triangle.Min(p => p.Y) > maxY)
				{
					continue;
				}
				if (!Polygon3DClipper.Default.Intersect(new Polygon3D(triangle.Take(3)), polygon, out var pieces))
				{
					continue;
				}
				foreach (var piece in pieces)
				{
					total += piece.Area * ValueAtPoint(i, piece.Centroid);
				}
			}
			return total;
		}

		private IEnumerable<double> Corners() => mResults.SelectMany((r, i) => r.Take(Math.Min(r.Length, Element(i).Count)));

		private static double TriangleArea(IReadOnlyList<IPoint3D> c) => 0.5 * Cross(c[0], c[1], c[2]);

		private static double Cross(IPoint3D a, IPoint3D b, IPoint3D c) => (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
	}
}
