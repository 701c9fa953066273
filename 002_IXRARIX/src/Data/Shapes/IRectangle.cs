/*
 * Rectangular section that adds only the IsSquare flag to the shared section properties.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes { 
	public interface IRectangle : ICrossSectionProperties, IAnalysisBlob {
        bool IsSquare { get; }
    }
}
