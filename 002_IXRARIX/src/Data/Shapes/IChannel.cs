/*
 * Read-only contract for a channel section that adds web and flange thicknesses, two optional
 * warping values and a derived design distance to the shared section properties. Each member
 * carries attributes giving its category, display name, description and unit.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IChannel : ICrossSectionProperties, IAnalysisBlob {
		[Abbreviation("tw")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Dimensions")]
		[Description("Thickness of the web, length units.")]
		[DisplayName("Web Thickness")]
		double WebThickness { get; }

		/// <summary>
		/// The flange is reduced here to a single average value. IRolledChannel re-declares this
		/// property and adds the thicknesses at the fillet and at the edge.
		/// </summary>
		[Description("Average thickness of the flange, length units.")]
		[Abbreviation("tf")]
		[Category("Dimensions")]
		[DisplayName("Flange Thickness")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double FlangeThickness { get; }

		/// <summary>
		/// This value and SwMax are nullable, unlike the dimensions, so callers must handle a
		/// missing value.
		/// </summary>
		[DisplayName("Wno")]
		[Description("Maximum value of the normalized warping function (see AISC Design Guide 9), length^2 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.AREA_SMALL_UNIT)]
		double? Wno { get; }

		[DisplayName("SwMax")]
		[Description("Maximum value of the warping statical moment function (see AISC Design Guide 9), length^4 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.INERTIA_UNIT)]
		double? SwMax { get; }

		[DisplayName("kdes")]
		[Category("Derived Dimensions")]
		[Description("Design distance from the outer face of the flange to the intersection of the web and fillet, length units.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		double Kdes { get; }
    }
}
