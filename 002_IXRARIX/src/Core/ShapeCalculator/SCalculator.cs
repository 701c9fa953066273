using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;

namespace IXRARIX.Core.ShapeCalculator
{
	/// <summary>
	/// Integrals over a plane shape (its boundary less its holes) in axes through a chosen origin,
	/// turned by a chosen angle: second moments and the integral of any function of the
	/// coordinates. Coordinates are scaled by the length factor and every integral by the weight.
	/// The integrals are exact for functions up to the second degree.
	/// </summary>
	public class SCalculator
	{
		private readonly List<(IReadOnlyList<IPoint3D> Corners, double Sign)> mLoops;
		private readonly double mLengthFactor;
		private readonly double mWeight;
		private double mAngle;
		private double mOriginX;
		private double mOriginY;

		public SCalculator(IMeshArea shape, double lengthFactor, double weight)
		{
			mLoops = new List<(IReadOnlyList<IPoint3D>, double)> { (shape.Boundary.CornerPoints, 1.0) };
			mLoops.AddRange(shape.Holes.Select(h => (h.CornerPoints, -1.0)));
			mLengthFactor = lengthFactor;
			mWeight = weight;
		}

		/// <summary>
		/// Axes through (x, y), turned by the angle (radians) from the global axes.
		/// </summary>
		public void setNewOrigin(double angle, double x, double y)
		{
			mAngle = angle;
			mOriginX = x;
			mOriginY = y;
		}

		/// <summary>
		/// Second moment about the x axis (integral of y squared).
		/// </summary>
		public double Ix(bool aboutCentroid) => CustomFunction((x, y) => y * y, aboutCentroid);

		public double Iy(bool aboutCentroid) => CustomFunction((x, y) => x * x, aboutCentroid);

		public double Ixy(bool aboutCentroid) => CustomFunction((x, y) => x * y, aboutCentroid);

		/// <summary>
		/// The integral of f over the shape, f taking coordinates in the calculator's axes (or,
		/// when asked, in parallel axes through the shape's centroid).
		/// </summary>
		public double CustomFunction(Func<double, double, double> f, bool aboutCentroid)
		{
			double cx = 0, cy = 0;
			if (aboutCentroid)
			{
				var area = Integrate((x, y) => 1.0);
				cx = Integrate((x, y) => x) / area;
				cy = Integrate((x, y) => y) / area;
			}
			return mWeight * Integrate((x, y) => f(x - cx, y - cy));
		}

		/// <summary>
		/// Sums, for each side, the signed triangle from the origin to the side, each by the rule
		/// of its side midpoints (exact to the second degree).
		/// </summary>
		private double Integrate(Func<double, double, double> f)
		{
			var cos = Math.Cos(mAngle);
			var sin = Math.Sin(mAngle);
			(double, double) Local(IPoint3D p)
			{
				var dx = (p.X - mOriginX) * mLengthFactor;
				var dy = (p.Y - mOriginY) * mLengthFactor;
				return (dx * cos + dy * sin, -dx * sin + dy * cos);
			}
			double sum = 0;
			foreach (var (corners, sign) in mLoops)
			{
				double loop = 0, orientation = 0;
				for (int i = 0; i < corners.Count; i++)
				{
					var (x1, y1) = Local(corners[i]);
					var (x2, y2) = Local(corners[(i + 1) % corners.Count]);
					var area = (x1 * y2 - x2 * y1) / 2;
					orientation += area;
					loop += area / 3 * (f(x1 / 2, y1 / 2) + f(x2 / 2, y2 / 2) + f((x1 + x2) / 2, (y1 + y2) / 2));
				}
				// A clockwise loop gives the integral with its sign turned.
				sum += sign * (orientation < 0 ? -loop : loop);
			}
			return sum;
		}
	}
}
