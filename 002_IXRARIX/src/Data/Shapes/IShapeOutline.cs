/*
 * Counts of outline parts and hole parts, which IShapeArcs and IShapePolygons index by part
 * number.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes { 
	public interface IShapeOutline {

        int Outlines { get; }
        int Holes { get; }

	}
}
