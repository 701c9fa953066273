using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members.KFactors;

namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// A member as the design checks take it: material, section, length, brace points, effective
	/// length factors, framing and its demands in every result case. Connections are offsets
	/// from the start where members frame in; they are checked besides the analysis stations.
	/// </summary>
	public sealed class DesignMember
	{
		private readonly ImmutableArray<double> mConnections;
		private readonly ImmutableArray<MemberDemands> mResults;

		public DesignMember(int memberID, IMaterial concrete, ISection shape, double length, IEnumerable<double> connections, MemberBracing bracing, KPair kFactors, Framing framing, IEnumerable<MemberDemands> results)
		{
			Debugging.AssertObject(shape, "shape sent to DesignMember");
			ID = memberID;
			Material = concrete;
			Section = shape;
			Length = length;
			mConnections = (connections ?? Enumerable.Empty<double>()).Where(c => c > 0 && c < length).ToImmutableArray();
			Bracing = bracing ?? Model.Bracing.MakeUnbraced(length);
			KFactors = kFactors ?? KPair.One;
			Framing = framing;
			mResults = results.ToImmutableArrayOrEmpty();
		}

		public int ID { get; }
		public IMaterial Material { get; }
		public ISection Section { get; }
		public double Length { get; }
		public MemberBracing Bracing { get; }
		public KPair KFactors { get; }
		public Framing Framing { get; }
		public IReadOnlyList<MemberDemands> Results => mResults;

		/// <summary>
		/// The offsets to check for one result: its analysis stations and the connections.
		/// </summary>
		public IEnumerable<double> Stations(MemberDemands demands) =>
			Enumerable.Range(0, demands.Locations).Select(demands.Offset).Concat(mConnections)
				.OrderBy(o => o).Aggregate(new List<double>(), (list, o) =>
				{
					if (list.Count == 0 || !DoubleUtility.EqualsWithTolerance(list[list.Count - 1], o, 1e-6))
					{
						list.Add(o);
					}
					return list;
				});
	}
}
