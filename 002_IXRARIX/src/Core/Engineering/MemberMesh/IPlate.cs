using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// A plate whose corner nodes split the members they lie on.
	/// </summary>
	public interface IPlate
	{
		/// <summary>
		/// The corner nodes in the plate's node order.
		/// </summary>
		IEnumerable<INode> Nodes { get; }
	}
}
