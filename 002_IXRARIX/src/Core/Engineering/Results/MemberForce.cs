namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Internal forces at a station of a member, in its local axes, as the part of the member
	/// before the station acts on the part after it: at the start they equal the start end forces,
	/// so a compressive axial force and a hogging moment about z are positive.
	/// </summary>
	public enum MemberForce
	{
		Fx,
		Vy,
		Vz,
		Mx,
		My,
		Mz,
		Axial = Fx
	}
}
