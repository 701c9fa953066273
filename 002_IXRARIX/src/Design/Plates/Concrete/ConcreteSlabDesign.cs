/*
 * DesignReinforcement seeds every face and direction with its smallest bar pattern, then runs
 * passes in which Choose settles one location at a time; WithBars returns the set that is kept.
 * Choose tries each candidate by building a ConcreteSlabCheckProcess with the trial bars and
 * running only that location's checks, while the other locations keep their current bars. Passes
 * end when one changes nothing or after MaxPasses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Chooses slab bars from the given patterns: for each face and direction, the pattern of least
	/// area per unit width whose flexure, bar spacing and minimum steel checks pass at every point;
	/// where shear then fails, a larger pattern that makes it pass if there is one. The choice of one
	/// direction changes the depth of the other (bar layers), so the choice repeats until it settles.
	/// </summary>
	public static class ConcreteSlabDesign
	{
		/// <summary>
		/// Bounds the passes: if bars still change in the tenth pass, the loop ends anyway and
		/// returns the bars of that pass.
		/// </summary>
		private const int MaxPasses = 10;

		public static SlabDesignResult DesignReinforcement(DesignPlate plate, ConcreteSlabParameters parameters, PlateDemandSet demands, OptimizationSets barPatterns,
			EventTaskProgress progress, CancellationToken cancel)
		{
			Debugging.AssertObject(parameters?.Reinforcement, "reinforcement sent to DesignReinforcement");
			var reinforcement = parameters.Reinforcement;
			bool oneLayer = reinforcement.IsSingleMat;
			// A single mat has only face 1, in X and Y; two mats add the bottom face -1.
			var locations = (oneLayer ? new[] { (1, true), (1, false) } : new[] { (1, true), (1, false), (-1, true), (-1, false) }).ToList();
			// Sorted by area per unit width, with ties going to the wider spacing, so index 0 is
			// the least steel and the last is the most.
			var candidates = locations.ToDictionary(l => l, l => barPatterns.For(oneLayer, l.Item1, l.Item2)
				.OrderBy(p => p.AreaPerInch).ThenByDescending(p => p.Spacing).ToList());
			var empty = locations.Where(l => !candidates[l].Any()).ToList();
			if (empty.Any())
			{
				// No design is given when any location lacks patterns, and the result names every
				// such location.
				return new SlabDesignResult(null, reinforcement, empty.Select(l => "No bar pattern is given for the " + Name(l.Item1, l.Item2, oneLayer) + "."));
			}
			foreach (var l in locations)
			{
				reinforcement = reinforcement.WithBars(l.Item1, l.Item2, candidates[l][0]);
			}

			var log = new List<string>();
			for (int pass = 0; pass < MaxPasses; pass++)
			{
				// Cleared each pass, so the log holds only the failures of the final pass.
				log.Clear();
				bool changed = false;
				for (int i = 0; i < locations.Count; i++)
				{
					cancel.ThrowIfCancellationRequested();
					if (progress != null)
					{
						// Counts against the full MaxPasses budget. With four locations, pass 1 at
						// i = 2 gives (4 + 2) / 40 = 0.15, so an early settle leaves the fraction
						// below 1.
						progress.ProgressFraction = (pass * locations.Count + i) / (double)(MaxPasses * locations.Count);
					}
					var l = locations[i];
					var chosen = Choose(plate, parameters, demands, reinforcement, l, candidates[l], cancel, out string failure);
					if (failure != null)
					{
						log.Add(failure);
					}
					if (!chosen.Equals(reinforcement.GetBars(l.Item1, l.Item2)))
					{
						reinforcement = reinforcement.WithBars(l.Item1, l.Item2, chosen);
						changed = true;
					}
				}
				if (!changed)
				{
					break;
				}
			}
			// Any failure gives a null design but still returns the bars reached.
			return log.Any() ? new SlabDesignResult(null, reinforcement, log) : new SlabDesignResult(reinforcement, reinforcement, log);
		}

		private static SlabRebarSet Choose(DesignPlate plate, ConcreteSlabParameters parameters, PlateDemandSet demands, ISlabReinforcement reinforcement,
			(int Face, bool X) location, IReadOnlyList<SlabRebarSet> candidates, CancellationToken cancel, out string failure)
		{
			IReadOnlyList<CheckResult> Checks(SlabRebarSet bars) =>
				new ConcreteSlabCheckProcess(plate, parameters.WithReinforcement(reinforcement.WithBars(location.Face, location.X, bars)), demands, cancel).Run(location);
			bool Passes(IEnumerable<CheckResult> checks) => checks.All(c => c.Unity.Ratio <= parameters.UnitySuccessLimit);

			failure = null;
			int first = -1;
			IReadOnlyList<CheckResult> firstChecks = null;
			for (int i = 0; i < candidates.Count; i++)
			{
				var checks = Checks(candidates[i]);
				if (Passes(checks.Where(c => !(c is ConcreteShearCheckResult))))
				{
					first = i;
					firstChecks = checks;
					break;
				}
			}
			// When no pattern passes flexure, spacing and minimum steel, the largest is kept and
			// failure names its worst such check.
			if (first < 0)
			{
				var last = Checks(candidates[candidates.Count - 1]);
				var worst = last.Where(c => !(c is ConcreteShearCheckResult)).OrderByDescending(c => c.Unity.Ratio).First();
				failure = worst.Title + " of the " + Name(location.Face, location.X, reinforcement.IsSingleMat) + " (" + worst.Unity.SpecReference + ")"
					+ (worst.Unity.Error != null ? ": " + worst.Unity.Error : "");
				return candidates[candidates.Count - 1];
			}
			if (Passes(firstChecks))
			{
				return candidates[first];
			}
			for (int i = first + 1; i < candidates.Count; i++)
			{
				if (Passes(Checks(candidates[i])))
				{
					return candidates[i];
				}
			}
			// No larger pattern passes shear either, so the first pattern that passed flexure
			// stays and failure remains null.
			return candidates[first];
		}

		private static string Name(int face, bool x, bool oneLayer) =>
			(oneLayer ? "single mat" : face > 0 ? "top" : "bottom") + " " + (x ? "X" : "Y") + " bars";
	}
}
