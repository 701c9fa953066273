namespace IXRARIX.Core.Interfaces
{
	public static class IBox3DExtensions
	{
		/// <summary>
		/// The extent along X.
		/// </summary>
		public static double Width(this IBox3D box)
		{
			return box.MaximumPoint.X - box.MinimumPoint.X;
		}
	}
}
