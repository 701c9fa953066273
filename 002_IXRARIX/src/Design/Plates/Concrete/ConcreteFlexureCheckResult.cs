/*
 * One flexure check at a point, keeping its FlexureDetails. The minimum steel check reads the face
 * and direction flags through this result to pick the flexure results of its own face and
 * direction.
 */
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	public sealed class ConcreteFlexureCheckResult : CheckResult
	{
		public ConcreteFlexureCheckResult(CheckPoint point, CheckUnity unity, FlexureDetails details)
			: base("Flexure", point, unity)
		{
			Details = details;
		}

		public FlexureDetails Details { get; }

		public bool IsPositiveM => Details.IsPositiveMoment;

		public bool IsXDirection => Details.IsXDirection;
	}
}
