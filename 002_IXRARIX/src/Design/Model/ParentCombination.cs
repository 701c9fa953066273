using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Design.Demands;
using IXRARIX.Design.Members;

namespace IXRARIX.Design.Model
{
	/// <summary>
	/// The factored combination behind an analysed result case, with what design needs to decide
	/// whether to check it: type, seismic overstrength, live load reduction, construction stage
	/// and its service cases.
	/// </summary>
	public sealed class ParentCombination : DemandParent
	{
		private readonly ImmutableList<CombinationCase> mCases;

		/// <param name="liveLoadReduction">The live load reduction factor the combination was made
		/// for; null when it has none (a factor of 1).</param>
		public ParentCombination(string name, int resultCaseTag, bool isSeismicOS, double? liveLoadReduction, DeflectionCaseType deflectionType,
			CombinationType combinationType, bool isConstruction, IEnumerable<CombinationCase> cases)
			: base(name, resultCaseTag)
		{
			IsSeismicOS = isSeismicOS;
			LiveLoadReduction = liveLoadReduction;
			DeflectionType = deflectionType;
			CombinationType = combinationType;
			IsConstruction = isConstruction;
			mCases = cases.ToImmutableOrEmpty();
		}

		public bool IsSeismicOS { get; }

		public double? LiveLoadReduction { get; }

		public DeflectionCaseType DeflectionType { get; }

		public CombinationType CombinationType { get; }

		public bool IsConstruction { get; }

		public IReadOnlyList<CombinationCase> Cases => mCases;

		public bool ContainsSeismic => mCases.Any(c => c.Source.IsSeismic() && c.Factor != 0);

		/// <summary>
		/// Whether member design parameters take this combination: a strength combination for
		/// strength design or an allowable one for allowable stress design, whose live load
		/// reduction matches, and, when it holds seismic loads, whose overstrength flag matches.
		/// </summary>
		public bool IsUsedFor(bool strengthDesign, double liveLoadReduction, bool useSeismicOverstrength) =>
			(strengthDesign ? CombinationType == CombinationType.Strength
				: CombinationType == CombinationType.Allowable || CombinationType == CombinationType.AllowableAndDeflections)
			&& DoubleUtility.Equals(LiveLoadReduction ?? 1.0, liveLoadReduction)
			&& (!ContainsSeismic || IsSeismicOS == useSeismicOverstrength);
	}
}
