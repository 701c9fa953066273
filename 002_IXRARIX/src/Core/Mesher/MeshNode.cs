using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// A mesh vertex. Mark tells where it came from: 1 on an area outline or hole, 2 on a member
	/// line, 4 a fixed point, or'ed together; 0 for a point the mesher placed freely.
	/// </summary>
	public class MeshNode : IPoint3D
	{
		public MeshNode(int index, int mark, double x, double y, double z)
		{
			Index = index;
			Mark = mark;
			X = x;
			Y = y;
			Z = z;
		}

		public int Index { get; }

		public int Mark { get; }

		public double X { get; }

		public double Y { get; }

		public double Z { get; }
	}
}
