using System.Collections.Generic;

namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// A closed plan outline through its corners (the last joins the first). Measures are taken in
	/// the XY plane; Area is signed, positive for counter-clockwise corners.
	/// </summary>
	public interface IPolygon3D : IBoundsProvider
	{
		IReadOnlyList<IPoint3D> CornerPoints { get; }
		int CornerCount { get; }
		IPoint3D Corner(int index);

		/// <summary>
		/// The sides in corner order, side i running from corner i to corner i + 1.
		/// </summary>
		IReadOnlyList<ILine3D> Sides { get; }
		ILine3D Side(int index);

		double Area { get; }
		IPoint3D Centroid { get; }
		double Perimeter { get; }
		double LongestSide { get; }
		bool HasClockwiseOrdering { get; }

		/// <summary>
		/// At least three corners that enclose an area.
		/// </summary>
		bool IsWellDefined { get; }

		/// <summary>
		/// True when the point is inside; a point within tolerance of a side counts as inside only
		/// when includeBoundary is set. A null tolerance takes one scaled to the polygon's size.
		/// </summary>
		bool IsPointContained(IPoint3D point, bool includeBoundary = true, double? tolerance = null);

		/// <summary>
		/// True when the point lies on a side (within the default tolerance of IsPointContained).
		/// </summary>
		bool IsPointOnBoundary(IPoint3D point);

		/// <summary>
		/// The points where the line crosses the sides, in the order of the sides; with
		/// withinSegment only the points between the line's ends, otherwise those of the infinite
		/// line.
		/// </summary>
		List<IPoint3D> GetAllBoundaryCrossings(ILine3D line, bool withinSegment);

		/// <summary>
		/// True when the two regions share area (touching sides or corners is no overlap).
		/// </summary>
		bool Overlaps(IPolygon3D other);

		/// <summary>
		/// The polygon scaled about its centroid by 1 - factor.
		/// </summary>
		IPolygon3D Shrink(double factor);
	}
}
