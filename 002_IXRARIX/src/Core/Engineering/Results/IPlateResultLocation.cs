namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// The results of a plate at one point.
	/// </summary>
	public interface IPlateResultLocation
	{
		double this[PlateDisplacement type] { get; }

		double this[PlateGlobalForce type] { get; }

		/// <summary>
		/// Soil pressure under the point, positive when the soil pushes up.
		/// </summary>
		double BearingPressure { get; }
	}
}
