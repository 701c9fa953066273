namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Which deflection limit a serviceability combination is held to. Stored in files by value.
	/// </summary>
	public enum DeflectionCaseType
	{
		LiveOnly,
		WindOrSnow,
		DeadPlusLive,
		Other
	}
}
