/*
 * An object's axis-aligned box, which SpacialComparison sorts and sweeps along one axis.
 */
namespace IXRARIX.Core.Interfaces
{
	public interface IBoundsProvider
	{
		IBox3D Bounds { get; }
	}
}
