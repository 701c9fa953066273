namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The longitudinal bar groups of a beam: top bars over the left and right thirds besides the
	/// continuous ones, bottom bars over the center third besides the continuous ones, and side
	/// bars. Stored in files by value.
	/// </summary>
	public enum BeamBarLocation
	{
		TopLeft,
		TopContinuous,
		TopRight,
		BottomContinuous,
		BottomCenter,
		Side
	}
}
