using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// Keeps the building codes a project has enabled and the factored combinations made from
	/// their equations for the project's service cases.
	/// A term leaves out cases that are empty or not included in building codes; a term with no
	/// such case drops out of its equation, except a seismic term: without seismic cases its
	/// equation (whose dead load factor holds the vertical seismic effect) is not made. Wind and
	/// seismic terms make one combination per direction that has cases, seismic ones with both
	/// signs; cases with a load pattern make one combination per pattern, together with the cases
	/// of pattern 0. Each live load reduction factor gives the equations again with the live load
	/// so reduced. A combination that repeats an earlier one of its code is not made.
	/// </summary>
	public class BuildingCodeManager<T> where T : BaseData, IServiceCase
	{
		const int VERSION = 20240101;

		/// <summary>Share of the perpendicular seismic load in the orthogonal combinations (Section 12.5.3).</summary>
		const double OrthogonalShare = 0.3;

		readonly ICodeCombinationCriteria mCriteria;
		readonly Func<BaseFactoredCombination<T>> mFactory;
		readonly bool mOverstrength;
		readonly List<(string Name, CombinationType Type)> mActiveCodes = new List<(string, CombinationType)>();
		/// <summary>Replaced, never changed in place: callers may still enumerate an earlier list.</summary>
		List<BaseFactoredCombination<T>> mCombinations = new List<BaseFactoredCombination<T>>();

		/// <summary>
		/// The factory makes each new combination; overstrength tells whether the equations with
		/// the overstrength factor Omega are made too.
		/// </summary>
		public BuildingCodeManager(ICodeCombinationCriteria criteria, Func<BaseFactoredCombination<T>> factory, bool overstrength)
		{
			Debugging.AssertObject(criteria, "criteria sent to BuildingCodeManager");
			Debugging.AssertObject(factory, "factory sent to BuildingCodeManager");
			mCriteria = criteria;
			mFactory = factory;
			mOverstrength = overstrength;
		}

		/// <summary>
		/// Every code the database holds, enabled or not.
		/// </summary>
		public IEnumerable<string> BuildingCodeNames => BuildingCodes.Combos.Names;

		/// <summary>
		/// The combinations of the enabled codes, code by code in the order they were enabled.
		/// </summary>
		public IReadOnlyList<BaseFactoredCombination<T>> CodeCombinations => mCombinations;

		public bool IsBuildingCodeEnabled(string codeName) => mActiveCodes.Any(c => c.Name == codeName);

		/// <summary>
		/// Enables the code with its combinations of the given type and makes them; the other
		/// codes' combinations stay as they are.
		/// </summary>
		public void ActivateCode(string codeName, CombinationType type, IEnumerable<T> serviceCases, IEnumerable<double> liveLoadReductions)
		{
			var code = BuildingCodes.Combos.BuildingCode(codeName);
			Debugging.AssertObject(code, "building code " + codeName);
			if (code == null)
				return;
			DisableBuildingCode(codeName);
			mActiveCodes.Add((codeName, type));
			mCombinations = mCombinations.Concat(Generate(code, type, serviceCases.ToList(), liveLoadReductions)).ToList();
		}

		/// <summary>
		/// Enables the code with its own combination type.
		/// </summary>
		public void EnableBuildingCode(string codeName, IEnumerable<T> serviceCases, IEnumerable<double> liveLoadReductions)
		{
			var code = BuildingCodes.Combos.BuildingCode(codeName);
			Debugging.AssertObject(code, "building code " + codeName);
			if (code != null)
				ActivateCode(codeName, code.CombinationType, serviceCases, liveLoadReductions);
		}

		public void DisableBuildingCode(string codeName)
		{
			mActiveCodes.RemoveAll(c => c.Name == codeName);
			mCombinations = mCombinations.Where(c => c.CodeName != codeName).ToList();
		}

		/// <summary>
		/// Makes all combinations of the enabled codes anew, as new objects.
		/// </summary>
		public void RegenerateBuildingCodeEquations(IEnumerable<T> serviceCases, IEnumerable<double> liveLoadReductions)
		{
			var cases = serviceCases.ToList();
			var reductions = liveLoadReductions.ToList();
			var combinations = new List<BaseFactoredCombination<T>>();
			foreach (var active in mActiveCodes)
			{
				var code = BuildingCodes.Combos.BuildingCode(active.Name);
				if (code != null)
					combinations.AddRange(Generate(code, active.Type, cases, reductions));
			}
			mCombinations = combinations;
		}

		List<BaseFactoredCombination<T>> Generate(BuildingCode code, CombinationType type, IReadOnlyList<T> serviceCases, IEnumerable<double> liveLoadReductions)
		{
			var cases = serviceCases.Where(c => c.IncludeInBuildingCodes && !c.IsEmpty).ToList();
			var reductions = new[] { 1.0 }.Concat(liveLoadReductions).ToList();
			var made = new List<BaseFactoredCombination<T>>();
			foreach (var equation in code.Equations.Where(e => mOverstrength || !e.IsOverstrength))
			{
				foreach (double reduction in reductions)
				{
					foreach (var factors in Expand(equation, cases, reduction))
					{
						if (factors.Count == 0 || made.Any(m => SameFactors(m.CasesAndFactors, factors)))
							continue;

						var combo = mFactory();
						combo.CodeName = code.Name;
						combo.CombinationType = type;
						combo.IsAutoGenerated = true;
						combo.IncludeInAnalysis = true;
						combo.IsSeismicOS = equation.IsOverstrength;
						foreach (var pair in factors)
							combo.AddServiceCase(pair.Key, pair.Value);
						combo.Name = combo.Equation("+", "-");
						made.Add(combo);
					}
				}
			}
			return made;
		}

		/// <summary>
		/// The cases and factors of every combination the equation gives for the cases.
		/// </summary>
		IEnumerable<Dictionary<T, double>> Expand(CodeEquation equation, IReadOnlyList<T> cases, double liveLoadReduction)
		{
			if (equation.Terms.Any(t => t.Seismic != CodeEquation.SeismicFactor.None && !cases.Any(c => t.Sources.Contains(c.LoadSource))))
				yield break;

			var terms = equation.Terms
				.Select(t => (Term: t, Cases: cases.Where(c => t.Sources.Contains(c.LoadSource)).ToList()))
				.Where(t => t.Cases.Count > 0)
				.ToList();
			var choices = terms.Select(t => Alternatives(t.Term, t.Cases)).ToList();
			var patterns = terms.SelectMany(t => t.Cases).Select(c => c.LoadPattern).Where(p => p != 0).Distinct().OrderBy(p => p).ToList();
			if (patterns.Count == 0)
				patterns.Add(0);

			foreach (var pick in Product(choices))
			{
				foreach (int pattern in patterns)
				{
					var factors = new Dictionary<T, double>();
					for (int i = 0; i < terms.Count; i++)
					{
						foreach (var (source, share) in pick[i])
						{
							double factor = terms[i].Term.Factor(mCriteria, source) * share;
							if (source == LoadSource.Live_Loads)
								factor *= liveLoadReduction;
							if (factor.IsZero())
								continue;
							foreach (T serviceCase in terms[i].Cases.Where(c => c.LoadSource == source && (c.LoadPattern == 0 || c.LoadPattern == pattern)))
								factors[serviceCase] = factor;
						}
					}
					yield return factors;
				}
			}
		}

		/// <summary>
		/// The ways a term applies to the sources of its cases, each a list of sources with the
		/// share of the term's factor they take.
		/// </summary>
		List<List<(LoadSource Source, double Share)>> Alternatives(CodeEquation.Term term, List<T> cases)
		{
			var sources = term.Sources.Where(s => cases.Any(c => c.LoadSource == s)).ToList();
			var ways = new List<List<(LoadSource, double)>>();
			if (!term.IsAlternative)
			{
				ways.Add(sources.Select(s => (s, 1.0)).ToList());
				return ways;
			}

			bool orthogonal = mCriteria.Type5Irregularity && mCriteria.SeismicDesignCategory >= SeismicDesignCategory.C &&
				sources.Contains(LoadSource.EQ_Load_Final_Horiz1) && sources.Contains(LoadSource.EQ_Load_Final_Horiz2);
			foreach (var source in sources)
			{
				if (!source.IsSeismic())
				{
					ways.Add(new List<(LoadSource, double)> { (source, 1.0) });
					continue;
				}
				foreach (double sign in new[] { 1.0, -1.0 })
				{
					if (orthogonal && source.IsDirectionalSource())
					{
						var other = source == LoadSource.EQ_Load_Final_Horiz1 ? LoadSource.EQ_Load_Final_Horiz2 : LoadSource.EQ_Load_Final_Horiz1;
						ways.Add(new List<(LoadSource, double)> { (source, sign), (other, OrthogonalShare) });
						ways.Add(new List<(LoadSource, double)> { (source, sign), (other, -OrthogonalShare) });
					}
					else
					{
						ways.Add(new List<(LoadSource, double)> { (source, sign) });
					}
				}
			}
			return ways;
		}

		static IEnumerable<List<TItem>> Product<TItem>(List<List<TItem>> choices)
		{
			IEnumerable<List<TItem>> result = new[] { new List<TItem>() };
			foreach (var choice in choices)
				result = result.SelectMany(r => choice.Select(c => new List<TItem>(r) { c })).ToList();
			return result;
		}

		static bool SameFactors(Dictionary<T, double> a, Dictionary<T, double> b)
		{
			return a.Count == b.Count && a.All(p => b.TryGetValue(p.Key, out double f) && DoubleUtility.Equals(f, p.Value));
		}

		/// <summary>
		/// Writes the enabled codes and, when asked, their combinations.
		/// </summary>
		public void Write(BinaryWriter stream, bool writeCombinations)
		{
			stream.Write(VERSION);
			stream.Write(mActiveCodes.Count);
			foreach (var active in mActiveCodes)
			{
				stream.Write(active.Name);
				stream.Write((int)active.Type);
			}
			stream.Write(writeCombinations);
			if (writeCombinations)
			{
				stream.Write(mCombinations.Count);
				foreach (var combo in mCombinations)
					combo.Write(stream);
			}
			stream.Write(VERSION);
		}

		/// <summary>
		/// Codes the database no longer holds are not enabled again; their combinations come back
		/// as deprecated, for the caller to keep as custom ones.
		/// </summary>
		public void Read(BinaryReader stream, IReadReference project, out List<BaseFactoredCombination<T>> deprecated)
		{
			int version = stream.CheckVersion("BuildingCodeManager", VERSION);
			deprecated = new List<BaseFactoredCombination<T>>();
			mActiveCodes.Clear();
			mCombinations = new List<BaseFactoredCombination<T>>();
			int codeCount = stream.ReadInt32();
			for (int i = 0; i < codeCount; i++)
			{
				string name = stream.ReadString();
				var type = (CombinationType)stream.ReadInt32();
				if (BuildingCodes.Combos.BuildingCode(name) != null)
					mActiveCodes.Add((name, type));
			}
			if (stream.ReadBoolean())
			{
				int comboCount = stream.ReadInt32();
				for (int i = 0; i < comboCount; i++)
				{
					var combo = mFactory();
					combo.Read(stream, project);
					if (IsBuildingCodeEnabled(combo.CodeName))
						mCombinations.Add(combo);
					else
						deprecated.Add(combo);
				}
			}
			stream.DoubleCheckVersion(version);
		}
	}
}
