/*
 * Wraps a plate's geometry with its ID and concrete for design, and implements IPlate from that
 * geometry. Thickness and corners are read through the geometry on each call.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// A plate of the slab to design: its ID, concrete, corners and thickness.
	/// </summary>
	public sealed class DesignPlate : IPlate
	{
		private readonly PlateGeometry mGeometry;

		public DesignPlate(int id, Data.Materials.Concrete concrete, PlateGeometry geometry)
		{
			Debugging.AssertObject(concrete, "concrete sent to DesignPlate");
			Debugging.AssertObject(geometry, "geometry sent to DesignPlate");
			ID = id;
			Concrete = concrete;
			mGeometry = geometry;
		}

		public int ID { get; }

		public Data.Materials.Concrete Concrete { get; }

		public double Thickness => mGeometry.Thickness;

		public IReadOnlyList<IPoint3D> CornerPoints => mGeometry.Corners;

		public int NodeCount() => mGeometry.Corners.Count;

		/// <summary>
		/// Exactly three corners means a triangle; any other count does not.
		/// </summary>
		public bool IsATriangle() => NodeCount() == 3;

		string IPlate.Name => mGeometry.Name;

		int IPlate.NodeCount => NodeCount();

		/// <summary>
		/// The centroid is the plain average of the corners, built anew on each read; for example,
		/// corners (0,0), (2,0), (2,2) and (0,2) give (1,1).
		/// </summary>
		IPoint3D IPlate.Centroid => new Point3D(CornerPoints.Average(p => p.X), CornerPoints.Average(p => p.Y), CornerPoints.Average(p => p.Z));
	}
}
