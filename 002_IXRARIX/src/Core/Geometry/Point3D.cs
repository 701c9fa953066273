using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// A point whose coordinates can be changed in place.
	/// </summary>
	public class Point3D : IPoint3D
	{
		public Point3D()
		{
		}

		public Point3D(double x, double y)
			: this(x, y, 0)
		{
		}

		public Point3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Point3D(IPoint3D point)
			: this(point.X, point.Y, point.Z)
		{
		}

		/// <summary>
		/// A new point at the origin each time, so a caller may change it.
		/// </summary>
		public static Point3D Origin => new Point3D();

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		/// <summary>
		/// True when the points are no farther apart than tolerance.
		/// </summary>
		public static bool Compare(IPoint3D a, IPoint3D b, double tolerance)
		{
			return a.DistanceTo(b) <= tolerance;
		}

		/// <summary>
		/// The distance to the other point.
		/// </summary>
		public double Difference(IPoint3D other)
		{
			return this.DistanceTo(other);
		}

		public void MoveBy(double dx, double dy, double dz)
		{
			X += dx;
			Y += dy;
			Z += dz;
		}

		public void MoveTo(IPoint3D point)
		{
			X = point.X;
			Y = point.Y;
			Z = point.Z;
		}

		public void Write(BinaryWriter stream)
		{
			stream.Write(X);
			stream.Write(Y);
			stream.Write(Z);
		}

		public void Read(BinaryReader stream)
		{
			X = stream.ReadDouble();
			Y = stream.ReadDouble();
			Z = stream.ReadDouble();
		}

		public override string ToString()
		{
			return $"({X}, {Y}, {Z})";
		}
	}
}
