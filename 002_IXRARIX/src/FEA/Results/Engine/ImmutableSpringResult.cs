using IXRARIX.Core.Engineering;

namespace IXRARIX.FEA.Results.Engine
{
	public class ImmutableSpringResult
	{
		private readonly double[] mDisplacements;

		/// <summary>
		/// The spring's force (tension positive) and its node's six global displacements.
		/// </summary>
		public ImmutableSpringResult(double localForce, double[] displacements)
		{
			LocalForce = localForce;
			mDisplacements = (double[])displacements.Clone();
		}

		public double LocalForce { get; }

		public double Displacement(GlobalDOF dof) => mDisplacements[(int)dof];
	}
}
