using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Utilities
{
	/// <summary>
	/// Conversions between the framework's points and WPF's 3D points.
	/// </summary>
	public static class GeometryUtility
	{
		public static System.Windows.Media.Media3D.Point3D ToMediaPoint3D( this IPoint3D p )
		{
			return new System.Windows.Media.Media3D.Point3D( p.X, p.Y, p.Z );
		}

		public static Core.Geometry.Point3D ToIXRARIXPoint3D( this System.Windows.Media.Media3D.Point3D p )
		{
			return new Core.Geometry.Point3D( p.X, p.Y, p.Z );
		}
	}
}
