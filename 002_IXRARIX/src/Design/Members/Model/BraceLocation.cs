namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// Where a member is braced: laterally at its top (+y) or bottom (-y) side, or against strong
	/// axis buckling. Stored in files by value.
	/// </summary>
	public enum BraceLocation
	{
		TopLateral,
		BottomLateral,
		Strong
	}
}
