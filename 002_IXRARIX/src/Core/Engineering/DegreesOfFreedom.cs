using System.Collections.Generic;

namespace IXRARIX.Core.Engineering
{
	public static class DegreesOfFreedom
	{
		/// <summary>All six, in the order DX, DY, DZ, RX, RY, RZ.</summary>
		public static IReadOnlyList<GlobalDOF> DOFs { get; } = new[] { GlobalDOF.DX, GlobalDOF.DY, GlobalDOF.DZ, GlobalDOF.RX, GlobalDOF.RY, GlobalDOF.RZ };

		public static bool IsRotation(GlobalDOF dof)
		{
			return dof == GlobalDOF.RX || dof == GlobalDOF.RY || dof == GlobalDOF.RZ;
		}
	}
}
