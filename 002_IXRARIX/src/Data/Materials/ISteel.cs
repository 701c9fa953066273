/*
 * Steel material adding ultimate stress, yield stress and an ASTM designation to the general
 * material constants, and also taking on IYield.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ISteel : IMaterial, IYield
	{
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Ultimate stress" )]
		double Fu { get; }

		[Description( "Yield stress" )]
		[Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double Fy { get; }

		[DisplayName( "ASTM Designation" )]
		string ASTMDesignation { get; }
	}
}
