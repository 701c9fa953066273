/*
 * Lists the three splice types in order and gives each a display name; any value other than
 * Tangential or Radial is named as a mechanical splice.
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Concrete
{
	public static class ConcreteEnums
	{
		public static IReadOnlyList<SpliceType> SpliceTypes { get; } = new[] { SpliceType.Tangential, SpliceType.Radial, SpliceType.Mechanical };

		public static string Name(this SpliceType type)
		{
			switch (type)
			{
				case SpliceType.Tangential:
					return "Lap Splice (Tangential)";
				case SpliceType.Radial:
					return "Lap Splice (Radial)";
				default:
					return "Mechanical Splice";
			}
		}
	}
}
