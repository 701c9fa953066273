namespace IXRARIX.Design.Members.Results
{
	/// <summary>
	/// The limit state a member check is for.
	/// </summary>
	public enum CheckType
	{
		StrongFlexure,
		WeakFlexure,
		StrongShear,
		WeakShear,
		Torsion,
		Compression,
		Tension,
		Interaction,
		Slenderness,
		MinLongSteel,
		MaxLongSteel,
		BarSpacing,
		MinTransArea,
		MinTransSpacing,
		StrongDeflection
	}
}
