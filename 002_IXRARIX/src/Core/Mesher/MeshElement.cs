using System.Collections.Generic;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// A mesh triangle. OwnerID is the ID of the mesh area it lies in; Mark is that area's place in
	/// the list the mesher was given.
	/// </summary>
	public class MeshElement
	{
		public MeshElement(int ownerID, int mark, IReadOnlyList<MeshNode> cornerPoints)
		{
			OwnerID = ownerID;
			Mark = mark;
			CornerPoints = cornerPoints;
		}

		public int OwnerID { get; }

		public int Mark { get; }

		public IReadOnlyList<MeshNode> CornerPoints { get; }
	}
}
