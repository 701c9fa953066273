using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The bar patterns a slab design may choose from at each location: the two directions of
	/// the bottom mat, of the top mat, and of a single mat. Immutable; equal when every list is.
	/// </summary>
	public sealed class OptimizationSets
	{
		private const int Version = 20191007;

		public OptimizationSets(IEnumerable<SlabRebarSet> bottomX, IEnumerable<SlabRebarSet> bottomY, IEnumerable<SlabRebarSet> topX, IEnumerable<SlabRebarSet> topY,
			IEnumerable<SlabRebarSet> singleX, IEnumerable<SlabRebarSet> singleY)
		{
			BottomX = bottomX.ToImmutableArray();
			BottomY = bottomY.ToImmutableArray();
			TopX = topX.ToImmutableArray();
			TopY = topY.ToImmutableArray();
			SingleX = singleX.ToImmutableArray();
			SingleY = singleY.ToImmutableArray();
		}

		/// <summary>
		/// The same patterns at every location.
		/// </summary>
		public OptimizationSets(IEnumerable<SlabRebarSet> patterns)
			: this(patterns.ToList(), patterns, patterns, patterns, patterns, patterns)
		{
		}

		public OptimizationSets(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(OptimizationSets), Version);
			ImmutableArray<SlabRebarSet> Read() => Enumerable.Range(0, stream.ReadInt32()).Select(i => new SlabRebarSet(stream)).ToImmutableArray();
			BottomX = Read();
			BottomY = Read();
			TopX = Read();
			TopY = Read();
			SingleX = Read();
			SingleY = Read();
			stream.DoubleCheckVersion(version);
		}

		public IReadOnlyList<SlabRebarSet> BottomX { get; }
		public IReadOnlyList<SlabRebarSet> BottomY { get; }
		public IReadOnlyList<SlabRebarSet> TopX { get; }
		public IReadOnlyList<SlabRebarSet> TopY { get; }
		public IReadOnlyList<SlabRebarSet> SingleX { get; }
		public IReadOnlyList<SlabRebarSet> SingleY { get; }

		/// <summary>
		/// The lists in use: the single mat's two, or the bottom and top mats' four.
		/// </summary>
		public IEnumerable<IReadOnlyList<SlabRebarSet>> Locations(bool oneLayer) =>
			oneLayer ? new[] { SingleX, SingleY } : new[] { BottomX, BottomY, TopX, TopY };

		public IEnumerable<SlabRebarSet> Flat(bool oneLayer) => Locations(oneLayer).SelectMany(l => l).Distinct();

		/// <summary>
		/// The patterns for the bars of a face (1 top, -1 bottom) and direction.
		/// </summary>
		public IReadOnlyList<SlabRebarSet> For(bool oneLayer, int face, bool x) =>
			oneLayer ? (x ? SingleX : SingleY) : face > 0 ? (x ? TopX : TopY) : (x ? BottomX : BottomY);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			foreach (var list in new[] { BottomX, BottomY, TopX, TopY, SingleX, SingleY })
			{
				stream.Write(list.Count);
				foreach (var set in list)
				{
					set.Write(stream);
				}
			}
			stream.Write(Version);
		}

		public override bool Equals(object obj) => obj is OptimizationSets other
			&& other.BottomX.SequenceEqual(BottomX) && other.BottomY.SequenceEqual(BottomY) && other.TopX.SequenceEqual(TopX)
			&& other.TopY.SequenceEqual(TopY) && other.SingleX.SequenceEqual(SingleX) && other.SingleY.SequenceEqual(SingleY);

		public override int GetHashCode() => BottomX.Count ^ (TopX.Count << 4) ^ (SingleX.Count << 8);

		public static bool operator ==(OptimizationSets a, OptimizationSets b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));

		public static bool operator !=(OptimizationSets a, OptimizationSets b) => !(a == b);
	}
}
