namespace IXRARIX.Design.Members.Results
{
	public static class CheckTypes
	{
		/// <summary>
		/// The title a check of that type reports under unless it is given another.
		/// </summary>
		public static string Title(this CheckType type)
		{
			switch (type)
			{
				case CheckType.StrongFlexure:
					return "Flexure";
				case CheckType.WeakFlexure:
					return "Weak Flexure";
				case CheckType.StrongShear:
					return "Shear";
				case CheckType.WeakShear:
					return "Weak Shear";
				case CheckType.Torsion:
					return "Torsion";
				case CheckType.Compression:
					return "Compression";
				case CheckType.Tension:
					return "Tension";
				case CheckType.Interaction:
					return "Interaction";
				case CheckType.Slenderness:
					return "Slenderness";
				case CheckType.MinLongSteel:
					return "Min Long Steel";
				case CheckType.MaxLongSteel:
					return "Max Long Steel";
				case CheckType.BarSpacing:
					return "Bar Spacing";
				case CheckType.MinTransArea:
					return "Min Trans Area";
				case CheckType.MinTransSpacing:
					return "Max Trans Spacing";
				default:
					return "Deflection";
			}
		}

		/// <summary>
		/// Titles match with case and spaces ignored, so "min long steel" names "Min Long Steel".
		/// </summary>
		public static bool SameTitle(string a, string b) =>
			a != null && b != null && string.Equals(a.Replace(" ", ""), b.Replace(" ", ""), System.StringComparison.OrdinalIgnoreCase);
	}
}
