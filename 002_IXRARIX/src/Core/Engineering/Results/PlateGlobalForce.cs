namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Bending forces per unit width of a plate in axes aligned with global X and Y: MomentX acts
	/// on the X face (stresses along X), positive when it puts the bottom in tension; MomentXY is
	/// the twisting moment; ShearX and ShearY are the transverse shears on the X and Y faces.
	/// </summary>
	public enum PlateGlobalForce
	{
		MomentX,
		MomentY,
		MomentXY,
		ShearX,
		ShearY
	}
}
