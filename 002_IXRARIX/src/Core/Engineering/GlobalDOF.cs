namespace IXRARIX.Core.Engineering
{
	/// <summary>The six degrees of freedom of a node in global axes: translations, then rotations.</summary>
	public enum GlobalDOF
	{
		DX,
		DY,
		DZ,
		RX,
		RY,
		RZ,
	}
}
