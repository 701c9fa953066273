namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The environmental exposure of an ACI 350 structure. Stored in files by value.
	/// </summary>
	public enum EnvironmentalExposure
	{
		Normal,
		Severe
	}
}
