namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Displacements at a station of a member: Axial and Dy along its local x and y axes, the
	/// others along the global axes.
	/// </summary>
	public enum MemberDisplacement
	{
		Axial,
		Dy,
		GlobalDX,
		GlobalDY,
		GlobalDZ
	}
}
