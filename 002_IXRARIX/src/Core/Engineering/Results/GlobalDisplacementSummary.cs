using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Extreme global Z displacement over the stations of members or the corners of plates.
	/// </summary>
	public class GlobalDisplacementSummary : ResultSummary
	{
		public GlobalDisplacementSummary(IEnumerable<IMemberResult> results)
		{
			DZ = MemberForceSummary.Range(results.ToList(), MemberDisplacement.GlobalDZ, ETUnit.LENGTH_SMALL_UNIT);
		}

		public GlobalDisplacementSummary(IEnumerable<IPlateResult> results)
		{
			DZ = PlateExtremes.Range(results, l => l[PlateDisplacement.GlobalZ], ETUnit.LENGTH_SMALL_UNIT);
		}

		public ResultRange DZ { get; }
	}
}
