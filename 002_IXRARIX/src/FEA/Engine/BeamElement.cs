using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// The stiffness, loads and results of one member: a 3-D beam (shear deformation where the
	/// shape has shear areas) between rigid end offsets. Local degrees of freedom per end are
	/// u, v, w, θx, θy, θz.
	/// </summary>
	internal class BeamElement
	{
		/// <summary>
		/// A stretch of load from A to B along the member, varying linearly, in local components:
		/// force per length along x, y, z, then moment per length about them.
		/// </summary>
		public class Distributed
		{
			public double A;
			public double B;
			public double[] AtA;
			public double[] AtB;

			public double[] At(double x)
			{
				double t = B > A ? (x - A) / (B - A) : 0.0;
				var q = new double[6];
				for (int i = 0; i < 6; i++)
				{
					q[i] = AtA[i] + t * (AtB[i] - AtA[i]);
				}
				return q;
			}
		}

		private static readonly double[] sGaussPoints = { -Math.Sqrt(0.6), 0.0, Math.Sqrt(0.6) };
		private static readonly double[] sGaussWeights = { 5.0 / 9.0, 8.0 / 9.0, 5.0 / 9.0 };

		private readonly Member mMember;
		private readonly double[,] mR = new double[3, 3];
		private readonly double mL;
		private readonly double mO1;
		private readonly double mO2;
		private readonly double mLf;
		private readonly double mEA;
		private readonly double mEIz;
		private readonly double mEIy;
		private readonly double mGJ;
		private readonly double mGAy;
		private readonly double mGAz;
		private readonly double[,] mLocalK;
		private readonly double[,] mGlobalK;

		public BeamElement(Member member, int[] dofs, bool axialOnly)
		{
			mMember = member;
			Dofs = dofs;
			member.Orient(mR);
			mL = member.Length;
			mO1 = member.StartOffset;
			mO2 = member.EndOffset;
			mLf = mL - mO1 - mO2;
			var shape = member.Shape;
			var material = member.Material;
			mEA = material.E * shape.Area * member.AreaFactor;
			mEIz = material.E * shape.I1 * member.I1Factor;
			mEIy = material.E * shape.I2 * member.I2Factor;
			mGJ = material.G * shape.J * member.JFactor;
			mGAy = material.G * shape.ShearAreaY;
			mGAz = material.G * shape.ShearAreaZ;
			if (axialOnly)
			{
				mEIz = mEIy = mGJ = 0.0;
			}
			mLocalK = Dense.Congruent(FlexibleStiffness(), Offsets());
			mGlobalK = Dense.ToGlobal(mLocalK, mR);
		}

		public Member Member => mMember;

		/// <summary>
		/// Global equation numbers of node 1's six degrees of freedom, then node 2's.
		/// </summary>
		public int[] Dofs { get; }

		public double[,] GlobalStiffness => mGlobalK;

		/// <summary>
		/// Turns a load of the member (global components) into local stretches of load.
		/// </summary>
		public Distributed Local(double a, double b, double[] globalAtA, double[] globalAtB)
		{
			return new Distributed { A = a, B = b, AtA = Dense.ToLocal(globalAtA, mR), AtB = Dense.ToLocal(globalAtB, mR) };
		}

		/// <summary>
		/// The nodal loads (global) that do the same work as the member's loads.
		/// </summary>
		public double[] EquivalentLoads(IReadOnlyList<Distributed> loads)
		{
			return Dense.ToGlobal(LocalEquivalentLoads(loads), mR);
		}

		/// <summary>
		/// Axial force (compression positive) from the member's displacements (global, 12).
		/// </summary>
		public double AxialForce(double[] displacements, IReadOnlyList<Distributed> loads)
		{
			return EndForces(displacements, loads)[0];
		}

		/// <summary>
		/// How much the member lengthens, from its end displacements (global, 12).
		/// </summary>
		public double Elongation(double[] displacements)
		{
			var u = Dense.ToLocal(displacements, mR);
			return u[6] - u[0];
		}

		public ImmutableMemberResult Results(double[] displacements, IReadOnlyList<Distributed> loads, int stations, IWhen when, bool removed)
		{
			var u = Dense.ToLocal(displacements, mR);
			var f = removed ? new double[12] : EndForces(displacements, loads);
			var active = removed ? new List<Distributed>() : loads;
			var offsets = new double[stations];
			var forces = new double[stations][];
			var moves = new double[stations][];
			var stresses = new double[stations][];
			for (int i = 0; i < stations; i++)
			{
				double x = mL * i / (stations - 1);
				offsets[i] = x;
				forces[i] = Internal(x, f, active);
				var local = removed ? Interpolated(u, x) : Displacement(x, u, f, active);
				var global = Dense.ToGlobal(local, mR);
				moves[i] = new[] { local[0], local[1], global[0], global[1], global[2] };
				stresses[i] = Stresses(forces[i]);
			}
			var line = new ImmutableLine(mMember.Node1, mMember.Node2);
			return new ImmutableMemberResult(mMember.ProductID, line, offsets, forces, moves, stresses, when);
		}

		private double[] EndForces(double[] displacements, IReadOnlyList<Distributed> loads)
		{
			var u = Dense.ToLocal(displacements, mR);
			var f = Dense.Multiply(mLocalK, u);
			var p = LocalEquivalentLoads(loads);
			for (int i = 0; i < 12; i++)
			{
				f[i] -= p[i];
			}
			return f;
		}

		private double[,] FlexibleStiffness()
		{
			var k = new double[12, 12];
			double l = mLf;
			k[0, 0] = k[6, 6] = mEA / l;
			k[0, 6] = -mEA / l;
			k[3, 3] = k[9, 9] = mGJ / l;
			k[3, 9] = -mGJ / l;

			double phiY = mGAy > 0.0 ? 12.0 * mEIz / (mGAy * l * l) : 0.0;
			double a = 12.0 * mEIz / (l * l * l * (1 + phiY));
			double b = 6.0 * mEIz / (l * l * (1 + phiY));
			double c = (4.0 + phiY) * mEIz / (l * (1 + phiY));
			double d = (2.0 - phiY) * mEIz / (l * (1 + phiY));
			k[1, 1] = a; k[1, 5] = b; k[1, 7] = -a; k[1, 11] = b;
			k[5, 5] = c; k[5, 7] = -b; k[5, 11] = d;
			k[7, 7] = a; k[7, 11] = -b;
			k[11, 11] = c;

			double phiZ = mGAz > 0.0 ? 12.0 * mEIy / (mGAz * l * l) : 0.0;
			a = 12.0 * mEIy / (l * l * l * (1 + phiZ));
			b = 6.0 * mEIy / (l * l * (1 + phiZ));
			c = (4.0 + phiZ) * mEIy / (l * (1 + phiZ));
			d = (2.0 - phiZ) * mEIy / (l * (1 + phiZ));
			k[2, 2] = a; k[2, 4] = -b; k[2, 8] = -a; k[2, 10] = -b;
			k[4, 4] = c; k[4, 8] = b; k[4, 10] = d;
			k[8, 8] = a; k[8, 10] = b;
			k[10, 10] = c;

			for (int i = 0; i < 12; i++)
			{
				for (int j = 0; j < i; j++)
				{
					k[i, j] = k[j, i];
				}
			}
			return k;
		}

		/// <summary>
		/// Maps the node displacements to those of the ends of the flexible length, which the
		/// rigid offsets carry with the nodes.
		/// </summary>
		private double[,] Offsets()
		{
			var b = new double[12, 12];
			for (int i = 0; i < 12; i++)
			{
				b[i, i] = 1.0;
			}
			b[1, 5] = mO1;
			b[2, 4] = -mO1;
			b[7, 11] = -mO2;
			b[8, 10] = mO2;
			return b;
		}

		private double[] LocalEquivalentLoads(IReadOnlyList<Distributed> loads)
		{
			var p = new double[12];
			foreach (var load in loads)
			{
				foreach (var (x, w) in Points(load.A, load.B))
				{
					AddPoint(x, load.At(x), w, p);
				}
			}
			return p;
		}

		/// <summary>
		/// Gauss points over [a, b], split where the flexible length starts and ends.
		/// </summary>
		private IEnumerable<(double, double)> Points(double a, double b)
		{
			var cuts = new List<double> { a, b };
			foreach (var cut in new[] { mO1, mL - mO2 })
			{
				if (cut > a && cut < b)
				{
					cuts.Add(cut);
				}
			}
			cuts.Sort();
			for (int s = 0; s + 1 < cuts.Count; s++)
			{
				double half = 0.5 * (cuts[s + 1] - cuts[s]);
				double mid = 0.5 * (cuts[s + 1] + cuts[s]);
				for (int g = 0; g < 3; g++)
				{
					yield return (mid + half * sGaussPoints[g], half * sGaussWeights[g]);
				}
			}
		}

		/// <summary>
		/// Adds the node loads of load intensity q at x, times weight w.
		/// </summary>
		private void AddPoint(double x, double[] q, double w, double[] p)
		{
			if (x < mO1 || x > mL - mO2)
			{
				int end = x < mO1 ? 0 : 6;
				double e = x < mO1 ? x : x - mL;
				p[end] += w * q[0];
				p[end + 1] += w * q[1];
				p[end + 2] += w * q[2];
				p[end + 3] += w * q[3];
				p[end + 4] += w * (q[4] - e * q[2]);
				p[end + 5] += w * (q[5] + e * q[1]);
				return;
			}

			double r = (x - mO1) / mLf;
			double l = mLf;
			double n1 = 1 - 3 * r * r + 2 * r * r * r;
			double n2 = l * (r - 2 * r * r + r * r * r);
			double n3 = 3 * r * r - 2 * r * r * r;
			double n4 = l * (-r * r + r * r * r);
			double d1 = (-6 * r + 6 * r * r) / l;
			double d2 = 1 - 4 * r + 3 * r * r;
			double d3 = (6 * r - 6 * r * r) / l;
			double d4 = -2 * r + 3 * r * r;
			var pf = new double[12];
			pf[0] = (1 - r) * q[0];
			pf[6] = r * q[0];
			pf[3] = (1 - r) * q[3];
			pf[9] = r * q[3];
			pf[1] = n1 * q[1] + d1 * q[5];
			pf[5] = n2 * q[1] + d2 * q[5];
			pf[7] = n3 * q[1] + d3 * q[5];
			pf[11] = n4 * q[1] + d4 * q[5];
			pf[2] = n1 * q[2] - d1 * q[4];
			pf[4] = -n2 * q[2] + d2 * q[4];
			pf[8] = n3 * q[2] - d3 * q[4];
			pf[10] = -n4 * q[2] + d4 * q[4];

			for (int i = 0; i < 12; i++)
			{
				p[i] += w * pf[i];
			}
			p[4] += w * -mO1 * pf[2];
			p[5] += w * mO1 * pf[1];
			p[10] += w * mO2 * pf[8];
			p[11] += w * -mO2 * pf[7];
		}

		/// <summary>
		/// Internal forces at x: the start end forces plus the loads between the start and x.
		/// </summary>
		private double[] Internal(double x, double[] f, IReadOnlyList<Distributed> loads)
		{
			var r = new double[6];
			for (int i = 0; i < 6; i++)
			{
				r[i] = f[i];
			}
			r[4] += x * f[2];
			r[5] -= x * f[1];
			foreach (var load in loads)
			{
				double hi = Math.Min(load.B, x);
				if (hi <= load.A)
				{
					continue;
				}
				foreach (var (xi, w) in Points(load.A, hi))
				{
					var q = load.At(xi);
					r[0] += w * q[0];
					r[1] += w * q[1];
					r[2] += w * q[2];
					r[3] += w * q[3];
					r[4] += w * (q[4] - (xi - x) * q[2]);
					r[5] += w * (q[5] + (xi - x) * q[1]);
				}
			}
			return r;
		}

		private double[] Interpolated(double[] u, double x)
		{
			double t = x / mL;
			return new[] { u[0] + t * (u[6] - u[0]), u[1] + t * (u[7] - u[1]), u[2] + t * (u[8] - u[2]) };
		}

		/// <summary>
		/// Local displacements (u, v, w) at x: rigid in the offsets, and along the flexible length
		/// the start displacements integrated with the strains of the internal forces.
		/// </summary>
		private double[] Displacement(double x, double[] u, double[] f, IReadOnlyList<Distributed> loads)
		{
			if (x <= mO1 || x >= mL - mO2)
			{
				int end = x <= mO1 ? 0 : 6;
				double e = x <= mO1 ? x : x - mL;
				return new[] { u[end], u[end + 1] + e * u[end + 5], u[end + 2] - e * u[end + 4] };
			}

			double s = x - mO1;
			double ux = u[0];
			double vy = u[1] + mO1 * u[5] + u[5] * s;
			double wz = u[2] - mO1 * u[4] - u[4] * s;
			var cuts = loads.SelectMany(l => new[] { l.A, l.B }).Where(c => c > mO1 && c < x).Append(mO1).Append(x).Distinct().OrderBy(c => c).ToList();
			for (int k = 0; k + 1 < cuts.Count; k++)
			{
				double half = 0.5 * (cuts[k + 1] - cuts[k]);
				double mid = 0.5 * (cuts[k + 1] + cuts[k]);
				for (int g = 0; g < 3; g++)
				{
					double t = mid + half * sGaussPoints[g];
					double w = half * sGaussWeights[g];
					var r = Internal(t, f, loads);
					ux += w * -r[0] / mEA;
					if (mEIz > 0.0)
					{
						vy += w * (x - t) * -r[5] / mEIz;
					}
					if (mEIy > 0.0)
					{
						wz += w * (x - t) * r[4] / mEIy;
					}
					if (mGAy > 0.0)
					{
						vy += w * -r[1] / mGAy;
					}
					if (mGAz > 0.0)
					{
						wz += w * -r[2] / mGAz;
					}
				}
			}
			return new[] { ux, vy, wz };
		}

		private double[] Stresses(double[] r)
		{
			var shape = mMember.Shape;
			double fa = r[0] / shape.Area;
			double fbpy = shape.S1Plus > 0.0 ? -r[5] / shape.S1Plus : 0.0;
			double fbmy = shape.S1Minus > 0.0 ? r[5] / shape.S1Minus : 0.0;
			double fbpz = shape.S2Plus > 0.0 ? r[4] / shape.S2Plus : 0.0;
			double fbmz = shape.S2Minus > 0.0 ? -r[4] / shape.S2Minus : 0.0;
			double pp = fa + fbpz + fbpy;
			double pm = fa + fbpz + fbmy;
			double mp = fa + fbmz + fbpy;
			double mm = fa + fbmz + fbmy;
			return new[] { fa, fbpy, fbmy, fbpz, fbmz, pp, pm, mp, mm, Math.Max(Math.Max(pp, pm), Math.Max(mp, mm)), Math.Min(Math.Min(pp, pm), Math.Min(mp, mm)) };
		}
	}
}
