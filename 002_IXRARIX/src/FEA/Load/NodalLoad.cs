using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Load
{
	/// <summary>
	/// A force or moment at a node along one global degree of freedom.
	/// </summary>
	public class NodalLoad
	{
		public NodalLoad(string name, Node node, double magnitude, GlobalDOF dof)
		{
			Name = name;
			Node = node;
			Magnitude = magnitude;
			DOF = dof;
		}

		public string Name { get; }

		public Node Node { get; }

		public double Magnitude { get; }

		public GlobalDOF DOF { get; }

		/// <summary>
		/// The service case the load comes from.
		/// </summary>
		public CombinationCase CaseInfo { get; set; }
	}
}
