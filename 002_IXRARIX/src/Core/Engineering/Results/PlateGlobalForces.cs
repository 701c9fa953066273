/*
 * Gives each plate bending force its unit: the shears use the linear force unit, and every other
 * force uses the linear moment unit.
 */
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	public static class PlateGlobalForces
	{
		public static ETUnit Unit(this PlateGlobalForce force)
		{
			return force == PlateGlobalForce.ShearX || force == PlateGlobalForce.ShearY ? ETUnit.LINEAR_FORCE_UNIT : ETUnit.LINEAR_MOMENT_UNIT;
		}
	}
}
