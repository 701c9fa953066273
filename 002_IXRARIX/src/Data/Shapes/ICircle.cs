/*
 * Circular section whose one input dimension is the diameter, on top of the shared section
 * properties.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface ICircle : ICrossSectionProperties, IAnalysisBlob {
		/// <summary>
		/// Re-declared with new to move Depth and Width into the derived category. One public
		/// property on an implementing class satisfies both this member and the inherited one.
		/// </summary>
		[Category("Derived Dimensions")]
		new double Depth { get; }

		[Category("Derived Dimensions")]
		new double Width { get; }

		[Category("Dimensions")]
		[Abbreviation("d")]
		[Description("Diameter of the circular section, length units.")]
		[DisplayName("Diameter")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Diameter { get; }
    }
}
