namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Where the minimum slab steel must be: half at each face, or all at the face in tension.
	/// Stored in files as Int16.
	/// </summary>
	public enum MinimumSteelPlacement : short
	{
		Split,
		TensionFace
	}
}
