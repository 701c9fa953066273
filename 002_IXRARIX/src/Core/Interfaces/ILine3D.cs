namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// A segment from StartPoint to EndPoint; as a vector it is EndPoint - StartPoint.
	/// </summary>
	public interface ILine3D : IVector3D
	{
		IPoint3D StartPoint { get; }
		IPoint3D EndPoint { get; }
	}
}
