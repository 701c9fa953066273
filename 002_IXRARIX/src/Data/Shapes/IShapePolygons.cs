/*
 * Polygon form of each outline and hole, selected by part number.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes { 
	public interface IShapePolygons : IShapeOutline {
		IPolygon3D OutlinePolygon(int partNumber);
		IPolygon3D HolePolygon(int partNumber);
    }
}
