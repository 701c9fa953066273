namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The adjustment factors of NDS reference design values. Stored by value.
	/// </summary>
	public enum CFactor
	{
		CM,
		Ctemp,
		Cincising,
		Cr,
		CT,
		Cb,
		Cc,
		CF,
		CI,
		CL,
		CP,
		CV,
		Ccs,
		Cct,
		Cfu,
		Cls,
		Cvr
	}
}
