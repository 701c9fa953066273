using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A length to dimension, from Start to End, drawn off to the side Direction points to. Every
	/// dimension made since the column lines were last dimensioned is kept in CurrentLines, so
	/// overlapping ones can be told apart.
	/// </summary>
	public class DimensionLine
	{
		private static readonly List<DimensionLine> sCurrentLines = new List<DimensionLine>();

		public DimensionLine(IPoint3D start, IPoint3D end, IVector3D direction)
		{
			Start = start;
			End = end;
			Direction = direction;
			sCurrentLines.Add(this);
		}

		public IPoint3D Start { get; }
		public IPoint3D End { get; }
		public IVector3D Direction { get; }

		public static IEnumerable<DimensionLine> CurrentLines => sCurrentLines;

		internal static void ClearCurrentLines()
		{
			sCurrentLines.Clear();
		}
	}
}
