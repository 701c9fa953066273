using System.IO;
using CSparse;

namespace IXRARIX.FEA
{
	/// <summary>
	/// How the sparse stiffness matrix is ordered before it is factored. Default uses the minimum
	/// degree ordering of the matrix, which keeps the factor small.
	/// </summary>
	public class AnalysisPerformance
	{
		public static AnalysisPerformance Default { get; } = new AnalysisPerformance(ColumnOrdering.MinimumDegreeAtPlusA);

		private AnalysisPerformance(ColumnOrdering ordering)
		{
			Ordering = ordering;
		}

		/// <summary>
		/// Reads a record written in project files: the ordering as a short.
		/// </summary>
		public AnalysisPerformance(BinaryReader stream)
		{
			short ordering = stream.ReadInt16();
			Ordering = ordering == (short)ColumnOrdering.Natural ? ColumnOrdering.Natural : ColumnOrdering.MinimumDegreeAtPlusA;
		}

		public ColumnOrdering Ordering { get; }
	}
}
