using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// What the member mesher works on: the nodes, the members and the plates (whose corner nodes
	/// count as nodes), and the distance within which a node is on a member.
	/// </summary>
	public class MemberMeshInput
	{
		public MemberMeshInput(IEnumerable<INode> nodes, IEnumerable<IMember> members, IEnumerable<IPlate> plates, double tolerance)
		{
			Nodes = nodes.ToList();
			Members = members.ToList();
			Plates = plates.ToList();
			Tolerance = tolerance;
		}

		public IReadOnlyList<INode> Nodes { get; }

		public IReadOnlyList<IMember> Members { get; }

		public IReadOnlyList<IPlate> Plates { get; }

		public double Tolerance { get; }
	}
}
