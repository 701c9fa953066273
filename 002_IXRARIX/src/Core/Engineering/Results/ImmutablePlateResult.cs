/*
 * Stores a plate's results at each corner and derives other points by weighting the corner values.
 * The centroid is the plain average, computed once in the constructor, and ResultAtPoint blends
 * the corners with plan-view weights. A three-corner plate uses barycentric weights. A four-corner
 * plate is first checked against the triangles 0-1-2 and 0-2-3, then gets bilinear shape-function
 * weights found by Newton iteration.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// The results of one plate in one load case at its corners; the centroid holds their average.
	/// </summary>
	public class ImmutablePlateResult : IPlateResult
	{
		/// <summary>
		/// A result point whose arrays are indexed by the integer value of PlateDisplacement and
		/// PlateGlobalForce.
		/// </summary>
		private class Location : IPlateResultLocation
		{
			private readonly double[] mDisplacements;
			private readonly double[] mForces;
			private readonly double mBearing;

			public Location(double[] displacements, double[] forces, double bearing)
			{
				mDisplacements = displacements;
				mForces = forces;
				mBearing = bearing;
			}

			public double this[PlateDisplacement type] => mDisplacements[(int)type];

			public double this[PlateGlobalForce type] => mForces[(int)type];

			public double BearingPressure => mBearing;

			/// <summary>
			/// Builds a weighted sum over every corner, with fixed sizes of four displacements and
			/// five forces, so each corner array needs at least that many entries. Weights summing
			/// to 1 give an interpolation; four weights of 0.25 give the average.
			/// </summary>
			public static Location Blend(IReadOnlyList<Location> corners, IReadOnlyList<double> weights)
			{
				var displacements = new double[4];
				var forces = new double[5];
				double bearing = 0.0;
				for (int i = 0; i < corners.Count; i++)
				{
					for (int k = 0; k < displacements.Length; k++)
					{
						displacements[k] += weights[i] * corners[i].mDisplacements[k];
					}
					for (int k = 0; k < forces.Length; k++)
					{
						forces[k] += weights[i] * corners[i].mForces[k];
					}
					bearing += weights[i] * corners[i].mBearing;
				}
				return new Location(displacements, forces, bearing);
			}
		}

		private readonly IPlate mPlate;
		private readonly ImmutableArray<IPoint3D> mCorners;
		private readonly ImmutableArray<Location> mLocations;
		private readonly Location mCentroid;

		/// <summary>
		/// Per corner, in node order: displacements in PlateDisplacement order, forces in
		/// PlateGlobalForce order, and the bearing pressure.
		/// </summary>
		public ImmutablePlateResult(IPlate plate, IEnumerable<IPoint3D> corners, IReadOnlyList<double[]> displacements, IReadOnlyList<double[]> forces, IReadOnlyList<double> bearing)
		{
			mPlate = plate;
			mCorners = corners.ToImmutableArray();
			// The corner arrays are cloned, and only the first mCorners.Length entries of each
			// list are read.
			mLocations = Enumerable.Range(0, mCorners.Length)
				.Select(i => new Location((double[])displacements[i].Clone(), (double[])forces[i].Clone(), bearing[i]))
				.ToImmutableArray();
			// Equal weights of 1/n, such as 1/3 each for a triangle, make the centroid the plain
			// average of the corner values.
			mCentroid = Location.Blend(mLocations, Enumerable.Repeat(1.0 / mLocations.Length, mLocations.Length).ToList());
		}

		public IPlate Plate => mPlate;

		/// <summary>
		/// NodeIndex maps Node1 to Node4 to indices 0 to 3.
		/// </summary>
		public IPlateResultLocation this[PlanarLocation location] =>
			location == PlanarLocation.Centroid ? mCentroid : mLocations[location.NodeIndex()];

		/// <summary>
		/// The results at corner i.
		/// </summary>
		public IPlateResultLocation Result(int corner) => mLocations[corner];

		/// <summary>
		/// The results interpolated at a point inside the plate seen in plan, or null when the point
		/// is outside it.
		/// </summary>
		public IPlateResultLocation ResultAtPoint(double x, double y)
		{
			// Any corner count other than 3 is handled as a quadrilateral.
			var weights = mCorners.Length == 3 ? TriangleWeights(0, 1, 2, x, y) : QuadWeights(x, y);
			return weights == null ? null : Location.Blend(mLocations, weights);
		}

		private double[] TriangleWeights(int a, int b, int c, double x, double y)
		{
			var pa = mCorners[a];
			var pb = mCorners[b];
			var pc = mCorners[c];
			// This is twice the signed plan area; a degenerate triangle gives no weights, so every
			// point counts as outside.
			double area = (pb.X - pa.X) * (pc.Y - pa.Y) - (pc.X - pa.X) * (pb.Y - pa.Y);
			if (area == 0.0)
			{
				return null;
			}
			// Each weight is the signed area of the sub-triangle opposite its corner divided by
			// the whole, which works for either winding. At corner a, wa = 1 and the other two are
			// 0.
			double wa = ((pb.X - x) * (pc.Y - y) - (pc.X - x) * (pb.Y - y)) / area;
			double wb = ((pc.X - x) * (pa.Y - y) - (pa.X - x) * (pc.Y - y)) / area;
			double wc = 1.0 - wa - wb;
			// The slight negative slack keeps points on an edge inside when rounding pushes a
			// weight just below zero.
			const double tolerance = -1e-9;
			if (wa < tolerance || wb < tolerance || wc < tolerance)
			{
				return null;
			}
			var weights = new double[mCorners.Length];
			weights[a] = wa;
			weights[b] = wb;
			weights[c] = wc;
			return weights;
		}

		/// <summary>
		/// Bilinear weights: the natural coordinates of the point are found by Newton steps from
		/// the centre of the quadrilateral.
		/// </summary>
		private double[] QuadWeights(double x, double y)
		{
			// Splitting along the diagonal 0-2 covers a convex quadrilateral exactly; here the
			// triangle weights serve only as an inside test.
			if (TriangleWeights(0, 1, 2, x, y) == null && TriangleWeights(0, 2, 3, x, y) == null)
			{
				return null;
			}

			double xi = 0.0;
			double eta = 0.0;
			// The corners map to natural coordinates (-1,-1), (1,-1), (1,1) and (-1,1) in turn, so
			// corners are expected in order around the plate.
			double[] sx = { -1, 1, 1, -1 };
			double[] sy = { -1, -1, 1, 1 };
			var n = new double[4];
			for (int iteration = 0; iteration < 20; iteration++)
			{
				// f is the mapped point minus the target, and a, b, c and d form the Jacobian
				// [dx/dxi dx/deta; dy/dxi dy/deta].
				double fx = -x, fy = -y, a = 0, b = 0, c = 0, d = 0;
				for (int i = 0; i < 4; i++)
				{
					n[i] = 0.25 * (1 + sx[i] * xi) * (1 + sy[i] * eta);
					fx += n[i] * mCorners[i].X;
					fy += n[i] * mCorners[i].Y;
					double dxi = 0.25 * sx[i] * (1 + sy[i] * eta);
					double deta = 0.25 * sy[i] * (1 + sx[i] * xi);
					a += dxi * mCorners[i].X;
					b += deta * mCorners[i].X;
					c += dxi * mCorners[i].Y;
					d += deta * mCorners[i].Y;
				}
				// Each Newton step solves J·Δ = f by Cramer's rule.
				double det = a * d - b * c;
				double dx = (d * fx - b * fy) / det;
				double dy = (a * fy - c * fx) / det;
				xi -= dx;
				eta -= dy;
				// A parallelogram maps affinely, so the first step lands exactly and the second
				// step is zero.
				if (Math.Abs(dx) + Math.Abs(dy) < 1e-12)
				{
					break;
				}
			}

			// Clamping keeps the weights within [0, 1] when a point on the boundary lands just
			// outside the square.
			xi = Math.Max(-1, Math.Min(1, xi));
			eta = Math.Max(-1, Math.Min(1, eta));
			for (int i = 0; i < 4; i++)
			{
				n[i] = 0.25 * (1 + sx[i] * xi) * (1 + sy[i] * eta);
			}
			return n;
		}
	}
}
