namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The service moisture condition. Stored by value.
	/// </summary>
	public enum WoodMoisture
	{
		Dry,
		Wet
	}
}
