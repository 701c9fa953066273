/*
 * Rectangular tube with rounded corners, adding inside and outside corner radii to
 * IRectangularTube.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IRolledRectangularTube : IRectangularTube, ICrossSectionProperties, IAnalysisBlob {
		/// <summary>
		/// Both radii may be zero, giving square corners, while the wall Thickness inherited from
		/// IRectangularTube must be positive.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the inside corner fillets, length units.")]
		[DisplayName("Inside Fillet, r1")]
		[Category("Dimensions")]
		double InsideFillet { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the outside corner fillets, length units.")]
		[DisplayName("Outside Fillet, r2")]
		[Category("Dimensions")]
		double OutsideFillet { get; }
    }
}
