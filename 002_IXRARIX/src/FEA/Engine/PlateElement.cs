using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.FEA.Calculations;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Engine
{
	/// <summary>
	/// The stiffness and results of one flat plate. Bending is discrete Kirchhoff: the normal's
	/// rotations vary quadratically (6-node triangle, DKT; 8-node serendipity quadrilateral, DKQ)
	/// and are tied to the corner deflections and rotations along each side. The membrane is the
	/// constant strain triangle or the bilinear quadrilateral. A very small stiffness holds the
	/// rotation about the normal. Local degrees of freedom per corner are u, v, w, θx, θy, θz.
	/// </summary>
	internal class PlateElement
	{
		private static readonly double sG = 1.0 / Math.Sqrt(3.0);

		public static readonly (double Xi, double Eta, double Weight)[] QuadGauss =
		{
			(-sG, -sG, 1.0), (sG, -sG, 1.0), (sG, sG, 1.0), (-sG, sG, 1.0)
		};

		private static readonly (double Xi, double Eta, double Weight)[] sTriangleGauss =
		{
			(1.0 / 6.0, 1.0 / 6.0, 1.0 / 6.0), (2.0 / 3.0, 1.0 / 6.0, 1.0 / 6.0), (1.0 / 6.0, 2.0 / 3.0, 1.0 / 6.0)
		};

		private static readonly double[] sQuadXi = { -1, 1, 1, -1 };
		private static readonly double[] sQuadEta = { -1, -1, 1, 1 };

		private readonly Plate mPlate;
		private readonly int mN;
		private readonly PlaneFrame mFrame;
		private readonly double[] mX;
		private readonly double[] mY;
		private readonly double[,] mDb;
		private readonly double[,] mDm;
		private readonly double[,] mGlobalK;

		public PlateElement(Plate plate, int[] dofs, double[] up)
		{
			mPlate = plate;
			mN = plate.NodeCount;
			Dofs = dofs;
			mFrame = PlaneFrame.Of(plate.Nodes, up);
			mX = plate.Nodes.Select(n => mFrame.LocalX(n)).ToArray();
			mY = plate.Nodes.Select(n => mFrame.LocalY(n)).ToArray();
			AnalysisPlate.CalculateTributaryAreas(plate.Nodes, out var areas, plate.ProductID);
			TributaryAreas = areas;

			double e = plate.Material.E;
			double nu = plate.Material.Nu;
			double t = plate.Thickness;
			mDb = Isotropic(e * t * t * t / (12.0 * (1.0 - nu * nu)), nu);
			mDm = Isotropic(e * t / (1.0 - nu * nu), nu);

			var k = new double[6 * mN, 6 * mN];
			AddMembrane(k, t);
			if (!plate.MembraneOnly)
			{
				AddBending(k);
				double drilling = 1e-4 * e * t * t * t;
				for (int i = 0; i < mN; i++)
				{
					k[6 * i + 5, 6 * i + 5] += drilling;
				}
			}
			mGlobalK = Dense.ToGlobal(k, mFrame.Axes);
		}

		public Plate Plate => mPlate;

		/// <summary>
		/// Global equation numbers, six per corner in node order.
		/// </summary>
		public int[] Dofs { get; }

		public double[,] GlobalStiffness => mGlobalK;

		/// <summary>
		/// Each corner's share of the plate's area.
		/// </summary>
		public double[] TributaryAreas { get; }

		public double[] Normal => new[] { mFrame.Axes[2, 0], mFrame.Axes[2, 1], mFrame.Axes[2, 2] };

		/// <summary>
		/// How far the corners leave the plate's mean plane, as a fraction of its mean side.
		/// </summary>
		public double Warping
		{
			get
			{
				double sides = 0.0;
				for (int i = 0; i < mN; i++)
				{
					int j = (i + 1) % mN;
					sides += Math.Sqrt((mX[j] - mX[i]) * (mX[j] - mX[i]) + (mY[j] - mY[i]) * (mY[j] - mY[i]));
				}
				return mPlate.Nodes.Max(n => Math.Abs(mFrame.LocalZ(n))) / (sides / mN);
			}
		}

		/// <summary>
		/// Bending forces at each corner, in PlateGlobalForce order, from the plate's global
		/// displacements (six per corner).
		/// </summary>
		public double[][] CornerForces(double[] displacements)
		{
			var u = Dense.ToLocal(displacements, mFrame.Axes);
			var moments = new double[mN][];
			for (int i = 0; i < mN; i++)
			{
				double xi = mN == 3 ? (i == 1 ? 1.0 : 0.0) : sQuadXi[i];
				double eta = mN == 3 ? (i == 2 ? 1.0 : 0.0) : sQuadEta[i];
				var b = BendingB(xi, eta, out _);
				var kappa = new double[3];
				for (int r = 0; r < 3; r++)
				{
					for (int c = 0; c < mN; c++)
					{
						kappa[r] += b[r, 3 * c] * u[6 * c + 2] + b[r, 3 * c + 1] * u[6 * c + 3] + b[r, 3 * c + 2] * u[6 * c + 4];
					}
				}
				moments[i] = new[]
				{
					-(mDb[0, 0] * kappa[0] + mDb[0, 1] * kappa[1]),
					-(mDb[1, 0] * kappa[0] + mDb[1, 1] * kappa[1]),
					-mDb[2, 2] * kappa[2]
				};
			}

			var gx = Gradient(moments.Select(m => m[0]).ToArray());
			var gy = Gradient(moments.Select(m => m[1]).ToArray());
			var gxy = Gradient(moments.Select(m => m[2]).ToArray());
			double qx = gx[0] + gxy[1];
			double qy = gxy[0] + gy[1];
			return moments.Select(m => new[] { m[0], m[1], m[2], qx, qy }).ToArray();
		}

		/// <summary>
		/// The gradient of the linear field that best fits the corner values.
		/// </summary>
		private double[] Gradient(double[] values)
		{
			double mx = mX.Average();
			double my = mY.Average();
			double mv = values.Average();
			double sxx = 0, sxy = 0, syy = 0, sxv = 0, syv = 0;
			for (int i = 0; i < mN; i++)
			{
				double dx = mX[i] - mx;
				double dy = mY[i] - my;
				double dv = values[i] - mv;
				sxx += dx * dx;
				sxy += dx * dy;
				syy += dy * dy;
				sxv += dx * dv;
				syv += dy * dv;
			}
			double det = sxx * syy - sxy * sxy;
			return new[] { (syy * sxv - sxy * syv) / det, (sxx * syv - sxy * sxv) / det };
		}

		public static double[] Bilinear(double xi, double eta)
		{
			var n = new double[4];
			for (int i = 0; i < 4; i++)
			{
				n[i] = 0.25 * (1 + sQuadXi[i] * xi) * (1 + sQuadEta[i] * eta);
			}
			return n;
		}

		/// <summary>
		/// The Jacobian determinant of the bilinear map at (xi, eta); inverse is the matrix that
		/// turns natural derivatives into x, y derivatives.
		/// </summary>
		public static double QuadJacobian(double[] x, double[] y, double xi, double eta, out double[,] inverse)
		{
			double j00 = 0, j01 = 0, j10 = 0, j11 = 0;
			for (int i = 0; i < 4; i++)
			{
				double dxi = 0.25 * sQuadXi[i] * (1 + sQuadEta[i] * eta);
				double deta = 0.25 * sQuadEta[i] * (1 + sQuadXi[i] * xi);
				j00 += dxi * x[i];
				j01 += dxi * y[i];
				j10 += deta * x[i];
				j11 += deta * y[i];
			}
			return Inverse(j00, j01, j10, j11, out inverse);
		}

		private static double Inverse(double j00, double j01, double j10, double j11, out double[,] inverse)
		{
			double det = j00 * j11 - j01 * j10;
			inverse = new double[,] { { j11 / det, -j01 / det }, { -j10 / det, j00 / det } };
			return det;
		}

		private double Jacobian(double xi, double eta, out double[,] inverse)
		{
			if (mN == 3)
			{
				return Inverse(mX[1] - mX[0], mY[1] - mY[0], mX[2] - mX[0], mY[2] - mY[0], out inverse);
			}
			return QuadJacobian(mX, mY, xi, eta, out inverse);
		}

		private static double[,] Isotropic(double d, double nu)
		{
			return new double[,] { { d, d * nu, 0 }, { d * nu, d, 0 }, { 0, 0, d * (1 - nu) / 2 } };
		}

		private IEnumerable<(double Xi, double Eta, double Weight)> Gauss => mN == 3 ? sTriangleGauss : QuadGauss;

		private void AddMembrane(double[,] k, double t)
		{
			foreach (var (xi, eta, weight) in Gauss)
			{
				double det = Jacobian(xi, eta, out var inv);
				double[] dxi;
				double[] deta;
				if (mN == 3)
				{
					dxi = new[] { -1.0, 1.0, 0.0 };
					deta = new[] { -1.0, 0.0, 1.0 };
				}
				else
				{
					dxi = Enumerable.Range(0, 4).Select(i => 0.25 * sQuadXi[i] * (1 + sQuadEta[i] * eta)).ToArray();
					deta = Enumerable.Range(0, 4).Select(i => 0.25 * sQuadEta[i] * (1 + sQuadXi[i] * xi)).ToArray();
				}
				var b = new double[3, 2 * mN];
				for (int i = 0; i < mN; i++)
				{
					double dx = inv[0, 0] * dxi[i] + inv[0, 1] * deta[i];
					double dy = inv[1, 0] * dxi[i] + inv[1, 1] * deta[i];
					b[0, 2 * i] = dx;
					b[1, 2 * i + 1] = dy;
					b[2, 2 * i] = dy;
					b[2, 2 * i + 1] = dx;
				}
				var map = Enumerable.Range(0, 2 * mN).Select(i => 6 * (i / 2) + i % 2).ToArray();
				Add(k, b, mDm, weight * Math.Abs(det), map);
			}
		}

		private void AddBending(double[,] k)
		{
			var map = Enumerable.Range(0, 3 * mN).Select(i => 6 * (i / 3) + 2 + i % 3).ToArray();
			foreach (var (xi, eta, weight) in Gauss)
			{
				var b = BendingB(xi, eta, out double det);
				Add(k, b, mDb, weight * Math.Abs(det), map);
			}
		}

		/// <summary>
		/// Adds w Bᵀ D B to k, B's columns going to the rows and columns map gives.
		/// </summary>
		private static void Add(double[,] k, double[,] b, double[,] d, double w, int[] map)
		{
			int m = b.GetLength(1);
			var db = new double[3, m];
			for (int r = 0; r < 3; r++)
			{
				for (int c = 0; c < m; c++)
				{
					db[r, c] = d[r, 0] * b[0, c] + d[r, 1] * b[1, c] + d[r, 2] * b[2, c];
				}
			}
			for (int i = 0; i < m; i++)
			{
				for (int j = 0; j < m; j++)
				{
					k[map[i], map[j]] += w * (b[0, i] * db[0, j] + b[1, i] * db[1, j] + b[2, i] * db[2, j]);
				}
			}
		}

		/// <summary>
		/// Curvatures (βx,x; βy,y; βx,y + βy,x) from the corner w, θx, θy, where βx = θy and
		/// βy = −θx at the corners are the slopes −∂w/∂x and −∂w/∂y.
		/// </summary>
		private double[,] BendingB(double xi, double eta, out double det)
		{
			det = Jacobian(xi, eta, out var inv);
			Shapes(xi, eta, out var cxi, out var ceta, out var mxi, out var meta);

			var bx = new double[2, 3 * mN];
			var by = new double[2, 3 * mN];
			for (int i = 0; i < mN; i++)
			{
				double dx = inv[0, 0] * cxi[i] + inv[0, 1] * ceta[i];
				double dy = inv[1, 0] * cxi[i] + inv[1, 1] * ceta[i];
				bx[0, 3 * i + 2] += dx;
				bx[1, 3 * i + 2] += dy;
				by[0, 3 * i + 1] -= dx;
				by[1, 3 * i + 1] -= dy;
			}

			for (int side = 0; side < mN; side++)
			{
				int i = side;
				int j = (side + 1) % mN;
				double lx = mX[j] - mX[i];
				double ly = mY[j] - mY[i];
				double l = Math.Sqrt(lx * lx + ly * ly);
				double c = lx / l;
				double s = ly / l;
				var bs = new double[3 * mN];
				var bn = new double[3 * mN];
				bs[3 * i] = 1.5 / l;
				bs[3 * j] = -1.5 / l;
				foreach (int node in new[] { i, j })
				{
					bs[3 * node + 1] += 0.25 * s;
					bs[3 * node + 2] += -0.25 * c;
					bn[3 * node + 1] += 0.5 * c;
					bn[3 * node + 2] += 0.5 * s;
				}

				double dx = inv[0, 0] * mxi[side] + inv[0, 1] * meta[side];
				double dy = inv[1, 0] * mxi[side] + inv[1, 1] * meta[side];
				for (int q = 0; q < 3 * mN; q++)
				{
					double ax = c * bs[q] + s * bn[q];
					double ay = s * bs[q] - c * bn[q];
					bx[0, q] += dx * ax;
					bx[1, q] += dy * ax;
					by[0, q] += dx * ay;
					by[1, q] += dy * ay;
				}
			}

			var b = new double[3, 3 * mN];
			for (int q = 0; q < 3 * mN; q++)
			{
				b[0, q] = bx[0, q];
				b[1, q] = by[1, q];
				b[2, q] = bx[1, q] + by[0, q];
			}
			return b;
		}

		/// <summary>
		/// Natural derivatives of the rotation shape functions: quadratic (6-node) triangle or
		/// 8-node serendipity quadrilateral; corner functions, then one mid-side function per side
		/// (side k runs from corner k to the next).
		/// </summary>
		private void Shapes(double xi, double eta, out double[] cxi, out double[] ceta, out double[] mxi, out double[] meta)
		{
			if (mN == 3)
			{
				double l1 = 1 - xi - eta;
				double l2 = xi;
				double l3 = eta;
				cxi = new[] { -(4 * l1 - 1), 4 * l2 - 1, 0.0 };
				ceta = new[] { -(4 * l1 - 1), 0.0, 4 * l3 - 1 };
				mxi = new[] { 4 * (l1 - l2), 4 * l3, -4 * l3 };
				meta = new[] { -4 * l2, 4 * l2, 4 * (l1 - l3) };
				return;
			}

			cxi = new double[4];
			ceta = new double[4];
			for (int i = 0; i < 4; i++)
			{
				double a = sQuadXi[i];
				double b = sQuadEta[i];
				cxi[i] = 0.25 * a * (1 + b * eta) * (2 * a * xi + b * eta);
				ceta[i] = 0.25 * b * (1 + a * xi) * (a * xi + 2 * b * eta);
			}
			mxi = new[] { -xi * (1 - eta), 0.5 * (1 - eta * eta), -xi * (1 + eta), -0.5 * (1 - eta * eta) };
			meta = new[] { -0.5 * (1 - xi * xi), -(1 + xi) * eta, 0.5 * (1 - xi * xi), -(1 - xi) * eta };
		}
	}
}
