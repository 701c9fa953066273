using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
	/// <summary>
	/// The results of one load case.
	/// </summary>
	public abstract class ResultCase
	{
		private readonly Dictionary<Node, int> mNodeIndex;
		private readonly double[] mDisplacements;

		protected ResultCase(StaticLoadCase owner, double scale, Dictionary<Node, int> nodeIndex, double[] displacements,
			IReadOnlyList<PlateResult> plateResults, IReadOnlyList<MemberResult> memberResults, IReadOnlyList<SpringResult> springResults,
			StaticsCheck staticsCheck)
		{
			Owner = owner;
			Scale = scale;
			mNodeIndex = nodeIndex;
			mDisplacements = displacements;
			PlateResults = plateResults;
			MemberResults = memberResults;
			SpringResults = springResults;
			StaticsCheck = staticsCheck;
		}

		public StaticLoadCase Owner { get; }

		public string FullName => Owner.Name;

		/// <summary>
		/// The share of the load case the results carry: 1 when the analysis reached a valid
		/// state, 0 when it did not.
		/// </summary>
		public double Scale { get; }

		public abstract bool IsNonlinear { get; }

		public abstract bool IncludesGeometricK { get; }

		public bool IsEmpty => mDisplacements.Length == 0;

		public IReadOnlyList<PlateResult> PlateResults { get; }

		public IReadOnlyList<MemberResult> MemberResults { get; }

		public IReadOnlyList<SpringResult> SpringResults { get; }

		public StaticsCheck StaticsCheck { get; }

		public double Displacement(Node node, GlobalDOF dof) => mDisplacements[6 * mNodeIndex[node] + (int)dof];
	}
}
