using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// The local axes of a flat plate: z along its normal, turned to point up (or, for an upright
	/// plate, toward positive global axes); x along global X laid onto the plate (global Y if X
	/// is nearly square to it); origin at the centroid of the corners.
	/// </summary>
	internal class PlaneFrame
	{
		private readonly double[] mOrigin;

		private PlaneFrame(double[] origin, double[,] axes)
		{
			mOrigin = origin;
			Axes = axes;
		}

		/// <summary>
		/// Rows are the local x, y and z axes in global components.
		/// </summary>
		public double[,] Axes { get; }

		public static PlaneFrame Of(IReadOnlyList<IPoint3D> points)
		{
			return Of(points, new[] { 0.0, 0.0, 1.0 });
		}

		public static PlaneFrame Of(IReadOnlyList<IPoint3D> points, double[] up)
		{
			var origin = new[] { points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z) };
			var a = Minus(points[2], points[0]);
			var b = points.Count == 4 ? Minus(points[3], points[1]) : Minus(points[1], points[0]);
			var n = points.Count == 4 ? Cross(a, b) : Cross(b, a);
			n = Unit(n);
			double nu = Dot(n, up);
			if (nu < -1e-9 || (Math.Abs(nu) <= 1e-9 && n[0] + n[1] + n[2] < 0.0))
			{
				n = new[] { -n[0], -n[1], -n[2] };
			}

			var x = new[] { 1.0, 0.0, 0.0 };
			if (Math.Abs(Dot(x, n)) > 0.99)
			{
				x = new[] { 0.0, 1.0, 0.0 };
			}
			double xn = Dot(x, n);
			x = Unit(new[] { x[0] - xn * n[0], x[1] - xn * n[1], x[2] - xn * n[2] });
			var y = Cross(n, x);
			var axes = new double[3, 3];
			for (int i = 0; i < 3; i++)
			{
				axes[0, i] = x[i];
				axes[1, i] = y[i];
				axes[2, i] = n[i];
			}
			return new PlaneFrame(origin, axes);
		}

		public double LocalX(IPoint3D p) => Along(p, 0);

		public double LocalY(IPoint3D p) => Along(p, 1);

		public double LocalZ(IPoint3D p) => Along(p, 2);

		private double Along(IPoint3D p, int axis)
		{
			return (p.X - mOrigin[0]) * Axes[axis, 0] + (p.Y - mOrigin[1]) * Axes[axis, 1] + (p.Z - mOrigin[2]) * Axes[axis, 2];
		}

		private static double[] Minus(IPoint3D a, IPoint3D b) => new[] { a.X - b.X, a.Y - b.Y, a.Z - b.Z };

		private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

		private static double[] Cross(double[] a, double[] b)
		{
			return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
		}

		private static double[] Unit(double[] a)
		{
			double n = Math.Sqrt(Dot(a, a));
			return n > 0.0 ? new[] { a[0] / n, a[1] / n, a[2] / n } : new[] { 0.0, 0.0, 1.0 };
		}
	}
}
