/*
 * I-shape with a varying flange thickness. It adds the thickness at the center fillet and at the
 * edge, plus the two fillet radii, to I_IShape.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes {
	public interface IRolledIShape : I_IShape, ICrossSectionProperties, IAnalysisBlob {
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Flange thickness where the flange intersects the center fillet, length units.")]
		[DisplayName("Flange Thickness 1")]
		[Category("Dimensions")]
		double FlangeCenterThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Flange thickness at the edge, or where the flange intersects the edge fillet, length units.")]
		[DisplayName("Flange Thickness 2")]
		[Category("Dimensions")]
		double FlangeEdgeThickness { get; }

		/// <summary>
		/// Re-declared into the derived category without units, hiding any FlangeThickness
		/// inherited from I_IShape. One public property on the implementing class satisfies both.
		/// </summary>
		[Category("Derived Dimensions")]
		double FlangeThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the intersection of the flange and web, length units.")]
		[DisplayName("Center Fillet, r1")]
		[Category("Dimensions")]
		double CenterFillet { get; }

		/// <summary>
		/// May be zero, like CenterFillet, whereas both flange thicknesses must be positive.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the end of the flange, length units.")]
		[DisplayName("Edge Fillet, r2")]
		[Category("Dimensions")]
		double EdgeFillet { get; }
    }
}
