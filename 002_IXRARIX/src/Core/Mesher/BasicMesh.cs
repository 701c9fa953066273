using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// A frozen mesh reduced to what drawing needs: the node points and each triangle as three
	/// indices into them.
	/// </summary>
	public class BasicMesh
	{
		private BasicMesh(Mesh mesh)
		{
			Nodes = mesh.Nodes;
			Elements = mesh.Elements.Select(e => e.CornerPoints.Select(n => n.Index).ToArray()).ToList();
			FirstElementBoundary = new Polygon3D(mesh.Elements[0].CornerPoints);
		}

		/// <summary>
		/// Null for a mesh that is not frozen or has no element.
		/// </summary>
		public static BasicMesh TryConstruct(Mesh mesh) =>
			mesh != null && mesh.IsFrozen && mesh.ElementCount > 0 ? new BasicMesh(mesh) : null;

		public IReadOnlyList<MeshNode> Nodes { get; }

		public IReadOnlyList<int[]> Elements { get; }

		/// <summary>
		/// The first triangle: its turning tells the turning of every triangle, and it lies inside
		/// the meshed piece.
		/// </summary>
		public IPolygon3D FirstElementBoundary { get; }
	}
}
