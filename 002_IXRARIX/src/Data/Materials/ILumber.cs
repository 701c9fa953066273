/*
 * Describes sawn lumber as solid wood identified by species, grade and grading procedure, along
 * with the element sizes its values cover.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ILumber : ISolidWood
	{
		string Species { get; }
		string Grade { get; }

		[DisplayName( "Grade Type" )]
		[Description( "The procedure used to grade the material." )]
		string GradeType { get; }

		/// <summary>
		/// Per the descriptions, an element is valid only when its depth lies within Dmin to Dmax
		/// and its thickness within Tmin to Tmax, all positive small lengths.
		/// </summary>
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Minimum valid element Depth (Width)" )]
		double Dmin { get; }

		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Maximum valid element Depth (Width)" )]
		double Dmax { get; }

		[Description( "Minimum valid element thickness" )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double Tmin { get; }

		[Description( "Maximum valid element thickness" )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double Tmax { get; }
	}
}
