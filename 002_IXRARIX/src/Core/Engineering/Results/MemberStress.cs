namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Normal stresses at a station of a member, with the sign of the axial force (compression
	/// positive): Fa from the axial force alone; Fb from bending alone at the extreme fibre on the
	/// plus or minus side of local y or z (p/m); Fc combined at the four extreme corners, with
	/// their largest and smallest values.
	/// </summary>
	public enum MemberStress
	{
		Fa,
		Fbpy,
		Fbmy,
		Fbpz,
		Fbmz,
		Fcpzpy,
		Fcpzmy,
		Fcmzpy,
		Fcmzmy,
		Fcmax,
		Fcmin
	}
}
