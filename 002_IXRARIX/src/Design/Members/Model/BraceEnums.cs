/*
 * Lists the brace types in display order and gives each one a label; None, which has the same
 * value as Unbraced, and any value not listed read as Unbraced.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Model
{
	public static class BraceEnums
	{
		public static IReadOnlyList<BraceType> Types { get; } = new[] { BraceType.Unbraced, BraceType.Continuous, BraceType.Specified, BraceType.Fraction };

		public static string DisplayName(BraceType type)
		{
			switch (type)
			{
				case BraceType.Continuous:
					return "Continuous";
				case BraceType.Specified:
					return "Specified Length";
				case BraceType.Fraction:
					return "Fractions";
				default:
					return "Unbraced";
			}
		}
	}
}
