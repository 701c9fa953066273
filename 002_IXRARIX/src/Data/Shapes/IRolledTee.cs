/*
 * Tee whose flange and web both taper. It supplies two flange thicknesses, two web thicknesses and
 * three fillet radii, and re-declares the single flange and web thicknesses as derived values.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IRolledTee : ITee, ICrossSectionProperties, IAnalysisBlob {
		/// <summary>
		/// Positive values. The flange is given at the center fillet and at its edge, and the web
		/// at its top and bottom, so each tapered part has two measured ends.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Flange thickness where the flange intersects the center fillet, length units.")]
		[DisplayName("Flange Thickness 1")]
		[Category("Dimensions")]
		double FlangeCenterThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Flange thickness at the edge, or where the flange intersects the flange fillet, length units.")]
		[DisplayName("Flange Thickness 2")]
		[Category("Dimensions")]
		double FlangeEdgeThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness at the top of the web, length units.")]
		[DisplayName("Web Thickness 1")]
		[Category("Dimensions")]
		double TopWebThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness at the bottom of the web, length units.")]
		[DisplayName("Web Thickness 2")]
		[Category("Dimensions")]
		double BottomWebThickness { get; }

		/// <summary>
		/// Re-declared into the derived category without units, hiding any same-named member from
		/// ITee. One public property on the implementing class satisfies both.
		/// </summary>
		[Category("Derived Dimensions")]
		double FlangeThickness { get; }

		/// <summary>
		/// Derived, like FlangeThickness, and based on the top and bottom web thicknesses rather
		/// than entered directly.
		/// </summary>
		[Category("Derived Dimensions")]
		double WebThickness { get; }

		/// <summary>
		/// All three fillet radii may be zero, giving sharp corners at the web-flange junction, at
		/// the flange end and at the web bottom.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the intersection of the flange and web, length units.")]
		[DisplayName("Center Fillet, r1")]
		[Category("Dimensions")]
		double CenterFillet { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the end of the flange, length units.")]
		[DisplayName("Flange Fillet, r2")]
		[Category("Dimensions")]
		double FlangeFillet { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the bottom of the web, length units.")]
		[DisplayName("Web Fillet, r3")]
		[Category("Dimensions")]
		double WebFillet { get; }
    }
}
