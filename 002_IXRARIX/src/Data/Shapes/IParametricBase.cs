/*
 * Section that can produce a BaseParametricShape copy of itself through CloneAsParametric.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes {
	public interface IParametricBase : ISection, IShapeGeometry {
		BaseParametricShape CloneAsParametric();
	}
}
