using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Plates.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	public sealed class ConcretePlateCheck : PlateCheck
	{
		public ConcretePlateCheck(int plateID, IEnumerable<CheckResult> checks)
			: base(plateID, checks)
		{
		}

		/// <summary>
		/// The minimum steel check of a face (positive bending: bottom) and direction, or null.
		/// </summary>
		public MinimumSteelCheckResult MinSteelCheck(bool isPositive, bool isX) =>
			Checks.OfType<MinimumSteelCheckResult>().FirstOrDefault(c => c.IsPositive == isPositive && c.IsXDirection == isX);
	}
}
