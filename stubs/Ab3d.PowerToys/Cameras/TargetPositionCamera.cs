// Stand-in for the 3D renderer's target-position camera, over WPF's own OrthographicCamera.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Ab3d.Cameras
{
	/// <summary>
	/// Looks at TargetPosition + Offset from Distance away, showing CameraWidth world units across
	/// the viewport. Angles are in degrees with world Y up: heading 0 looks along -Z and turns
	/// about Y (positive toward -X), attitude tilts the view up, bank rolls it about the view
	/// direction. CameraUtils.CalculateCameraAngles is the inverse of this mapping.
	/// </summary>
	public class TargetPositionCamera
	{
		private readonly OrthographicCamera mCamera = new OrthographicCamera();
		private Viewport3D mViewport;
		private double mHeading;
		private double mAttitude;
		private double mBank;
		private double mDistance = 100.0;
		private double mCameraWidth = 100.0;
		private Point3D mTargetPosition;
		private Vector3D mOffset;
		private Vector3D mLook;
		private Vector3D mUp;
		private Vector3D mRight;

		public TargetPositionCamera()
		{
			Update();
		}

		/// <summary>
		/// The viewport this camera is set on; its size gives the screen mapping.
		/// </summary>
		public Viewport3D TargetViewport3D
		{
			get { return mViewport; }
			set
			{
				mViewport = value;
				if (mViewport != null)
					mViewport.Camera = mCamera;
			}
		}

		public ProjectionCamera CurrentCamera
		{
			get { return mCamera; }
		}

		public double Heading
		{
			get { return mHeading; }
			set { mHeading = value; Update(); }
		}

		public double Attitude
		{
			get { return mAttitude; }
			set { mAttitude = value; Update(); }
		}

		public double Bank
		{
			get { return mBank; }
			set { mBank = value; Update(); }
		}

		public double Distance
		{
			get { return mDistance; }
			set { mDistance = value; Update(); }
		}

		public double CameraWidth
		{
			get { return mCameraWidth; }
			set { mCameraWidth = value; Update(); }
		}

		public Point3D TargetPosition
		{
			get { return mTargetPosition; }
			set { mTargetPosition = value; Update(); }
		}

		/// <summary>
		/// The pan: the camera looks at TargetPosition + Offset.
		/// </summary>
		public Vector3D Offset
		{
			get { return mOffset; }
			set { mOffset = value; Update(); }
		}

		/// <summary>
		/// Unit vector of the view direction.
		/// </summary>
		public Vector3D LookDirection
		{
			get { return mLook; }
		}

		private void Update()
		{
			double h = mHeading * Math.PI / 180.0;
			double a = mAttitude * Math.PI / 180.0;
			double b = mBank * Math.PI / 180.0;

			mLook = new Vector3D(-Math.Sin(h) * Math.Cos(a), Math.Sin(a), -Math.Cos(h) * Math.Cos(a));
			mUp = new Vector3D(-Math.Sin(b) * Math.Cos(h) + Math.Cos(b) * Math.Sin(a) * Math.Sin(h),
				Math.Cos(b) * Math.Cos(a),
				Math.Sin(b) * Math.Sin(h) + Math.Cos(b) * Math.Sin(a) * Math.Cos(h));
			mRight = Vector3D.CrossProduct(mLook, mUp);

			mCamera.Position = mTargetPosition + mOffset - mLook * mDistance;
			mCamera.LookDirection = mLook;
			mCamera.UpDirection = mUp;
			mCamera.Width = mCameraWidth;
		}

		/// <summary>
		/// World units per device-independent pixel, or 0 while the viewport has no size.
		/// </summary>
		private double Scale
		{
			get
			{
				if (mViewport == null || !(mViewport.ActualWidth > 0.0))
					return 0.0;
				return mCameraWidth / mViewport.ActualWidth;
			}
		}

		/// <summary>
		/// Where the world point shows in the viewport; NaN while the viewport has no size.
		/// </summary>
		public Point Point3DTo2D(Point3D point)
		{
			double s = Scale;
			if (s == 0.0)
				return new Point(double.NaN, double.NaN);

			Vector3D d = point - (mTargetPosition + mOffset);
			return new Point(mViewport.ActualWidth / 2.0 + Vector3D.DotProduct(d, mRight) / s,
				mViewport.ActualHeight / 2.0 - Vector3D.DotProduct(d, mUp) / s);
		}

		/// <summary>
		/// The ray under a viewport point: it starts in the camera plane and runs along the view
		/// direction. False while the viewport has no size.
		/// </summary>
		public bool CreateMouseRay3D(Point mousePosition, out Point3D rayOrigin, out Vector3D rayDirection)
		{
			double s = Scale;
			rayDirection = mLook;
			if (s == 0.0)
			{
				rayOrigin = new Point3D();
				return false;
			}

			rayOrigin = mCamera.Position
				+ mRight * ((mousePosition.X - mViewport.ActualWidth / 2.0) * s)
				- mUp * ((mousePosition.Y - mViewport.ActualHeight / 2.0) * s);
			return true;
		}

		/// <summary>
		/// Where the ray under a viewport point meets the plane through planePosition with the
		/// given normal. False when there is no ray or it runs parallel to the plane.
		/// </summary>
		public bool GetMousePositionOnPlane(Point mousePosition, Point3D planePosition, Vector3D planeNormal, out Point3D intersection)
		{
			intersection = new Point3D();
			Point3D origin;
			Vector3D direction;
			if (!CreateMouseRay3D(mousePosition, out origin, out direction))
				return false;

			double along = Vector3D.DotProduct(planeNormal, direction);
			if (Math.Abs(along) < 1e-12 * planeNormal.Length)
				return false;

			double t = Vector3D.DotProduct(planeNormal, planePosition - origin) / along;
			intersection = origin + direction * t;
			return true;
		}

		/// <summary>
		/// Moves the looked-at point by a screen displacement in pixels (x right, y down).
		/// </summary>
		internal void MoveByPixels(double dx, double dy)
		{
			double s = Scale;
			Offset = mOffset + mRight * (dx * s) - mUp * (dy * s);
		}
	}
}
