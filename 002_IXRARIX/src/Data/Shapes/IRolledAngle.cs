/*
 * Angle that adds two fillet radii, one at the leg junction and one at the leg ends, to the
 * dimensions it inherits from IAngle.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes {
	public interface IRolledAngle : IAngle, ICrossSectionProperties, IAnalysisBlob {

        /// <summary>
        /// Both fillet radii accept zero, which gives sharp corners, whereas thicknesses in these
        /// interfaces must be positive.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Radius of the fillet at the intersection of the legs, length units.")]
        [DisplayName("Center Fillet, r1")]
        [Category("Dimensions")]
        double CenterFillet { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Radius of the fillets at the ends of the legs, length units.")]
        [DisplayName("Edge Fillet, r2")]
        [Category("Dimensions")]
        double EdgeFillet { get; }
    }
}
