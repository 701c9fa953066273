/*
 * Hollow rectangular section with one wall thickness, a torsional constant, and one slenderness
 * ratio per wall direction.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IRectangularTube : ICrossSectionProperties, IAnalysisBlob {
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness of the wall, length units.")]
		[DisplayName("Thickness")]
		[Abbreviation("t")]
		[Category("Dimensions")]
		double Thickness { get; }

		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Description("HSS torsional constant, relating to pure torsional shear stress (See AISC 360 H3), length^3 units.")]
		[DisplayName("C")]
		[Category("Cross-Section Properties")]
		double C { get; }

		/// <summary>
		/// Horizontal clear distance divided by Thickness, so 8 over 0.5 gives 16. Ht_t is the same
		/// ratio for the vertical clear distance.
		/// </summary>
		[Units(ETUnit.UNITLESS_UNIT)]
		[Description("Slenderness ratio for horizontal clear distance, unitless.")]
		[DisplayName("b/t")]
		[Category("Cross-Section Properties")]
		double B_t { get; }
		
		[Units(ETUnit.UNITLESS_UNIT)]
		[Description("Slenderness ratio for vertical clear distance, unitless.")]
		[DisplayName("h/t")]
		[Category("Cross-Section Properties")]
		double Ht_t { get; }
    }
}
