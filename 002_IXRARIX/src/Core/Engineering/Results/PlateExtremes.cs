/*
 * Finds the extreme results over the corners of a set of plates. Each plate's corner values make a
 * range that carries the plate's name, and those ranges are merged into one range per quantity.
 * Forces and global displacements come from the summary types, and the shortcut properties just
 * forward to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Extreme results over the corners of the given plates.
	/// </summary>
	public class PlateExtremes
	{
		public PlateExtremes(IEnumerable<IPlateResult> results)
		{
			// The results are enumerated more than once below, so they are first gathered into a
			// list.
			var list = results.ToList();
			GlobalForces = new PlateGlobalForceSummary(list.Select(r => new PlateGlobalForceSummary(r)));
			GlobalDisplacements = new GlobalDisplacementSummary(list);
			LocalDisplacements = Range(list, l => l[PlateDisplacement.LocalZ], ETUnit.LENGTH_SMALL_UNIT);
			BearingPressure = Range(list, l => l.BearingPressure, ETUnit.PRESSURE_UNIT);
		}

		public PlateGlobalForceSummary GlobalForces { get; }

		public GlobalDisplacementSummary GlobalDisplacements { get; }

		public ResultRange LocalDisplacements { get; }

		public ResultRange BearingPressure { get; }

		public ResultRange Bearing => BearingPressure;

		public ResultRange DisplacementZ => GlobalDisplacements.DZ;

		public ResultRange MomentX => GlobalForces.MomentX;

		public ResultRange MomentY => GlobalForces.MomentY;

		public ResultRange MomentXY => GlobalForces.MomentXY;

		public ResultRange ShearX => GlobalForces.ShearX;

		public ResultRange ShearY => GlobalForces.ShearY;

		internal static ResultRange Range(IEnumerable<IPlateResult> results, Func<IPlateResultLocation, double> value, ETUnit unit)
		{
			// A plate with no corners gives a null range, which ResultRange.Of skips; if no range
			// is left, the result is the zero range named "empty". For example, plate A with 5 and
			// 12 and plate B with 8 and 20 give 5 (A) to 20 (B).
			return ResultRange.Of(results.Select(r => ResultRange.Of(Corners(r).Select(value), unit, r.Plate.Name)), unit);
		}

		internal static IEnumerable<IPlateResultLocation> Corners(IPlateResult result)
		{
			// Each corner index from 0 up to NodeCount is cast to PlanarLocation to read that
			// corner's result.
			return Enumerable.Range(0, result.Plate.NodeCount).Select(i => result[(PlanarLocation)i]);
		}
	}
}
