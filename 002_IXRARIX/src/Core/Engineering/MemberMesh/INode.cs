using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// A model node as the member mesher sees it: a point with an ID.
	/// </summary>
	public interface INode : IPoint3D, IID
	{
	}
}
