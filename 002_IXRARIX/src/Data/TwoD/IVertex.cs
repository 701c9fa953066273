using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.TwoD
{
	/// <summary>
	/// A corner point shared by the outlines of areas.
	/// </summary>
	public interface IVertex : IPoint3D
	{
	}
}
