/*
 * Named section that combines analysis data with its outlines as arcs and polygons, and keeps a
 * separate geometry for drawing and a source.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes {
	public interface ISection : IAnalysisBlob, IShapeGeometry, IShapeArcs, IShapePolygons {

        ShapeSource Source { get; }

        IShapeGeometry DrawingGeometry { get; }

        string SectionName { get; }

        bool IsSameShape(ISection shape);
        ISection CloneIfMutable();
        
	}
}
