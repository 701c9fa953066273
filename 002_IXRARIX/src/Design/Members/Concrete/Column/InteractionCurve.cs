using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// The design axial force and moment strengths of a column section bent about one axis, by
	/// strain compatibility with the equivalent stress block: one point per neutral axis depth,
	/// from pure tension to the largest design axial strength. Points are (M, P) with M at least 0
	/// and compression positive.
	/// </summary>
	public sealed class InteractionCurve
	{
		private readonly ImmutableArray<(double M, double P)> mPoints;

		/// <param name="aboutZ">Bending about z (strains vary along y over the Depth), or about y
		/// (along z over the Width).</param>
		public InteractionCurve(ConcreteSpec spec, double fc, ConcreteColumnShape shape, bool aboutZ)
		{
			var reinforcement = shape.Reinforcement;
			bool spiral = (reinforcement as RoundPattern)?.IsConfinementSpiral ?? false;
			double fy = reinforcement.MainFy;
			double h = aboutZ ? shape.Depth : shape.Width;
			double b = aboutZ ? shape.Width : shape.Depth;
			double eps = spec.UltimateStrain;
			var (stress, beta1) = spec.StressBlock(fc);
			double barArea = reinforcement.BarSize.RebarArea();
			var bars = shape.BarLocations(null).Select(bar => aboutZ ? bar.Y : bar.Z).ToList();
			double ast = bars.Count * barArea;
			double fySteel = spec.SteelFactor * fy;

			double po = stress * (shape.Area - ast) + fySteel * ast;
			double phiCompression = spec.AxialFlexurePhi(-1.0, fy, spiral);
			PhiPnMax = spec.MaxAxialFactor(spiral) * phiCompression * po;
			PhiPnt = spec.AxialFlexurePhi(1.0, fy, spiral) * fySteel * ast;
			Reference = spec.InteractionReference;

			var points = new List<(double M, double P)> { (0.0, -PhiPnt) };
			double dt = bars.Select(u => h / 2 - u).DefaultIfEmpty(h / 2).Max();
			for (int i = 1; i <= 80; i++)
			{
				double c = dt * Math.Pow(10, -2 + 3.0 * i / 80);
				double a = Math.Min(beta1 * c, h);
				var (concrete, arm) = shape.IsRectangleShape ? (stress * a * b, h / 2 - a / 2) : Segment(h / 2, a, stress);
				double p = concrete, m = concrete * arm;
				foreach (double u in bars)
				{
					double depth = h / 2 - u;
					double fs = Math.Max(-fySteel, Math.Min(fySteel, spec.SteelFactor * ConcreteSpec.Es * eps * (c - depth) / c));
					if (depth < a)
					{
						fs -= stress;
					}
					p += fs * barArea;
					m += fs * barArea * u;
				}
				double phi = spec.AxialFlexurePhi(eps * (dt - c) / c, fy, spiral);
				points.Add((Math.Max(0.0, phi * m), Math.Min(phi * p, PhiPnMax)));
			}
			points.Add((0.0, PhiPnMax));
			mPoints = points.ToImmutableArray();
		}

		/// <summary>
		/// The compression force of a circular segment of depth a, and its distance from the center.
		/// </summary>
		private static (double Force, double Arm) Segment(double r, double a, double stress)
		{
			if (a <= 0)
			{
				return (0.0, r);
			}
			double theta = Math.Acos(Math.Max(-1.0, Math.Min(1.0, (r - a) / r)));
			double area = r * r * (theta - Math.Sin(theta) * Math.Cos(theta));
			double arm = area > 0 ? 2 * r * Math.Pow(Math.Sin(theta), 3) / (3 * (theta - Math.Sin(theta) * Math.Cos(theta))) : r;
			return (stress * area, arm);
		}

		public IReadOnlyList<(double M, double P)> Points => mPoints;

		/// <summary>
		/// The largest design axial compression strength.
		/// </summary>
		public double PhiPnMax { get; }

		/// <summary>
		/// The design axial tension strength.
		/// </summary>
		public double PhiPnt { get; }

		public string Reference { get; }

		/// <summary>
		/// Demand over strength along the line from the origin through (m, p): 1 on the curve.
		/// </summary>
		public double RadialRatio(double m, double p)
		{
			m = Math.Abs(m);
			if (m <= 0 && p == 0)
			{
				return 0.0;
			}
			double best = double.MaxValue;
			for (int i = 1; i < mPoints.Length; i++)
			{
				var (m1, p1) = mPoints[i - 1];
				var (m2, p2) = mPoints[i];
				double ex = m2 - m1, ey = p2 - p1;
				double det = m * (-ey) - p * (-ex);
				if (Math.Abs(det) < 1e-12)
				{
					continue;
				}
				double t = (m1 * (-ey) - p1 * (-ex)) / det;
				double s = (m * p1 - p * m1) / det;
				if (t > 0 && s >= -1e-9 && s <= 1 + 1e-9)
				{
					best = Math.Min(best, t);
				}
			}
			return best == double.MaxValue ? 10.0 : 1.0 / best;
		}

		/// <summary>
		/// The design moment strength at the axial force p; 0 beyond the axial strengths.
		/// </summary>
		public double MomentAt(double p)
		{
			double best = 0.0;
			for (int i = 1; i < mPoints.Length; i++)
			{
				var (m1, p1) = mPoints[i - 1];
				var (m2, p2) = mPoints[i];
				if ((p - p1) * (p - p2) <= 0 && p1 != p2)
				{
					best = Math.Max(best, m1 + (m2 - m1) * (p - p1) / (p2 - p1));
				}
			}
			return best;
		}
	}
}
