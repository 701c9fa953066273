namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// End notches of a wood beam (NDS 3.4.3.2). Stored by value.
	/// </summary>
	public enum NotchType
	{
		None,
		TensionFace,
		CompressionFace
	}
}
