/*
 * Declares the base allowable stresses and the stability modulus inherited by ILumber, ITimber and
 * IPilesAndPoles, each tagged as a positive stress. Bending and shear carry a single value with no
 * axis split.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ISolidWood : IMaterial
	{
		/// <summary>
		/// Emin is used for stability checks, while E from IMaterial remains the general modulus.
		/// </summary>
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Modulus of elasticity for stability calculations" )]
		double Emin { get; }

		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description("Allowable tension stress")]
		double Ft { get; }

		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Allowable compression stress parallel to the grain" )]
		double Fc { get; }

		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Allowable bending stress" )]
		double Fb { get; }

		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Allowable shear stress" )]
		double Fv { get; }

		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Allowable compression stress perpendicular to the grain" )]
		double Fcp { get; }
	}
}
