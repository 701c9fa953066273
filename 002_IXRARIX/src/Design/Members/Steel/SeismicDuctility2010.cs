namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// Member ductility of AISC 341-10 and later. Stored by value.
	/// </summary>
	public enum SeismicDuctility2010
	{
		NonSeismic,
		ModeratelyDuctile,
		HighlyDuctile
	}
}
