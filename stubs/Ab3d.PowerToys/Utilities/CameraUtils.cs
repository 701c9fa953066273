// Stand-in for the 3D renderer's camera helpers: view vectors back to camera angles.
using System;
using System.Windows.Media.Media3D;

namespace Ab3d.Utilities
{
	public static class CameraUtils
	{
		/// <summary>
		/// The heading, attitude and bank (degrees) that give these view and up directions, the
		/// inverse of TargetPositionCamera's mapping. Looking straight up or down, the bank is 0
		/// and the heading comes from the up direction.
		/// </summary>
		public static void CalculateCameraAngles(Vector3D upDirection, Vector3D lookDirection, out double heading, out double attitude, out double bank)
		{
			Vector3D look = lookDirection;
			look.Normalize();
			Vector3D up = upDirection - look * Vector3D.DotProduct(upDirection, look);

			double a = Math.Asin(Math.Max(-1.0, Math.Min(1.0, look.Y)));
			double h;
			double b = 0.0;
			if (Math.Cos(a) > 1e-9)
			{
				h = Math.Atan2(-look.X, -look.Z);
				Vector3D levelUp = new Vector3D(Math.Sin(a) * Math.Sin(h), Math.Cos(a), Math.Sin(a) * Math.Cos(h));
				Vector3D levelRight = new Vector3D(Math.Cos(h), 0.0, -Math.Sin(h));
				b = Math.Atan2(-Vector3D.DotProduct(up, levelRight), Vector3D.DotProduct(up, levelUp));
			}
			else
			{
				double sign = Math.Sign(look.Y);
				h = Math.Atan2(sign * up.X, sign * up.Z);
			}

			heading = h * 180.0 / Math.PI;
			attitude = a * 180.0 / Math.PI;
			bank = b * 180.0 / Math.PI;
		}
	}
}
