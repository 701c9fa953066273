namespace IXRARIX.Core.Engineering
{
	/// <summary>How a designed member frames: horizontal beam or vertical column.</summary>
	public enum Framing
	{
		Beam,
		Column,
	}
}
