using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The outcome of a slab reinforcement design: the reinforcement found, or null with the
	/// closest one tried and why each location failed.
	/// </summary>
	public sealed class SlabDesignResult
	{
		private readonly ISlabReinforcement mClosest;
		private readonly IReadOnlyList<string> mLog;

		public SlabDesignResult(ISlabReinforcement reinforcement, ISlabReinforcement closest, IEnumerable<string> log)
		{
			Reinforcement = reinforcement;
			mClosest = closest;
			mLog = log.ToList();
		}

		/// <summary>
		/// Null when no pattern satisfies every check.
		/// </summary>
		public ISlabReinforcement Reinforcement { get; }

		public ISlabReinforcement Closest() => Reinforcement ?? mClosest;

		public string PrintLog(bool manual)
		{
			if (Reinforcement != null)
			{
				return null;
			}
			string head = manual ? "The specified reinforcement does not satisfy the design checks:" : "No bar pattern satisfies the design checks:";
			return head + "\n" + string.Join("\n", mLog.Distinct());
		}

		/// <summary>
		/// The failure met most often, or null.
		/// </summary>
		public string RepeatedError() => mLog.GroupBy(l => l).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
	}
}
