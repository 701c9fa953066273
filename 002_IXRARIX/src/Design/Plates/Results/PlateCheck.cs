/*
 * Holds one plate's ID with its check results, which are copied once into an immutable array so
 * later changes to the given sequence do not reach Checks.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Design.Plates.Results
{
	/// <summary>
	/// Every check of one plate.
	/// </summary>
	public class PlateCheck
	{
		public PlateCheck(int plateID, IEnumerable<CheckResult> checks)
		{
			PlateID = plateID;
			Checks = checks.ToImmutableArray();
		}

		public int PlateID { get; }

		public IReadOnlyList<CheckResult> Checks { get; }
	}
}
