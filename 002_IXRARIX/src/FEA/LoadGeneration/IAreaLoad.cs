using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// A pressure over a plane region, as load generation reads it.
	/// </summary>
	public interface IAreaLoad
	{
		/// <summary>
		/// Whether the load goes onto plates (otherwise it spans onto lines).
		/// </summary>
		bool LoadPlates { get; }

		bool IsTwoWaySpan { get; }

		IVector3D OneWaySpanDirection { get; }

		AreaLoadDirection Direction { get; }

		string AreaName { get; }

		string LoadCaseName { get; }

		/// <summary>
		/// The outline of the load; its holes show through HitTest.
		/// </summary>
		IPolygon3D Boundary { get; }

		ETAreaHit HitTest(IPoint3D global, double? tolerance);

		/// <summary>
		/// The pressure at the point, force per area.
		/// </summary>
		double MagnitudeAtPoint(IPoint3D global, ILoadCriteria criteria);

		double MagnitudeAtPoint(IPoint3D global, ETAreaHit hitResult, ILoadCriteria criteria);

		/// <summary>
		/// The whole load: the pressure integrated over its area.
		/// </summary>
		double CalculateResultant(ILoadCriteria criteria);
	}
}
