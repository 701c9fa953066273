using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA
{
	/// <summary>
	/// Settings of an analysis run.
	/// </summary>
	public class AnalysisCriteria
	{
		/// <param name="nodalTolerance">A member shorter than this joins two coincident nodes and
		/// cannot be analysed.</param>
		/// <param name="warpingTolerance">A 4-node plate whose corners leave its mean plane by more
		/// than this fraction of its mean side is reported as warped.</param>
		/// <param name="oneWayTolerance">An inactive one-way element comes back only when it would
		/// be pressed (or pulled) by more than this fraction of the largest such movement.</param>
		/// <param name="instabilityRatio">A displacement larger than this fraction of the model's
		/// size means the model is unstable.</param>
		/// <param name="maximumIterations">Most solutions tried per load case while one-way
		/// elements change state.</param>
		/// <param name="verticalDirection">The up direction of the model.</param>
		/// <param name="memberStations">Points along each member where results are given.</param>
		public AnalysisCriteria(StaticAnalysisMethod method, PerformanceOption option, AnalysisPerformance performance, double nodalTolerance,
			double warpingTolerance, double oneWayTolerance, double instabilityRatio, int maximumIterations, Cartesian verticalDirection, int memberStations)
		{
			Method = method;
			Option = option;
			Performance = performance;
			NodalTolerance = nodalTolerance;
			WarpingTolerance = warpingTolerance;
			OneWayTolerance = oneWayTolerance;
			InstabilityRatio = instabilityRatio;
			MaximumIterations = maximumIterations;
			VerticalDirection = verticalDirection;
			MemberStations = memberStations;
		}

		public StaticAnalysisMethod Method { get; }

		public PerformanceOption Option { get; }

		public AnalysisPerformance Performance { get; }

		public double NodalTolerance { get; }

		public double WarpingTolerance { get; }

		public double OneWayTolerance { get; }

		public double InstabilityRatio { get; }

		public int MaximumIterations { get; }

		public Cartesian VerticalDirection { get; }

		public int MemberStations { get; }
	}
}
