namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// What a structure can do: a truss only stretches its members, a frame also bends them; a
	/// plane structure moves only in the global X-Y plane.
	/// </summary>
	public enum StructureType
	{
		PlaneTruss,
		PlaneFrame,
		SpaceTruss,
		SpaceFrame
	}
}
