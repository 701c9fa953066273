/*
 * Hands out a section's outline and hole polygons as new copies moved by a fixed offset, with x
 * negated first when mirrored; counts pass through unchanged.
 */
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Shapes;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A section's drawing outlines and holes, moved by an offset and, when mirrored, turned over
	/// about the section's y axis.
	/// </summary>
	public class GraphicGeometry
	{
		private readonly IShapeGeometry mGeometry;
		private readonly double mOffsetX;
		private readonly double mOffsetY;
		private readonly bool mMirror;

		public GraphicGeometry(IShapeGeometry geometry, double offsetX, double offsetY, bool mirror)
		{
			mGeometry = geometry;
			mOffsetX = offsetX;
			mOffsetY = offsetY;
			mMirror = mirror;
		}

		public int Outlines => mGeometry.Outlines;
		public int Holes => mGeometry.Holes;

		public IPolygon3D OutlinePolygon(int index) => Place(mGeometry.OutlinePolygon(index));

		public IPolygon3D HolePolygon(int index) => Place(mGeometry.HolePolygon(index));

		private IPolygon3D Place(IPolygon3D polygon)
		{
			// Mirroring negates x before the offset is added, so it turns about the section's own
			// y axis: x = 2 with offset 10 lands at 8.
			var corners = polygon.CornerPoints.Select(p => (IPoint3D)new Point3D((mMirror ? -p.X : p.X) + mOffsetX, p.Y + mOffsetY, p.Z));
			var placed = new Polygon3D(corners);
			// Negating x flips the winding of the corner order, so the mirrored copy has its
			// corners reversed.
			if (mMirror)
				placed.ReverseCorners();
			return placed;
		}
	}
}
