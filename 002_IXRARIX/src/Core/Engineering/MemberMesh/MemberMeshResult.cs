using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// Where along each member the member mesh puts its inner nodes: ascending fractions of the
	/// length from Node1, by member ID.
	/// </summary>
	public class MemberMeshResult : IPipelineResult
	{
		private readonly ImmutableDictionary<int, IReadOnlyList<double>> mStations;

		public MemberMeshResult(PipelineError error)
		{
			TaskInfo = new TaskInfo(error);
			mStations = ImmutableDictionary<int, IReadOnlyList<double>>.Empty;
		}

		public MemberMeshResult(IDictionary<int, IReadOnlyList<double>> stations)
		{
			TaskInfo = TaskInfo.Default;
			mStations = stations.ToImmutableDictionary();
		}

		private MemberMeshResult(MemberMeshResult other, PipelineLog log)
		{
			TaskInfo = other.TaskInfo.WithLog(log);
			mStations = other.mStations;
		}

		public TaskInfo TaskInfo { get; }

		/// <summary>
		/// The fractions for the member, empty when nothing splits it; null for a member that was
		/// not meshed.
		/// </summary>
		public IReadOnlyList<double> Results(int memberID) => mStations.TryGetValue(memberID, out var stations) ? stations : null;

		/// <summary>
		/// The members that have an inner mesh node at the point.
		/// </summary>
		public IEnumerable<T> MembersAt<T>(IPoint3D point, IEnumerable<T> members, double tolerance) where T : IMember
		{
			return members.Where(m => (Results(m.ID) ?? new double[0]).Any(t =>
			{
				var a = m.Node1;
				var b = m.Node2;
				double dx = a.X + t * (b.X - a.X) - point.X, dy = a.Y + t * (b.Y - a.Y) - point.Y, dz = a.Z + t * (b.Z - a.Z) - point.Z;
				return dx * dx + dy * dy + dz * dz <= tolerance * tolerance;
			}));
		}

		IPipelineResult IPipelineResult.WithLog(PipelineLog log) => new MemberMeshResult(this, log);
	}
}
