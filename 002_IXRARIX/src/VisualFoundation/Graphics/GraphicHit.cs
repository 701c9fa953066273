using System.Windows.Media.Media3D;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// One thing under the mouse: a visual (Shape) and where the ray met it, or the drawing plane
	/// with the grid point nearest the meeting point.
	/// </summary>
	public class GraphicHit
	{
		public GraphicHit(HitType type, Point3D pointHit, Point3D snappedPointHit, BaseVisual3D shape)
		{
			Type = type;
			PointHit = pointHit;
			SnappedPointHit = snappedPointHit;
			Shape = shape;
		}

		public HitType Type { get; }
		public Point3D PointHit { get; }
		public Point3D SnappedPointHit { get; }
		public BaseVisual3D Shape { get; }
	}
}
