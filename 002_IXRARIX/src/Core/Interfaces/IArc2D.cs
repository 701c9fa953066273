namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// One arc of a shape outline in the plane of the section.
	/// </summary>
	public interface IArc2D
	{
	}
}
