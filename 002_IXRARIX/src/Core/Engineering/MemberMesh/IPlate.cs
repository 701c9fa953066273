using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// A plate whose corner nodes split the members they lie on.
	/// </summary>
	public interface IPlate
	{
		IEnumerable<INode> Nodes { get; }
	}
}
