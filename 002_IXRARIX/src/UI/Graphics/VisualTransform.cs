using System;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Places a visual's geometry. Line geometry is built along local Z from 0 to 1 (or over its
	/// real length for shapes) with the section in local X and Y; the transform turns local Z onto
	/// the line, local Y onto the member's local y axis and moves the start to the line's start.
	/// Pixel flags size the local axes in screen pixels, so lines and arrows keep their size on
	/// screen whatever the zoom; selection flags enlarge or shrink a selected object.
	/// </summary>
	public class VisualTransform
	{
		[Flags]
		public enum ETTransformType
		{
			NONE = 0,
			/// <summary>
			/// Moves the geometry to its position (the line start or the point given).
			/// </summary>
			OFFSET_TRANSFORM = 1,
			/// <summary>
			/// Turns local Z onto the line and stretches the unit length to the line's length.
			/// </summary>
			LINE_TRANSFORM = 2,
			/// <summary>
			/// Turns local Z onto the line without stretching: the shape already has its length.
			/// </summary>
			SHAPE_LINE_TRANSFORM = 4,
			/// <summary>
			/// Local X and Y are in pixels.
			/// </summary>
			PIXEL_XY_TRANSFORM = 8,
			/// <summary>
			/// All three local axes are in pixels.
			/// </summary>
			PIXEL_ALL_TRANFORM = 16,
			SMALL_SELECTION_XY_EXPANDER = 32,
			BIG_SELECTION_XY_EXPANDER = 64,
			SELECTION_ALL_EXPANDER = 128,
			/// <summary>
			/// A selected object shrinks a little about its Centroid.
			/// </summary>
			SELECTION_SHRINK_TRANSFORM = 256
		}

		private const double SHRINK_RATIO = 0.05;
		private const double SELECTION_SHRINK = 0.9;

		private readonly ETTransformType mType;
		private readonly MatrixTransform3D mTransform = new MatrixTransform3D();
		private bool mHaveLine;
		private Point3D mStart;
		private Point3D mEnd;
		private Vector3D mLocalY;
		private bool mFlyOver;
		private bool mShrink;
		private double mThicknessFactor = 1.0;
		private Vector3D mPosition;
		private bool mSelected;

		public VisualTransform(ETTransformType type)
		{
			mType = type;
		}

		public ETTransformType Type => mType;

		/// <summary>
		/// The one transform object the models share; it follows every update.
		/// </summary>
		public Transform3D Transform => mTransform;

		/// <summary>
		/// The point a selected object shrinks toward.
		/// </summary>
		public Vector3D Centroid { get; set; }

		/// <summary>
		/// False until a position or line has been applied; a visual clears it to ask for a full
		/// placement on its next refresh.
		/// </summary>
		public bool HasBeenSet { get; set; }

		public bool UsesPixels => (mType & (ETTransformType.PIXEL_XY_TRANSFORM | ETTransformType.PIXEL_ALL_TRANFORM)) != 0;

		/// <summary>
		/// Places the geometry on the line from p1 to p2. Shrink pulls both ends in by a twentieth
		/// of the length so joined members show apart; a fly-over line is drawn twice as thick;
		/// thicknessFactor scales the pixel thickness.
		/// </summary>
		public void UpdateLineLocation(Point3D p1, Point3D p2, IVector3D localY, bool flyOver = false, bool shrink = false, double thicknessFactor = 1.0)
		{
			mHaveLine = true;
			mStart = p1;
			mEnd = p2;
			mLocalY = localY == null ? new Vector3D() : new Vector3D(localY.X, localY.Y, localY.Z);
			mFlyOver = flyOver;
			mShrink = shrink;
			mThicknessFactor = thicknessFactor;
			HasBeenSet = true;
			Recompute();
		}

		public void UpdatePosition(double x, double y, double z)
		{
			mHaveLine = false;
			mPosition = new Vector3D(x, y, z);
			HasBeenSet = true;
			Recompute();
		}

		public void UpdateSelection(bool selected)
		{
			if (mSelected == selected)
				return;
			mSelected = selected;
			Recompute();
		}

		/// <summary>
		/// Applies the current pixel size; the viewport calls this after every zoom.
		/// </summary>
		public void UpdatePixelSize()
		{
			if (UsesPixels)
				Recompute();
		}

		private bool Has(ETTransformType flag) => (mType & flag) != 0;

		private void Recompute()
		{
			double pixel = BaseGraphics.PixelSize * mThicknessFactor * (mFlyOver ? 2.0 : 1.0);
			double sx = 1.0, sy = 1.0, sz = 1.0;
			if (Has(ETTransformType.PIXEL_ALL_TRANFORM))
			{
				sx = sy = sz = pixel;
			}
			else if (Has(ETTransformType.PIXEL_XY_TRANSFORM))
			{
				sx = sy = pixel;
			}

			if (mSelected)
			{
				if (Has(ETTransformType.SMALL_SELECTION_XY_EXPANDER))
				{
					sx *= 1.5;
					sy *= 1.5;
				}
				if (Has(ETTransformType.BIG_SELECTION_XY_EXPANDER))
				{
					sx *= 2.0;
					sy *= 2.0;
				}
				if (Has(ETTransformType.SELECTION_ALL_EXPANDER))
				{
					sx *= 1.5;
					sy *= 1.5;
					sz *= 1.5;
				}
			}

			Matrix3D m = Matrix3D.Identity;
			bool lineFlags = Has(ETTransformType.LINE_TRANSFORM) || Has(ETTransformType.SHAPE_LINE_TRANSFORM);
			if (mHaveLine && lineFlags)
			{
				Vector3D dir = mEnd - mStart;
				double length = dir.Length;
				Point3D start = mStart;
				if (length > 0.0)
					dir /= length;
				else
					dir = new Vector3D(0, 0, 1);

				if (mShrink && length > 0.0)
				{
					double cut = length * SHRINK_RATIO;
					start += dir * cut;
					length -= 2.0 * cut;
				}

				if (Has(ETTransformType.LINE_TRANSFORM))
					sz = length;

				m.Scale(new Vector3D(sx, sy, sz));
				m.Append(LineFrame(dir, mLocalY));
				m.Translate(new Vector3D(start.X, start.Y, start.Z));
			}
			else
			{
				m.Scale(new Vector3D(sx, sy, sz));
				if (HasBeenSet && !mHaveLine)
					m.Translate(mPosition);
				else if (mHaveLine)
					m.Translate(new Vector3D(mStart.X, mStart.Y, mStart.Z));
			}

			if (mSelected && Has(ETTransformType.SELECTION_SHRINK_TRANSFORM))
				m.ScaleAt(new Vector3D(SELECTION_SHRINK, SELECTION_SHRINK, SELECTION_SHRINK), (Point3D)Centroid);

			mTransform.Matrix = m;
		}

		/// <summary>
		/// The rotation taking local X, Y, Z to the member's x, y and the line direction. The wanted
		/// y is made square to the line; when it is missing or runs along the line, global Z (or
		/// global Y for a vertical line) stands in.
		/// </summary>
		private static Matrix3D LineFrame(Vector3D dir, Vector3D wantedY)
		{
			Vector3D y = SquareTo(wantedY, dir);
			if (y.Length < 1e-9)
				y = SquareTo(new Vector3D(0, 0, 1), dir);
			if (y.Length < 1e-9)
				y = SquareTo(new Vector3D(0, 1, 0), dir);
			y.Normalize();
			Vector3D x = Vector3D.CrossProduct(y, dir);
			return new Matrix3D(x.X, x.Y, x.Z, 0,
				y.X, y.Y, y.Z, 0,
				dir.X, dir.Y, dir.Z, 0,
				0, 0, 0, 1);
		}

		private static Vector3D SquareTo(Vector3D v, Vector3D unitDir)
		{
			return v - unitDir * Vector3D.DotProduct(v, unitDir);
		}

		/// <summary>
		/// The rotation that turns global Z onto the direction from p1 to p2.
		/// </summary>
		public static Transform3D LineRotationTransform(Point3D p1, Point3D p2)
		{
			Vector3D dir = p2 - p1;
			if (dir.Length < 1e-12)
				return new MatrixTransform3D(Matrix3D.Identity);
			dir.Normalize();
			Vector3D z = new Vector3D(0, 0, 1);
			Vector3D axis = Vector3D.CrossProduct(z, dir);
			double angle = Vector3D.AngleBetween(z, dir);
			if (axis.Length < 1e-9)
				axis = new Vector3D(1, 0, 0);
			return new RotateTransform3D(new AxisAngleRotation3D(axis, angle));
		}

		/// <summary>
		/// The roll about the line from p1 to p2 that brings the local y axis, as lineTrans leaves
		/// it, onto ylocal.
		/// </summary>
		public static Transform3D BetaAngleRotationTransform(Point3D p1, Point3D p2, IVector3D ylocal, Transform3D lineTrans)
		{
			Vector3D dir = p2 - p1;
			if (dir.Length < 1e-12 || ylocal == null)
				return new MatrixTransform3D(Matrix3D.Identity);
			dir.Normalize();
			Vector3D current = SquareTo(lineTrans.Transform(new Vector3D(0, 1, 0)), dir);
			Vector3D wanted = SquareTo(new Vector3D(ylocal.X, ylocal.Y, ylocal.Z), dir);
			if (current.Length < 1e-9 || wanted.Length < 1e-9)
				return new MatrixTransform3D(Matrix3D.Identity);
			double angle = Math.Atan2(Vector3D.DotProduct(Vector3D.CrossProduct(current, wanted), dir) / (current.Length * wanted.Length),
				Vector3D.DotProduct(current, wanted) / (current.Length * wanted.Length)) * 180.0 / Math.PI;
			return new RotateTransform3D(new AxisAngleRotation3D(dir, angle));
		}
	}
}
