using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// One-way shear on the X face (IsXDirection, spanning along X) or the Y face of a slab.
	/// </summary>
	public sealed class ConcreteShearCheckResult : CheckResult
	{
		public ConcreteShearCheckResult(CheckPoint point, CheckUnity unity, bool isXDirection)
			: base("Shear", point, unity)
		{
			IsXDirection = isXDirection;
		}

		public bool IsXDirection { get; }
	}
}
