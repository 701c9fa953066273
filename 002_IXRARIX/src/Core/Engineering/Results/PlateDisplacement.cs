namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Displacements of a point of a plate along the global axes, and normal to the plate.
	/// </summary>
	public enum PlateDisplacement
	{
		GlobalX,
		GlobalY,
		GlobalZ,
		LocalZ
	}
}
