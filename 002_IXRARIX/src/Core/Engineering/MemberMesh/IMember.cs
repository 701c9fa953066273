using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// A straight member between two nodes, to be split where other nodes and members meet it.
	/// </summary>
	public interface IMember : IID
	{
		/// <summary>
		/// Whether the member takes a node where another such member crosses it.
		/// </summary>
		bool ConnectCrossings { get; }

		INode Node1 { get; }

		INode Node2 { get; }
	}
}
