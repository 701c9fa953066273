using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// The drawn form of a section, centred on its centroid.
	/// </summary>
	public interface IShapeGeometry : IShapeArcs, IShapePolygons
	{
		/// <summary>
		/// Every outline polygon followed by every hole polygon.
		/// </summary>
		IEnumerable<IPolygon3D> AllPolygons();
	}
}
