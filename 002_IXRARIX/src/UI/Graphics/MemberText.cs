using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A member's label, placed at the middle of its centre line and written along it.
	/// </summary>
	public class MemberText : GraphicText
	{
		public MemberText(ILine3D centerLine)
		{
			IPoint3D s = centerLine.StartPoint;
			IPoint3D e = centerLine.EndPoint;
			Location3D = new System.Windows.Media.Media3D.Point3D((s.X + e.X) / 2.0, (s.Y + e.Y) / 2.0, (s.Z + e.Z) / 2.0);
			Vector = new Core.Geometry.Vector3D(e.X - s.X, e.Y - s.Y, e.Z - s.Z);
		}
	}
}
