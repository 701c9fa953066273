/*
 * Gives the choice lists and display names for the steel design enums. Each list holds an enum's
 * members in declaration order, and each Name maps a member to its label. In the ternary chains,
 * any value not matched earlier gets the last label.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Steel
{
	public static class SteelParameterEnums
	{
		public static IReadOnlyList<ConcreteWeight> ConcreteWeights { get; } = new[] { ConcreteWeight.Normal, ConcreteWeight.Lightweight };
		public static IReadOnlyList<MetalDeck> MetalDecks { get; } = new[] { MetalDeck.None, MetalDeck.Parallel, MetalDeck.Perpendicular };
		/// <summary>
		/// TorsionBC is the only list whose labels come from ToString, so renaming one of its
		/// members changes the text shown.
		/// </summary>
		public static IReadOnlyList<TorsionBC> TorsionBCs { get; } = new[] { TorsionBC.Free, TorsionBC.Pinned, TorsionBC.Fixed };
		public static IReadOnlyList<SeismicCompact2005> SeismicCompact2005Types { get; } = new[] { SeismicCompact2005.NonSeismic, SeismicCompact2005.SeismicallyCompact };
		public static IReadOnlyList<SeismicDuctility2010> SeismicDuctilityTypes { get; } = new[] { SeismicDuctility2010.NonSeismic, SeismicDuctility2010.ModeratelyDuctile, SeismicDuctility2010.HighlyDuctile };
		public static IReadOnlyList<CompositeConstructionType> CompositeConstructionTypes { get; } = new[] { CompositeConstructionType.Shored, CompositeConstructionType.UnshoredApproximate, CompositeConstructionType.UnshoredDefinedLoads };

		public static string Name(ConcreteWeight weight) => weight == ConcreteWeight.Normal ? "Normal Weight" : "Lightweight";

		/// <summary>
		/// For example, MetalDeck.Parallel gives Ribs Parallel, and only None maps to the solid
		/// slab label.
		/// </summary>
		public static string Name(MetalDeck deck) => deck == MetalDeck.None ? "None (Solid Slab)" : deck == MetalDeck.Parallel ? "Ribs Parallel" : "Ribs Perpendicular";

		public static string Name(TorsionBC bc) => bc.ToString();

		public static string Name(SeismicCompact2005 type) => type == SeismicCompact2005.NonSeismic ? "Non-Seismic" : "Seismically Compact";

		public static string Name(SeismicDuctility2010 type) =>
			type == SeismicDuctility2010.NonSeismic ? "Non-Seismic" : type == SeismicDuctility2010.ModeratelyDuctile ? "Moderately Ductile" : "Highly Ductile";

		public static string Name(CompositeConstructionType type) =>
			type == CompositeConstructionType.Shored ? "Shored" : type == CompositeConstructionType.UnshoredApproximate ? "Unshored (Approximate)" : "Unshored (Defined Loads)";
	}
}
