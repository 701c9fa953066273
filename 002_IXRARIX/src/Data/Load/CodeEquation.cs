using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// One load combination equation of a building code, as the data file writes it:
	/// "(1.2 + 0.2SDS)D + rho E + L + 0.2S". Each term is a factor and a load symbol; the factor is
	/// a number, "(a + bSDS)" or "(a - bSDS)", and may end in "rho" or "Omega" (seismic terms).
	/// Symbols: D dead, L live, Lr roof live, S snow, R rain, W wind, E seismic, H lateral earth
	/// pressure, F fluid.
	/// </summary>
	internal class CodeEquation
	{
		internal enum SeismicFactor
		{
			None,
			Rho,
			Omega,
		}

		internal sealed class Term
		{
			public Term(string symbol, IReadOnlyList<LoadSource> sources, double constant, double sdsFactor, SeismicFactor seismic)
			{
				Symbol = symbol;
				Sources = sources;
				Constant = constant;
				SDSFactor = sdsFactor;
				Seismic = seismic;
			}

			public string Symbol { get; }

			/// <summary>
			/// The load sources the symbol stands for; where there are several (wind and seismic
			/// directions) they are alternatives, each in combinations of its own.
			/// </summary>
			public IReadOnlyList<LoadSource> Sources { get; }

			public double Constant { get; }

			public double SDSFactor { get; }

			public SeismicFactor Seismic { get; }

			public bool IsAlternative => Sources.Count > 1;

			/// <summary>
			/// The load factor of this term for a case of the source: (Constant + SDSFactor SDS)
			/// times rho or Omega of the source's direction (the larger of X and Y when it has none).
			/// </summary>
			public double Factor(ICodeCombinationCriteria criteria, LoadSource source)
			{
				double factor = Constant + SDSFactor * criteria.SDS;
				switch (Seismic)
				{
					case SeismicFactor.Rho:
						return factor * Directional(source, criteria.RhoX, criteria.RhoY);
					case SeismicFactor.Omega:
						return factor * Directional(source, criteria.OmegaX, criteria.OmegaY);
					default:
						return factor;
				}
			}

			static double Directional(LoadSource source, double x, double y)
			{
				switch (source)
				{
					case LoadSource.EQ_Load_Final_Horiz1:
						return x;
					case LoadSource.EQ_Load_Final_Horiz2:
						return y;
					default:
						return Math.Max(x, y);
				}
			}
		}

		static readonly Dictionary<string, LoadSource[]> sSymbols = new Dictionary<string, LoadSource[]>
		{
			{ "D", new[] { LoadSource.Dead_Loads } },
			{ "L", new[] { LoadSource.Live_Loads } },
			{ "Lr", new[] { LoadSource.Roof_Live_Loads } },
			{ "S", new[] { LoadSource.Snow_Loads } },
			{ "R", new[] { LoadSource.Rain_Loads } },
			{ "W", Enumerable.Range((int)LoadSource.Wind_PlusX, LoadSource.Wind_MinusX_MinusY - LoadSource.Wind_PlusX + 1).Select(i => (LoadSource)i).ToArray() },
			{ "E", new[] { LoadSource.Seismic, LoadSource.EQ_Load_Final_Horiz1, LoadSource.EQ_Load_Final_Horiz2 } },
			{ "H", new[] { LoadSource.Earth_Pressure } },
			{ "F", new[] { LoadSource.Fluid_Pressure } },
		};

		const string Number = @"\d+(?:\.\d+)?";

		static readonly Regex sTerm = new Regex(
			@"^(?:\(\s*(?<a>" + Number + @")\s*(?<sign>[+-])\s*(?<b>" + Number + @")\s*SDS\s*\)|(?<a>" + Number + @"))?" +
			@"\s*(?<seismic>rho|Omega)?\s*(?<symbol>[A-Za-z]+)$");

		/// <summary>
		/// Throws FormatException when a term is not of the form above or names an unknown symbol.
		/// </summary>
		public CodeEquation(string text)
		{
			Text = text;
			Terms = SplitTerms(text).Select(ParseTerm).ToList();
			if (Terms.Count == 0 || Terms.Select(t => t.Symbol).Distinct().Count() != Terms.Count)
				throw new FormatException("The equation '" + text + "' has no terms or names a load twice.");
		}

		public string Text { get; }

		public IReadOnlyList<Term> Terms { get; }

		public bool IsOverstrength => Terms.Any(t => t.Seismic == SeismicFactor.Omega);

		static IEnumerable<string> SplitTerms(string text)
		{
			int depth = 0;
			int start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '(')
					depth++;
				else if (text[i] == ')')
					depth--;
				else if (text[i] == '+' && depth == 0)
				{
					yield return text.Substring(start, i - start).Trim();
					start = i + 1;
				}
			}
			yield return text.Substring(start).Trim();
		}

		static Term ParseTerm(string text)
		{
			var match = sTerm.Match(text);
			if (!match.Success || !sSymbols.TryGetValue(match.Groups["symbol"].Value, out var sources))
				throw new FormatException("'" + text + "' is not a load term such as 1.2D, (0.9 - 0.2SDS)D or 0.7rhoE.");

			double constant = match.Groups["a"].Success ? double.Parse(match.Groups["a"].Value, CultureInfo.InvariantCulture) : 1.0;
			double sds = match.Groups["b"].Success ? double.Parse(match.Groups["b"].Value, CultureInfo.InvariantCulture) : 0.0;
			if (match.Groups["sign"].Value == "-")
				sds = -sds;
			var seismic = SeismicFactor.None;
			if (match.Groups["seismic"].Success)
				seismic = match.Groups["seismic"].Value == "rho" ? SeismicFactor.Rho : SeismicFactor.Omega;
			return new Term(match.Groups["symbol"].Value, sources, constant, sds, seismic);
		}
	}
}
