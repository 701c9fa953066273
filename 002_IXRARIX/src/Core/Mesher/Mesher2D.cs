using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using System.Linq;
using NetTopologySuite.Triangulate;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// The plain triangulation of one plan area less its holes, with no points added inside: for
	/// drawing the area.
	/// </summary>
	public static class Mesher2D
	{
		/// <returns>False, with a null mesh, when the area gives no triangle.</returns>
		public static bool Mesh(MeshArea area, out Mesh mesh)
		{
			mesh = null;
			var z = area.Boundary.CornerPoints.First().Z;
			var region = new PlanarMesher.Region
			{
				Outer = area.Boundary.CornerPoints.Select(p => new PlanarMesher.Vec(p.X, p.Y)).ToList(),
				Holes = area.Holes.Select(h => h.CornerPoints.Select(p => new PlanarMesher.Vec(p.X, p.Y)).ToList()).ToList()
			};
			var extent = area.AllPoints.Max(p => System.Math.Max(System.Math.Abs(p.X), System.Math.Abs(p.Y)));
			var mesher = new PlanarMesher(new[] { region }, 0.0, extent);
			try
			{
				if (!mesher.Run(false, null, null))
					return false;
			}
			catch (ConstraintEnforcementException)
			{
				return false;
			}
			mesh = Mesher3D.ToMesh(mesher, v => new Point3D(v.X, v.Y, z), r => area.ID);
			return true;
		}
	}
}
