namespace IXRARIX.Core.Engineering
{
	/// <summary>A material that meshed areas and the parts of a calculated section can be made of.</summary>
	public interface IMeshMaterial
	{
	}
}
