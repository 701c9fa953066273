namespace IXRARIX.Core.Interfaces
{
	public static class MathUtils
	{
		/// <summary>
		/// Radians per degree (angles are kept in radians).
		/// </summary>
		public const double DegToRad = System.Math.PI / 180.0;
	}
}
