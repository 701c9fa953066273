using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// Nodes and triangles of a mesh. It is built by AddVertex and AddTriangle and then frozen;
	/// a frozen mesh no longer changes, so it can be shared between threads.
	/// </summary>
	public class Mesh
	{
		private readonly List<MeshNode> mNodes = new List<MeshNode>();
		private readonly List<MeshElement> mElements = new List<MeshElement>();

		public IReadOnlyList<MeshNode> Nodes => mNodes;

		public IReadOnlyList<MeshElement> Elements => mElements;

		public int ElementCount => mElements.Count;

		public bool IsFrozen { get; private set; }

		public void Freeze() => IsFrozen = true;

		/// <summary>
		/// Adds a node; its index is the count of nodes before it.
		/// </summary>
		public MeshNode AddVertex(int mark, double x, double y, double z)
		{
			CheckNotFrozen();
			var node = new MeshNode(mNodes.Count, mark, x, y, z);
			mNodes.Add(node);
			return node;
		}

		public MeshElement AddTriangle(int ownerID, int mark, int node1, int node2, int node3)
		{
			CheckNotFrozen();
			var element = new MeshElement(ownerID, mark, new[] { mNodes[node1], mNodes[node2], mNodes[node3] });
			mElements.Add(element);
			return element;
		}

		private void CheckNotFrozen()
		{
			if (IsFrozen)
				throw new IXRARIXException("A frozen mesh cannot be changed.");
		}
	}
}
