/*
 * Double angle that adds a center and an edge fillet radius to the thickness and spacing it
 * inherits from IDoubleAngle.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes {
	public interface IRolledDoubleAngle : IDoubleAngle, ICrossSectionProperties, IAnalysisBlob {

        /// <summary>
        /// Both radii accept zero, giving sharp corners. Spacing inherited from IDoubleAngle may
        /// also be zero.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Radius of the fillet at the intersection of the legs, length units.")]
        [DisplayName("Center Fillet, r1")]
        [Category("Dimensions")]
        double CenterFillet { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Radius of the fillets at the ends of the legs, length units. ")]
        [DisplayName("Edge Fillet, r2")]
        [Category("Dimensions")]
        double EdgeFillet { get; }
    }
}
