/*
 * Declares the elastic, weight and thermal constants a material exposes, each tagged with a unit
 * kind and an allowed range.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IMaterial : IMeshMaterial
	{
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Modulus of elasticity" )]
		double E { get; }

		/// <summary>
		/// Poisson's ratio is the one member here given an explicit range, 0.0 to 1.0, rather than
		/// positive only.
		/// </summary>
		[Description( "Poisson's ratio" )]
		[Units( ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0 )]
		[DisplayName( "ν" )]
		double Nu { get; }

		[DisplayName( "γ" )]
		[Description( "Weight density" )]
		[Units( ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double Gamma { get; }

		[DisplayName( "α" )]
		[Description( "Coefficient of thermal expansion" )]
		[Units( ETUnit.THERMAL_COEFFICIENT_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double Alpha { get; }

		bool IsCustom { get; }
	}
}
