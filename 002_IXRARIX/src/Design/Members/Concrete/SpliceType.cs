namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// How the longitudinal bars of a column are spliced: lapped side by side along the face
	/// (tangential) or toward the center (radial), or with mechanical splices. Stored by value.
	/// </summary>
	public enum SpliceType
	{
		Tangential,
		Radial,
		Mechanical
	}
}
