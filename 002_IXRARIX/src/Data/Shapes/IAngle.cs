/*
 * Angle shape that combines both cross-section interfaces with a leg thickness and two derived
 * values, kdes and the major-axis mono-symmetry factor, under the Dimensions and Derived
 * Dimensions categories.
 */
using System.ComponentModel;
using IXRARIX.Data.Report;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;

namespace IXRARIX.Data.Shapes
{
	public interface IAngle : ICrossSectionProperties, IAnalysisBlob
	{
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[DisplayName( "Thickness" )]
		[Abbreviation( "t" )]
		[Category( "Dimensions" )]
		[Description( "Thickness of the legs, length units." )]
		double Thickness { get; }

		/// <summary>
		/// Unlike Thickness, kdes and Beta1 set no range in their Units attributes.
		/// </summary>
		[Category( "Derived Dimensions" )]
		[DisplayName( "kdes" )]
		[Units( ETUnit.LENGTH_SMALL_UNIT )]
		[Description( "Design distance from the bottom surface of the horizontal leg to the intersection of the vertical leg and center fillet, length units." )]
		double Kdes { get; }

		[Category( "Derived Dimensions" )]
		[DisplayName( "Β1" )]
		[Units( ETUnit.LENGTH_SMALL_UNIT )]
		[Description( "Mono-Symmetry factor about major principal axis." )]
		double Beta1 { get; }
	}
}
