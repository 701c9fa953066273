using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// The global axis a vector points along, or Skewed when it lies along none.
	/// </summary>
	public enum VectorDirection
	{
		PlusX,
		MinusX,
		PlusY,
		MinusY,
		PlusZ,
		MinusZ,
		Skewed
	}

	/// <summary>
	/// A vector whose components can be changed in place.
	/// </summary>
	public class Vector3D : IVector3D
	{
		public Vector3D()
		{
		}

		public Vector3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Vector3D(double x, double y, double z, bool normalize)
			: this(x, y, z)
		{
			if (normalize)
				Normalize();
		}

		public Vector3D(IVector3D vector)
			: this(vector.X, vector.Y, vector.Z)
		{
		}

		/// <summary>
		/// The vector from one point to the other.
		/// </summary>
		public Vector3D(IPoint3D from, IPoint3D to)
			: this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
		{
		}

		public static Vector3D GlobalX => new Vector3D(1, 0, 0);
		public static Vector3D GlobalY => new Vector3D(0, 1, 0);
		public static Vector3D GlobalZ => new Vector3D(0, 0, 1);

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

		public bool IsZeroLength()
		{
			return Length.IsZero();
		}

		/// <summary>
		/// Makes the vector one unit long; a zero vector stays as it is.
		/// </summary>
		public void Normalize()
		{
			double length = Length;
			if (length.IsZero())
				return;
			X /= length;
			Y /= length;
			Z /= length;
		}

		public Vector3D Cross(IVector3D other)
		{
			return IVector3DExtensions.Cross(this, other);
		}

		public double Dot(IVector3D other)
		{
			return IVector3DExtensions.Dot(this, other);
		}

		public void MoveTo(IVector3D vector)
		{
			X = vector.X;
			Y = vector.Y;
			Z = vector.Z;
		}

		/// <summary>
		/// Makes this the unit vector of the given axis direction.
		/// </summary>
		public void MoveTo(VectorDirection direction)
		{
			switch (direction)
			{
				case VectorDirection.PlusX: MoveTo(GlobalX); break;
				case VectorDirection.MinusX: MoveTo(new Vector3D(-1, 0, 0)); break;
				case VectorDirection.PlusY: MoveTo(GlobalY); break;
				case VectorDirection.MinusY: MoveTo(new Vector3D(0, -1, 0)); break;
				case VectorDirection.PlusZ: MoveTo(GlobalZ); break;
				case VectorDirection.MinusZ: MoveTo(new Vector3D(0, 0, -1)); break;
				default: throw new ArgumentException("A skewed direction names no axis.", "direction");
			}
		}

		/// <summary>
		/// The axis this vector points along; a vector with more than one nonzero component (or
		/// none) is Skewed.
		/// </summary>
		public VectorDirection Direction()
		{
			bool x = X.NotZero(), y = Y.NotZero(), z = Z.NotZero();
			if (x && !y && !z)
				return X > 0 ? VectorDirection.PlusX : VectorDirection.MinusX;
			if (y && !x && !z)
				return Y > 0 ? VectorDirection.PlusY : VectorDirection.MinusY;
			if (z && !x && !y)
				return Z > 0 ? VectorDirection.PlusZ : VectorDirection.MinusZ;
			return VectorDirection.Skewed;
		}

		public static Vector3D operator *(Vector3D v, double factor)
		{
			return new Vector3D(v.X * factor, v.Y * factor, v.Z * factor);
		}

		public override string ToString()
		{
			return $"<{X}, {Y}, {Z}>";
		}
	}
}
