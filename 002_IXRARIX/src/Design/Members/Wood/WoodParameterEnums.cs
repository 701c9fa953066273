/*
 * Lists the wood design choices in a fixed order and turns each choice into display text. The
 * lists are read-only views over arrays built once. Each Name overload tests the value with a
 * chain of conditionals, so the last text in a chain also covers any value the earlier tests miss,
 * including an undefined integer cast to the enum.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Wood
{
	public static class WoodParameterEnums
	{
		/// <summary>
		/// Each list keeps the order written here rather than the numeric order of the enum. The
		/// WoodKM, WoodMoisture and WoodTemp lists hold every member of those enums.
		/// </summary>
		public static IReadOnlyList<WoodBeamType> BeamTypes { get; } = new[] { WoodBeamType.SimpleSpan, WoodBeamType.Continuous, WoodBeamType.Cantilever };
		public static IReadOnlyList<LoadingPattern> LoadingPatterns { get; } = new[] { LoadingPattern.Uniform, LoadingPattern.ConcentratedAtCenter, LoadingPattern.EqualLoadsAtThirdPoints, LoadingPattern.AnyLoad };
		public static IReadOnlyList<NotchType> NotchTypes { get; } = new[] { NotchType.None, NotchType.TensionFace, NotchType.CompressionFace };
		public static IReadOnlyList<ConditionTreatment> ConditionTreatments { get; } = new[] { ConditionTreatment.AirDried, ConditionTreatment.KilnDried, ConditionTreatment.BoultonDried, ConditionTreatment.SteamConditioned };
		public static IReadOnlyList<WoodKM> WoodKMs { get; } = new[] { WoodKM.Seasoned, WoodKM.Unseasoned };
		public static IReadOnlyList<WoodMoisture> WoodMoistures { get; } = new[] { WoodMoisture.Dry, WoodMoisture.Wet };
		public static IReadOnlyList<WoodTemp> WoodTemps { get; } = new[] { WoodTemp.UpTo100F, WoodTemp.From100To125F, WoodTemp.From125To150F };
		public static IReadOnlyList<CFactorOption> CFactorOptions { get; } = new[] { CFactorOption.Calculate, CFactorOption.Ignore, CFactorOption.Override };

		public static string Name(WoodBeamType type) => type == WoodBeamType.SimpleSpan ? "Simple Span" : type == WoodBeamType.Continuous ? "Continuous" : "Cantilever";

		public static string Name(LoadingPattern pattern) =>
			pattern == LoadingPattern.Uniform ? "Uniformly Distributed" : pattern == LoadingPattern.ConcentratedAtCenter ? "Concentrated at Center"
			: pattern == LoadingPattern.EqualLoadsAtThirdPoints ? "Equal Loads at Third Points" : "Any Loading";

		public static string Name(NotchType type) => type == NotchType.None ? "None" : type == NotchType.TensionFace ? "Tension Face" : "Compression Face";

		public static string Name(ConditionTreatment treatment) =>
			treatment == ConditionTreatment.AirDried ? "Air Dried" : treatment == ConditionTreatment.KilnDried ? "Kiln Dried"
			: treatment == ConditionTreatment.BoultonDried ? "Boulton Dried" : "Steam Conditioned";

		/// <summary>
		/// The text leads with the factor value itself, 2300 or 1200, so it carries the number and
		/// not only the seasoning.
		/// </summary>
		public static string Name(WoodKM km) => km == WoodKM.Seasoned ? "2300 (Seasoned)" : "1200 (Unseasoned)";

		public static string Name(WoodMoisture moisture) => moisture == WoodMoisture.Dry ? "Dry" : "Wet";

		public static string Name(WoodTemp temperature) =>
			temperature == WoodTemp.UpTo100F ? "T ≤ 100°F" : temperature == WoodTemp.From100To125F ? "100°F < T ≤ 125°F" : "125°F < T ≤ 150°F";

		/// <summary>
		/// Uses the member name as written, so CFactorOption.Ignore shows as "Ignore", and renaming
		/// a member changes this text.
		/// </summary>
		public static string Name(CFactorOption option) => option.ToString();
	}
}
