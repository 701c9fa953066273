/*
 * Supplies the choices and display labels for the minimum steel settings of slabs. The two fixed
 * lists give the values that can be offered, and the two Description overloads turn a chosen value
 * into its label.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Plates.Concrete
{
	public static class ConcreteSlabUtility
	{
		public static IReadOnlyList<MinimumSteelPlacement> MinSteelPlacementTypes { get; } = new[] { MinimumSteelPlacement.Split, MinimumSteelPlacement.TensionFace };

		/// <summary>
		/// The options offered for slabs (the wall ratio only remains in older files).
		/// </summary>
		public static IReadOnlyList<MinimumSteelOption> MinSteelOptionTypesNoWall { get; } = new[] { MinimumSteelOption.None, MinimumSteelOption.SlabST, MinimumSteelOption.UserSpecifiedRatio };

		/// <summary>
		/// Any value other than Split gets the tension face label.
		/// </summary>
		public static string Description(MinimumSteelPlacement placement) =>
			placement == MinimumSteelPlacement.Split ? "Split Between Faces" : "Tension Face";

		public static string Description(MinimumSteelOption option)
		{
			switch (option)
			{
				case MinimumSteelOption.None:
					return "None";
				case MinimumSteelOption.SlabST:
					return "Shrinkage and Temperature";
				case MinimumSteelOption.UserSpecifiedRatio:
					return "User Specified";
				// Wall, and any value not named above, gets the Wall label.
				default:
					return "Wall";
			}
		}
	}
}
