namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The sustained temperature range of NDS Table 2.3.3. Stored by value.
	/// </summary>
	public enum WoodTemp
	{
		UpTo100F,
		From100To125F,
		From125To150F
	}
}
