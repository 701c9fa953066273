/*
 * Hollow circular section given by wall thickness and outer and inner diameters, plus a torsional
 * constant and a diameter-to-thickness ratio.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IPipe : ICrossSectionProperties, IAnalysisBlob {
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness of the wall, length units.")]
		[DisplayName("Thickness")]
		[Abbreviation("t")]
		[Category("Dimensions")]
		double Thickness { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[DisplayName("Outer Diameter")]
		[Description("Outside diameter, length units.")]
		[Abbreviation("do")]
		[Category("Dimensions")]
		double OuterDiameter { get; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[DisplayName("Inner Diameter")]
		[Description("Inside diameter, length units.")]
		[Abbreviation("di")]
		[Category("Dimensions")]
		double InnerDiameter { get; }

		/// <summary>
		/// Uses the section-modulus unit because it is a length cubed quantity, not length to the
		/// fourth like the inertias.
		/// </summary>
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Description("HSS torsional constant, relating to pure torsional shear stress (See AISC 360, section H3), length^3 units.")]
		[DisplayName("C")]
		[Category("Cross-Section Properties")]
		double C { get; }

		/// <summary>
		/// A unitless ratio. For example, a diameter of 10 with a thickness of 0.5 gives 20, and a
		/// larger value means a thinner wall.
		/// </summary>
		[Units(ETUnit.UNITLESS_UNIT)]
		[Description("Slenderness ratio, diameter / thickness")]
		[DisplayName("D/t")]
		[Category("Cross-Section Properties")]
		double D_t { get; }
    }
}
