using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Camera matrices in WPF's row-vector convention (a point is transformed as p * M).
	/// </summary>
	public static class GraphicsMathUtils
	{
		/// <summary>
		/// World to camera: camera x to the right, y up, looking down its negative z.
		/// </summary>
		public static Matrix3D GetViewMatrix(ProjectionCamera camera)
		{
			Vector3D z = -camera.LookDirection;
			z.Normalize();
			Vector3D x = Vector3D.CrossProduct(camera.UpDirection, z);
			if (x.Length < 1e-12)
				x = Vector3D.CrossProduct(Math.Abs(z.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(0, 1, 0), z);
			x.Normalize();
			Vector3D y = Vector3D.CrossProduct(z, x);
			Vector3D p = (Vector3D)camera.Position;

			return new Matrix3D(x.X, y.X, z.X, 0,
				x.Y, y.Y, z.Y, 0,
				x.Z, y.Z, z.Z, 0,
				-Vector3D.DotProduct(x, p), -Vector3D.DotProduct(y, p), -Vector3D.DotProduct(z, p), 1);
		}

		/// <summary>
		/// Reads a camera back from a world-to-camera matrix: the world directions that the
		/// matrix sends to the camera's -z and +y, and the world point it sends to the origin.
		/// </summary>
		public static void GetCameraSettings(Matrix3D view, out Vector3D lookDirection, out Vector3D upDirection, out Point3D position)
		{
			lookDirection = new Vector3D(-view.M13, -view.M23, -view.M33);
			lookDirection.Normalize();
			upDirection = new Vector3D(view.M12, view.M22, view.M32);
			upDirection.Normalize();

			// The rotation part is orthonormal, so its inverse is its transpose.
			double tx = view.OffsetX, ty = view.OffsetY, tz = view.OffsetZ;
			position = new Point3D(
				-(tx * view.M11 + ty * view.M12 + tz * view.M13),
				-(tx * view.M21 + ty * view.M22 + tz * view.M23),
				-(tx * view.M31 + ty * view.M32 + tz * view.M33));
		}

		/// <summary>
		/// World to viewport pixels (origin top left, y down, z the projected depth). False, with
		/// an identity matrix, when the viewport has no size or no projection camera.
		/// </summary>
		public static Matrix3D TryWorldToViewportTransform(Viewport3DVisual viewport, out bool success)
		{
			success = false;
			if (viewport == null || !(viewport.Camera is ProjectionCamera camera))
				return Matrix3D.Identity;
			Rect rect = viewport.Viewport;
			if (!(rect.Width > 0.0) || !(rect.Height > 0.0))
				return Matrix3D.Identity;

			Matrix3D m = GetViewMatrix(camera);
			if (camera.Transform != null && !camera.Transform.Value.IsIdentity)
			{
				Matrix3D inverse = camera.Transform.Value;
				if (!inverse.HasInverse)
					return Matrix3D.Identity;
				inverse.Invert();
				m.Prepend(inverse);
			}

			double aspect = rect.Width / rect.Height;
			if (camera is OrthographicCamera ortho)
			{
				double w = ortho.Width;
				m.Append(new Matrix3D(2.0 / w, 0, 0, 0,
					0, 2.0 * aspect / w, 0, 0,
					0, 0, 1, 0,
					0, 0, 0, 1));
			}
			else if (camera is PerspectiveCamera perspective)
			{
				double xScale = 1.0 / Math.Tan(perspective.FieldOfView * Math.PI / 360.0);
				double near = perspective.NearPlaneDistance;
				double far = double.IsPositiveInfinity(perspective.FarPlaneDistance) ? 1e10 : perspective.FarPlaneDistance;
				double zScale = far / (near - far);
				m.Append(new Matrix3D(xScale, 0, 0, 0,
					0, xScale * aspect, 0, 0,
					0, 0, zScale, -1,
					0, 0, zScale * near, 0));
			}
			else
			{
				return Matrix3D.Identity;
			}

			m.Append(new Matrix3D(rect.Width / 2.0, 0, 0, 0,
				0, -rect.Height / 2.0, 0, 0,
				0, 0, 1, 0,
				rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0, 0, 1));
			success = true;
			return m;
		}
	}
}
