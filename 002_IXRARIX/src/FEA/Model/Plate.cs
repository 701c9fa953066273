using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// A flat 3- or 4-node plate that bends (discrete Kirchhoff) and stretches in its plane; a
	/// membrane-only plate does not bend.
	/// </summary>
	public class Plate : FEAObject, IPlate
	{
		private readonly ImmutableArray<Node> mNodes;

		public Plate(string name, IEnumerable<Node> nodes, double thickness, Material material, bool membraneOnly)
			: base(name)
		{
			mNodes = nodes.ToImmutableArray();
			Thickness = thickness;
			Material = material;
			MembraneOnly = membraneOnly;
		}

		public IReadOnlyList<Node> Nodes => mNodes;

		public int NodeCount => mNodes.Length;

		public Node Node(int index) => mNodes[index];

		public double Thickness { get; }

		public Material Material { get; }

		public bool MembraneOnly { get; }

		public string Name => ProductID;

		public IPoint3D Centroid => new ImmutablePoint3D(mNodes.Average(n => n.X), mNodes.Average(n => n.Y), mNodes.Average(n => n.Z));
	}
}
