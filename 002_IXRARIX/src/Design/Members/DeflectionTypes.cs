/*
 * Maps each deflection limit type to the text shown for it and back again, and tells ratio limits
 * apart from length limits.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members
{
	public static class DeflectionTypes
	{
		public static IReadOnlyList<DeflectionType> Types { get; } = new[] { DeflectionType.RatioLocal, DeflectionType.RatioTotal, DeflectionType.LengthLocal, DeflectionType.LengthTotal };

		public static string Name(DeflectionType type)
		{
			switch (type)
			{
				case DeflectionType.RatioLocal:
					return "Deflection Ratio (L/x)";
				case DeflectionType.RatioTotal:
					return "Total Ratio (L/x)";
				case DeflectionType.LengthLocal:
					return "Deflection Length";
				default:
					return "Total Length";
			}
		}

		public static DeflectionType ParseDeflectionType(string name)
		{
			// Parsing compares the given text exactly with Name of each listed type; the four
			// names differ, so at most one can match.
			var match = Types.Where(t => Name(t) == name).ToList();
			if (match.Count == 0)
			{
				// Text that matches no name, including different capitals or spacing, throws
				// instead of falling back to a type.
				throw new IXRARIXException("Unknown deflection limit type: " + name);
			}
			return match[0];
		}

		public static bool IsRatioLimit(DeflectionType type) => type == DeflectionType.RatioLocal || type == DeflectionType.RatioTotal;
	}
}
