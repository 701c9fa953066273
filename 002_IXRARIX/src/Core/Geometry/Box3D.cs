using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// An axis-aligned box that can be enlarged in place.
	/// </summary>
	public class Box3D : IBox3D
	{
		readonly Point3D mMinimum;
		readonly Point3D mMaximum;

		/// <summary>
		/// The empty box at the origin.
		/// </summary>
		public Box3D()
		{
			mMinimum = new Point3D();
			mMaximum = new Point3D();
		}

		public Box3D(IPoint3D minimum, IPoint3D maximum)
		{
			mMinimum = new Point3D(minimum);
			mMaximum = new Point3D(maximum);
		}

		/// <summary>
		/// The flat box of the given plan size centred on the point.
		/// </summary>
		public Box3D(IPoint3D center, double width, double height)
		{
			mMinimum = new Point3D(center.X - width / 2, center.Y - height / 2, center.Z);
			mMaximum = new Point3D(center.X + width / 2, center.Y + height / 2, center.Z);
		}

		public IPoint3D MinimumPoint => mMinimum;
		public IPoint3D MaximumPoint => mMaximum;

		/// <summary>
		/// Scales the box about its centre.
		/// </summary>
		public void Scale(double factor)
		{
			double cx = (mMinimum.X + mMaximum.X) / 2, cy = (mMinimum.Y + mMaximum.Y) / 2, cz = (mMinimum.Z + mMaximum.Z) / 2;
			mMinimum.X = cx + (mMinimum.X - cx) * factor;
			mMinimum.Y = cy + (mMinimum.Y - cy) * factor;
			mMinimum.Z = cz + (mMinimum.Z - cz) * factor;
			mMaximum.X = cx + (mMaximum.X - cx) * factor;
			mMaximum.Y = cy + (mMaximum.Y - cy) * factor;
			mMaximum.Z = cz + (mMaximum.Z - cz) * factor;
		}
	}
}
