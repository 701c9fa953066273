/*
 * Channel whose flange thickness varies. It supplies the thickness where the flange meets the
 * center fillet and at its edge, plus radii for both fillets.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IRolledChannel : IChannel, ICrossSectionProperties, IAnalysisBlob {

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness of the flange where the flange intersects the center fillet, length units.")]
		[DisplayName("Flange Thickness 1")]
		[Category("Dimensions")]
		double FlangeCenterThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness of the flange at the at the edge, or where the flange intersects the edge fillet, length units.")]
		[DisplayName("Flange Thickness 2")]
		[Category("Dimensions")]
		double FlangeEdgeThickness { get; }

		/// <summary>
		/// Re-declared without Units or Description and placed in the derived category, hiding
		/// IChannel.FlangeThickness. A single public property on the implementing class satisfies
		/// both.
		/// </summary>
		[Category("Derived Dimensions")]
		double FlangeThickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the intersection of the flange and web, length units.")]
		[DisplayName("Center Fillet, r1")]
		[Category("Dimensions")]
		double CenterFillet { get; }

		/// <summary>
		/// Like CenterFillet, this may be zero, while both flange thicknesses above must be
		/// positive.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		[Description("Radius of the fillet at the end of the flange, length units.")]
		[DisplayName("Edge Fillet, r2")]
		[Category("Dimensions")]
		double EdgeFillet { get; }
    }
}
