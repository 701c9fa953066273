using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Engineering.MemberMesh;

namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// A copy of a plate's corners, in node order, tagged with the ID of the plate, for load
	/// generation on worker threads.
	/// </summary>
	public class IDPlate
	{
		public IDPlate(IPlate plate, int id)
		{
			ID = id;
			Corners = plate.Nodes.Select(p => (IPoint3D)new Point3D(p.X, p.Y, p.Z)).ToList();
		}

		public int ID { get; }

		public IReadOnlyList<IPoint3D> Corners { get; }
	}
}
