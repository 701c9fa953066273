using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.Engineering
{
	/// <summary>A material with a yield stress.</summary>
	public interface IYield
	{
		[Description("Yield stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fy { get; }
	}
}
