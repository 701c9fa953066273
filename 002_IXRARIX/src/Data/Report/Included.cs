/*
 * Selects which extreme results to include: both, one, both on a sign change, or extreme.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	public enum Included
	{
		MaxAndMin,
		Max,
		Min,
		MaxAndMinIfSignChanges,
		Extreme
	}
}
