using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.TwoD
{
	/// <summary>
	/// What builds areas out of shared vertices, as a change is made.
	/// </summary>
	public interface IAreaCreationObserver
	{
		/// <summary>
		/// The vertex at the point, made if there is none.
		/// </summary>
		IVertex AddVertex(IPoint3D pt, IChange c);

		/// <summary>
		/// Adds the polygon as a hole area.
		/// </summary>
		void AddHoleToBoundary(IPolygon3D hole, IChange c);
	}
}
