/*
 * Two angles placed back to back, adding leg thickness and the gap between them to the shared
 * section properties.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes {
	public interface IDoubleAngle : ICrossSectionProperties, IAnalysisBlob {

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Thickness of the legs, length units.")]
        [DisplayName("Thickness")]
        [Category("Dimensions")]
        double Thickness { get; }

        /// <summary>
        /// May be zero, unlike Thickness, so legs touching back to back are valid.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Spacing between back-to-back legs, length units. ")]
        [DisplayName("Spacing")]
        [Category("Dimensions")]
        double Spacing { get; }
    }
}
