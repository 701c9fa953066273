using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;

namespace IXRARIX.FEA.Results
{
	/// <summary>
	/// The sums of the applied loads and of the reactions of a load case along each global
	/// degree of freedom (moments about the global origin). In equilibrium they cancel.
	/// </summary>
	public class StaticsCheck
	{
		private readonly double[] mApplied;
		private readonly double[] mReaction;

		public StaticsCheck(IEnumerable<double> applied, IEnumerable<double> reaction)
		{
			mApplied = applied.ToArray();
			mReaction = reaction.ToArray();
		}

		public double Applied(GlobalDOF dof) => mApplied[(int)dof];

		public double Reaction(GlobalDOF dof) => mReaction[(int)dof];

		public double Balance(GlobalDOF dof) => Applied(dof) + Reaction(dof);

		/// <summary>
		/// The balance as a percentage of the larger of the applied sum and the reaction; zero
		/// when both are nil beside the case's largest sum, as the solve's round-off is.
		/// </summary>
		public double PercentError(GlobalDOF dof)
		{
			double scale = Math.Max(Math.Abs(Applied(dof)), Math.Abs(Reaction(dof)));
			double largest = mApplied.Concat(mReaction).Max(Math.Abs);
			return scale > 1e-9 * Math.Max(largest, 1.0) ? 100.0 * Math.Abs(Balance(dof)) / scale : 0.0;
		}
	}
}
