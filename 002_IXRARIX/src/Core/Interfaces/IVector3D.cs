/*
 * Read-only components, from which IVector3DExtensions build Cross, Dot and direction tests.
 */
namespace IXRARIX.Core.Interfaces
{
	public interface IVector3D
	{
		double X { get; }
		double Y { get; }
		double Z { get; }
		double Length { get; }
	}
}
