/*
 * Gives I-shaped sections their flange and web thicknesses, each with attributes for its unit
 * type, range, description, abbreviation, display name and category.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Doubly symmetric I-shape of two equal flanges and a web.
	/// </summary>
	public interface I_IShape : ICrossSectionProperties, IAnalysisBlob
	{
		/// <summary>
		/// Both thicknesses are small lengths that must be positive.
		/// </summary>
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Thickness of the flanges, length units." )]
		[Abbreviation( "tf" )]
		[DisplayName( "Flange Thickness" )]
		[Category( "Dimensions" )]
		double FlangeThickness { get; }

		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Thickness of the web, length units." )]
		[Abbreviation( "tw" )]
		[DisplayName( "Web Thickness" )]
		[Category( "Dimensions" )]
		double WebThickness { get; }
	}
}
