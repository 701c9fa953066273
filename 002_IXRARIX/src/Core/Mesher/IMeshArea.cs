using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// A plane region: an outline less its holes.
	/// </summary>
	public interface IMeshArea
	{
		IPolygon3D Boundary { get; }

		IReadOnlyList<IPolygon3D> Holes { get; }

		/// <summary>
		/// The corners of the outline, then those of each hole.
		/// </summary>
		IEnumerable<IPoint3D> AllPoints { get; }
	}
}
