namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// How a brace location is braced. Stored in files by value.
	/// </summary>
	public enum BraceType
	{
		/// <summary>Braced only at the member's ends.</summary>
		Unbraced,
		Continuous,
		/// <summary>Braced at a given spacing.</summary>
		Specified,
		/// <summary>Braced at given fractions of the member length.</summary>
		Fraction,
		None = Unbraced
	}
}
