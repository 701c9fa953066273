/*
 * Maps each bar size to its name, nominal diameter and area in inches, and builds from that single
 * table the size lists and name maps other code reads. Metric rows are entered in millimetres and
 * converted, so their areas divide by 25.4 squared. Parse and ToggleUSorMetric both search the
 * same table, by name and by nearest area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// Nominal bar dimensions (inch units): ASTM A615 inch-pound bars and CSA G30.18 metric bars.
	/// </summary>
	public static class Rebar
	{
		private const double MmPerIn = 25.4;

		private static readonly Dictionary<RebarSize, (string Name, double Diameter, double Area)> sBars = new Dictionary<RebarSize, (string, double, double)>
		{
			{ RebarSize.REBAR_3, ("#3", 0.375, 0.11) },
			{ RebarSize.REBAR_4, ("#4", 0.500, 0.20) },
			{ RebarSize.REBAR_5, ("#5", 0.625, 0.31) },
			{ RebarSize.REBAR_6, ("#6", 0.750, 0.44) },
			{ RebarSize.REBAR_7, ("#7", 0.875, 0.60) },
			{ RebarSize.REBAR_8, ("#8", 1.000, 0.79) },
			{ RebarSize.REBAR_9, ("#9", 1.128, 1.00) },
			{ RebarSize.REBAR_10, ("#10", 1.270, 1.27) },
			{ RebarSize.REBAR_11, ("#11", 1.410, 1.56) },
			{ RebarSize.REBAR_14, ("#14", 1.693, 2.25) },
			{ RebarSize.REBAR_18, ("#18", 2.257, 4.00) },
			{ RebarSize.REBAR_10M, ("10M", 11.3 / MmPerIn, 100 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_15M, ("15M", 16.0 / MmPerIn, 200 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_20M, ("20M", 19.5 / MmPerIn, 300 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_25M, ("25M", 25.2 / MmPerIn, 500 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_30M, ("30M", 29.9 / MmPerIn, 700 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_35M, ("35M", 35.7 / MmPerIn, 1000 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_45M, ("45M", 43.7 / MmPerIn, 1500 / (MmPerIn * MmPerIn)) },
			{ RebarSize.REBAR_55M, ("55M", 56.4 / MmPerIn, 2500 / (MmPerIn * MmPerIn)) },
		};

		/// <summary>
		/// Static initializers run in textual order, so sBars must stay declared above these
		/// properties or they would read a null dictionary.
		/// </summary>
		public static IReadOnlyList<RebarSize> Sizes { get; } = sBars.Keys.ToList();

		public static IReadOnlyList<RebarSize> ImperialSizes { get; } = Sizes.Where(s => !IsMetric(s)).ToList();

		public static IReadOnlyList<RebarSize> MetricSizes { get; } = Sizes.Where(IsMetric).ToList();

		/// <summary>
		/// Names are unique in the table, so ToDictionary never meets a duplicate key.
		/// </summary>
		public static IReadOnlyDictionary<string, Enum> ImperialSizeMap { get; } = ImperialSizes.ToDictionary(RebarSizeName, s => (Enum)s);

		public static IReadOnlyDictionary<string, Enum> MetricSizeMap { get; } = MetricSizes.ToDictionary(RebarSizeName, s => (Enum)s);

		/// <summary>
		/// Relies on enum order: every size from REBAR_10M on counts as metric, including any size
		/// appended later.
		/// </summary>
		public static bool IsMetric(this RebarSize size) => size >= RebarSize.REBAR_10M;

		public static string RebarSizeName(this RebarSize size) => sBars[size].Name;

		public static double RebarDiameter(this RebarSize size) => sBars[size].Diameter;

		public static double RebarArea(this RebarSize size) => sBars[size].Area;

		/// <summary>
		/// The size named as "#5", "5", "No. 5" or "15M" (case and spaces ignored), or null.
		/// </summary>
		public static RebarSize? Parse(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return null;
			}
			// For example "No. 5" becomes "5" and "15m" becomes "15M", which match "#5" and "15M"
			// once the stored names lose their leading "#".
			string key = name.Replace(" ", "").Replace("No.", "").Replace("no.", "").TrimStart('#').ToUpperInvariant();
			foreach (var pair in sBars)
			{
				if (pair.Value.Name.TrimStart('#').ToUpperInvariant() == key)
				{
					return pair.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// The bar of the other system whose area is nearest.
		/// </summary>
		public static RebarSize ToggleUSorMetric(this RebarSize size, bool useMetric)
		{
			// A size already in the requested system comes back unchanged.
			if (IsMetric(size) == useMetric)
			{
				return size;
			}
			// Picks the smallest area difference; #6 at 0.44 in² gives 20M (about 0.465) over 15M
			// (about 0.310). On a tie OrderBy keeps list order, so the earlier size wins.
			return (useMetric ? MetricSizes : ImperialSizes).OrderBy(s => Math.Abs(RebarArea(s) - RebarArea(size))).First();
		}
	}
}
