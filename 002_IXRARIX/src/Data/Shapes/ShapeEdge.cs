using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// A straight edge of a section outline, from one corner to the next.
	/// </summary>
	public sealed class ShapeEdge : IArc2D
	{
		public ShapeEdge( IPoint3D start, IPoint3D end )
		{
			Start = start;
			End = end;
		}

		public IPoint3D Start { get; }
		public IPoint3D End { get; }
	}
}
