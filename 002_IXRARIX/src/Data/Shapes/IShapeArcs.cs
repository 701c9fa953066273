/*
 * Boundaries of each outline and hole as arcs, selected by part number within the counts from
 * IShapeOutline.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using System.Collections.Generic;

namespace IXRARIX.Data.Shapes { 
	public interface IShapeArcs : IShapeOutline {
		IEnumerable<IArc2D> Outline(int partNumber);
		IEnumerable<IArc2D> Hole(int partNumber);
    }
}
