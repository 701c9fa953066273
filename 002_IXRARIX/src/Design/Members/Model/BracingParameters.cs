/*
 * Keeps one bracing entry for each brace location in an immutable dictionary. Each With method
 * swaps a single entry and returns a new object. ToMemberBracing turns the entries into brace
 * offsets for a member of a given length. Write and Read store the entries as a versioned binary
 * record.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// How a design group is braced at each brace location: the brace type, the spacing for
	/// Specified, the fractions of the length for Fraction, and whether the braces also restrain
	/// twisting. Immutable.
	/// </summary>
	public sealed class BracingParameters
	{
		private const int Version = 20180515;

		private sealed class Entry
		{
			public Entry(BraceType type, double specifiedLu, ImmutableArray<double> fractions, bool isTorsional)
			{
				Type = type;
				SpecifiedLu = specifiedLu;
				Fractions = fractions;
				IsTorsional = isTorsional;
			}

			public BraceType Type { get; }
			public double SpecifiedLu { get; }
			public ImmutableArray<double> Fractions { get; }
			public bool IsTorsional { get; }
		}

		/// <summary>
		/// Holds an entry for every BraceLocation: Default fills them all, With only replaces
		/// existing keys, and Read starts from Default, so the lookups below find every location.
		/// </summary>
		private readonly ImmutableDictionary<BraceLocation, Entry> mEntries;

		/// <summary>
		/// Unbraced at every location; a specified spacing of 10 ft and fractions at mid length
		/// wait for a change of type.
		/// </summary>
		public static BracingParameters Default { get; } = new BracingParameters(
			Enum.GetValues(typeof(BraceLocation)).Cast<BraceLocation>()
				.ToImmutableDictionary(l => l, l => new Entry(BraceType.Unbraced, 120.0, ImmutableArray.Create(0.5), false)));

		private BracingParameters(ImmutableDictionary<BraceLocation, Entry> entries)
		{
			mEntries = entries;
		}

		public BraceType Type(BraceLocation location) => mEntries[location].Type;

		public double SpecifiedLu(BraceLocation location) => mEntries[location].SpecifiedLu;

		public IEnumerable<double> GetFractions(BraceLocation location) => mEntries[location].Fractions;

		public bool IsTorsionalRestraint(BraceLocation location) => mEntries[location].IsTorsional;

		public BracingParameters WithType(BraceLocation location, BraceType type) =>
			With(location, e => new Entry(type, e.SpecifiedLu, e.Fractions, e.IsTorsional));

		public BracingParameters WithSpecifiedLu(BraceLocation location, double lu) =>
			With(location, e => new Entry(e.Type, lu, e.Fractions, e.IsTorsional));

		/// <summary>
		/// Fractions outside 0 to 1 are dropped; the rest are kept sorted.
		/// </summary>
		public BracingParameters WithFractions(BraceLocation location, IEnumerable<double> fractions) =>
			With(location, e => new Entry(e.Type, e.SpecifiedLu, fractions.Where(f => f > 0 && f < 1).Distinct().OrderBy(f => f).ToImmutableArray(), e.IsTorsional));

		public BracingParameters WithTorsionalRestraint(BraceLocation location, bool isTorsional) =>
			With(location, e => new Entry(e.Type, e.SpecifiedLu, e.Fractions, isTorsional));

		/// <summary>
		/// The change receives the current entry, so the other values at that location carry over,
		/// and the other locations are shared with this object.
		/// </summary>
		private BracingParameters With(BraceLocation location, Func<Entry, Entry> change) =>
			new BracingParameters(mEntries.SetItem(location, change(mEntries[location])));

		/// <summary>
		/// The brace points of a member of that length: the member ends, the points the types
		/// give, and the extra brace offsets (for every location that is not continuous).
		/// </summary>
		public MemberBracing ToMemberBracing(double length, IEnumerable<double> braces)
		{
			var extra = braces.ToList();
			var points = ImmutableDictionary<BraceLocation, ImmutableArray<double>>.Empty;
			var continuous = ImmutableHashSet<BraceLocation>.Empty;
			foreach (var pair in mEntries)
			{
				var entry = pair.Value;
				switch (entry.Type)
				{
					// A continuous location gets no points; MemberBracing gives it an unbraced
					// length of zero.
					case BraceType.Continuous:
						continuous = continuous.Add(pair.Key);
						break;
					case BraceType.Specified:
						// The count is the number of segments at this spacing, rounded up, with a
						// small tolerance so an exact multiple adds no extra segment. Length 300
						// at 120 gives 3 segments with braces at 120 and 240; length 240 gives 2
						// with one brace at 120. A spacing of zero or less gives 1.
						int count = entry.SpecifiedLu > 0 ? (int)Math.Ceiling(length / entry.SpecifiedLu - 1e-9) : 1;
						// Math.Max keeps the count from going below zero when the length is zero;
						// Points drops offsets outside the member and adds both ends.
						points = points.Add(pair.Key, MemberBracing.Points(length, Enumerable.Range(1, Math.Max(count - 1, 0)).Select(i => i * entry.SpecifiedLu).Concat(extra)));
						break;
					case BraceType.Fraction:
						// Fractions scale with the length, so 0.5 on a member 200 long puts a
						// brace at 100.
						points = points.Add(pair.Key, MemberBracing.Points(length, entry.Fractions.Select(f => f * length).Concat(extra)));
						break;
					default:
						// Unbraced, or any other type, is braced only at the ends and the extra
						// offsets.
						points = points.Add(pair.Key, MemberBracing.Points(length, extra));
						break;
				}
			}
			return new MemberBracing(length, points, continuous);
		}

		/// <summary>
		/// Reports the first problem found, or null when the values are valid; a stored spacing or
		/// fraction list is checked only under the type that uses it.
		/// </summary>
		public string IsValid() =>
			mEntries.Values.Any(e => e.Type == BraceType.Specified && e.SpecifiedLu <= 0) ? "Specified unbraced lengths must be positive."
			: mEntries.Values.Any(e => e.Type == BraceType.Fraction && e.Fractions.IsEmpty) ? "At least one brace fraction between 0 and 1 is required."
			: null;

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(mEntries.Count);
			// Ordering by location makes the bytes independent of the dictionary's enumeration
			// order.
			foreach (var pair in mEntries.OrderBy(p => p.Key))
			{
				stream.Write((int)pair.Key);
				stream.Write((int)pair.Value.Type);
				stream.Write(pair.Value.SpecifiedLu);
				stream.Write(pair.Value.Fractions.Length);
				foreach (var f in pair.Value.Fractions)
				{
					stream.Write(f);
				}
				stream.Write(pair.Value.IsTorsional);
			}
			stream.Write(Version);
		}

		public static BracingParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(BracingParameters), Version);
			// Starting from Default means a location missing from the file stays unbraced, and a
			// location read twice keeps the last entry.
			var entries = Default.mEntries;
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var location = (BraceLocation)stream.ReadInt32();
				var type = (BraceType)stream.ReadInt32();
				double lu = stream.ReadDouble();
				var fractions = Enumerable.Range(0, stream.ReadInt32()).Select(_ => stream.ReadDouble()).ToImmutableArray();
				entries = entries.SetItem(location, new Entry(type, lu, fractions, stream.ReadBoolean()));
			}
			stream.DoubleCheckVersion(version);
			return new BracingParameters(entries);
		}
	}
}
