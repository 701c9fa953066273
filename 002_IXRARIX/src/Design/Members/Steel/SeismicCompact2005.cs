namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// Seismic compactness of AISC 341-05. Stored by value.
	/// </summary>
	public enum SeismicCompact2005
	{
		NonSeismic,
		SeismicallyCompact
	}
}
