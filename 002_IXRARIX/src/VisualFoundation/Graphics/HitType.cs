namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// What a point of the graphics window lies on.
	/// </summary>
	public enum HitType
	{
		Shape,
		Grid,
		ViewCube
	}
}
