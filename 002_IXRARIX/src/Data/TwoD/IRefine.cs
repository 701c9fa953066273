using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.TwoD
{
	/// <summary>
	/// A point around which the mesh may be refined.
	/// </summary>
	public interface IRefine : IPoint3D
	{
		/// <summary>
		/// Null for no refinement.
		/// </summary>
		MeshRefinement Refinement { get; }
	}
}
