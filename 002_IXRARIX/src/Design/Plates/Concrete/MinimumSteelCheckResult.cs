using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The minimum steel of one face and direction of a plate: the unity's demand is the least
	/// area per unit width, its capacity the area provided.
	/// </summary>
	public sealed class MinimumSteelCheckResult : CheckResult
	{
		public MinimumSteelCheckResult(CheckUnity unity, bool isPositive, bool isXDirection)
			: base("Minimum Steel", null, unity)
		{
			IsPositive = isPositive;
			IsXDirection = isXDirection;
		}

		public bool IsPositive { get; }

		public bool IsXDirection { get; }
	}
}
