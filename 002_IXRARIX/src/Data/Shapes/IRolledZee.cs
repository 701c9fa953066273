/*
 * Zee section that adds a web-flange fillet radius and a flange-end fillet radius to the
 * dimensions from IZee.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IRolledZee : IZee, ICrossSectionProperties, IAnalysisBlob {
		/// <summary>
		/// Both radii may be zero, which gives sharp corners.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the intersection of the flange and web, length units.")]
		[DisplayName("Center Fillet, r1")]
		[Category("Dimensions")]
		double CenterFillet { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the end of the flange, length units.")]
		[DisplayName("Edge Fillet, r2")]
		[Category("Dimensions")]
		double EdgeFillet { get; }
    }
}
