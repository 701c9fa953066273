using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// A 3-D beam between two nodes. Its local x axis runs from node 1 to node 2; beta turns its
	/// local y and z axes about x. The end offsets are rigid lengths at each end; the factors scale
	/// the area, I1, I2, J and the self weight.
	/// </summary>
	public class Member : FEAObject
	{
		public Member(string name, Node node1, Node node2, Material material, MemberShape shape, EndReleases releases, OneWayAction action,
			double beta, double startOffset, double endOffset, double areaFactor, double i1Factor, double i2Factor, double jFactor, double weightFactor,
			SemiRigidSet connections, IVector3D referenceDirection)
			: base(name)
		{
			Node1 = node1;
			Node2 = node2;
			Material = material;
			Shape = shape;
			Releases = releases;
			Action = action;
			Beta = beta;
			StartOffset = startOffset;
			EndOffset = endOffset;
			AreaFactor = areaFactor;
			I1Factor = i1Factor;
			I2Factor = i2Factor;
			JFactor = jFactor;
			WeightFactor = weightFactor;
			Connections = connections ?? SemiRigidSet.None;
			ReferenceDirection = referenceDirection;
		}

		public Node Node1 { get; }

		public Node Node2 { get; }

		public Material Material { get; }

		public MemberShape Shape { get; }

		public EndReleases Releases { get; }

		public OneWayAction Action { get; }

		/// <summary>
		/// Radians.
		/// </summary>
		public double Beta { get; }

		public double StartOffset { get; }

		public double EndOffset { get; }

		public double AreaFactor { get; }

		public double I1Factor { get; }

		public double I2Factor { get; }

		public double JFactor { get; }

		public double WeightFactor { get; }

		public SemiRigidSet Connections { get; }

		/// <summary>
		/// With beta 0, local z is square to this direction and local x; null takes global Y.
		/// </summary>
		public IVector3D ReferenceDirection { get; }

		public double Length
		{
			get
			{
				double dx = Node2.X - Node1.X;
				double dy = Node2.Y - Node1.Y;
				double dz = Node2.Z - Node1.Z;
				return Math.Sqrt(dx * dx + dy * dy + dz * dz);
			}
		}

		/// <summary>
		/// Fills t with the member's local axes, one per row (x, y, z) in global components.
		/// </summary>
		public static void MemberTransformationMatrix(IPoint3D p1, IPoint3D p2, double beta, double[,] t)
		{
			Orient(p1, p2, beta, null, t);
		}

		internal void Orient(double[,] t)
		{
			Orient(Node1, Node2, Beta, ReferenceDirection, t);
		}

		/// <summary>
		/// With beta 0 local z is x × reference (global Y unless given), and y is z × x. When x runs
		/// along the reference, z is taken square to x in the plane of x and global Z (global X
		/// for a member along Z).
		/// </summary>
		private static void Orient(IPoint3D p1, IPoint3D p2, double beta, IVector3D reference, double[,] t)
		{
			var x = Unit(new[] { p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z });
			var r = reference == null ? new[] { 0.0, 1.0, 0.0 } : Unit(new[] { reference.X, reference.Y, reference.Z });
			var z = Cross(x, r);
			if (Norm(z) < 1e-9)
			{
				var a = Math.Abs(x[2]) < 0.9 ? new[] { 0.0, 0.0, 1.0 } : new[] { 1.0, 0.0, 0.0 };
				double ax = a[0] * x[0] + a[1] * x[1] + a[2] * x[2];
				z = new[] { a[0] - ax * x[0], a[1] - ax * x[1], a[2] - ax * x[2] };
			}
			z = Unit(z);
			var y = Cross(z, x);
			double c = Math.Cos(beta);
			double s = Math.Sin(beta);
			for (int i = 0; i < 3; i++)
			{
				t[0, i] = x[i];
				t[1, i] = c * y[i] + s * z[i];
				t[2, i] = -s * y[i] + c * z[i];
			}
		}

		private static double[] Cross(double[] a, double[] b)
		{
			return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
		}

		private static double Norm(double[] a) => Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);

		private static double[] Unit(double[] a)
		{
			double n = Norm(a);
			return new[] { a[0] / n, a[1] / n, a[2] / n };
		}
	}
}
