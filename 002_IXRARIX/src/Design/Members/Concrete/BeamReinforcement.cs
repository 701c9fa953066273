/*
 * Holds a beam's longitudinal bar sets keyed by location, together with one yield stress. Every
 * change returns a new instance built from the immutable dictionary. Bars picks the sets that act
 * at a given face and third, Text and TextWithBreaks format them, and IsValid returns the first
 * error message or null. Write and Read move the object through a binary stream that has the
 * version number at both ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The longitudinal bars of a beam by location, with their yield stress. Immutable.
	/// </summary>
	public sealed class BeamReinforcement
	{
		/// <summary>
		/// Written both before and after the data. Read hands it to CheckVersion and later hands
		/// the result to DoubleCheckVersion.
		/// </summary>
		private const int Version = 20180618;

		private readonly ImmutableDictionary<BeamBarLocation, RebarSet> mSets;

		/// <summary>
		/// Gives each location a zero-count set. Instances are only built from this dictionary or
		/// from dictionaries derived from it, so BarSet and Bars always find their keys.
		/// </summary>
		public static BeamReinforcement Empty { get; } = new BeamReinforcement(
			Enum.GetValues(typeof(BeamBarLocation)).Cast<BeamBarLocation>().ToImmutableDictionary(l => l, l => new RebarSet(0, RebarSize.REBAR_5)), 60.0);

		private BeamReinforcement(ImmutableDictionary<BeamBarLocation, RebarSet> sets, double fy)
		{
			mSets = sets;
			Fy = fy;
		}

		public double Fy { get; }

		public RebarSet BarSet(BeamBarLocation location) => mSets[location];

		/// <summary>
		/// SetItem returns a new dictionary with that location replaced; this instance is
		/// unchanged.
		/// </summary>
		public BeamReinforcement With(BeamBarLocation location, int count, RebarSize size) => new BeamReinforcement(mSets.SetItem(location, new RebarSet(count, size)), Fy);

		public BeamReinforcement With(double fy) => new BeamReinforcement(mSets, fy);

		/// <summary>
		/// Only bar sizes are converted; the counts and Fy are kept.
		/// </summary>
		public BeamReinforcement ToggleUSorMetric(bool useMetric) =>
			new BeamReinforcement(mSets.ToImmutableDictionary(p => p.Key, p => new RebarSet(p.Value.Count, p.Value.Size.ToggleUSorMetric(useMetric))), Fy);

		/// <summary>
		/// The top bars in the region, or the bottom bars.
		/// </summary>
		public IEnumerable<RebarSet> Bars(bool bottom, BeamRegion region)
		{
			// Continuous bars come first in every region. For the bottom face, the center set is
			// added only in the Center third. For the top face, the left or right set is added
			// only in its own third, so the top center yields only the continuous set.
			if (bottom)
			{
				yield return mSets[BeamBarLocation.BottomContinuous];
				if (region == BeamRegion.Center)
				{
					yield return mSets[BeamBarLocation.BottomCenter];
				}
			}
			else
			{
				yield return mSets[BeamBarLocation.TopContinuous];
				if (region == BeamRegion.Left)
				{
					yield return mSets[BeamBarLocation.TopLeft];
				}
				if (region == BeamRegion.Right)
				{
					yield return mSets[BeamBarLocation.TopRight];
				}
			}
		}

		private IEnumerable<string> Lines(bool bottom) => bottom
			? new[] { "BC: " + mSets[BeamBarLocation.BottomContinuous].Text(false), "B: " + mSets[BeamBarLocation.BottomCenter].Text(false) }
			: new[] { "TL: " + mSets[BeamBarLocation.TopLeft].Text(false), "TC: " + mSets[BeamBarLocation.TopContinuous].Text(false), "TR: " + mSets[BeamBarLocation.TopRight].Text(false) };

		public string Text(bool bottom) => string.Join(", ", Lines(bottom));

		public string TextWithBreaks(bool bottom) => string.Join("\n", Lines(bottom));

		/// <summary>
		/// Returns the first failing rule in the order Fy, negative counts, continuous bars; null
		/// means valid. For example, Fy 60 with a TopContinuous count of 0 gives the third message.
		/// </summary>
		public string IsValid() =>
			Fy <= 0 ? "Longitudinal bar Fy must be positive."
			: mSets.Values.Any(s => s.Count < 0) ? "Bar counts cannot be negative."
			: mSets[BeamBarLocation.TopContinuous].Count < 1 || mSets[BeamBarLocation.BottomContinuous].Count < 1 ? "Concrete beams need at least one continuous top and bottom bar."
			: null;

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(Fy);
			stream.Write(mSets.Count);
			// Sorting by enum value makes the byte order independent of the dictionary's
			// enumeration order.
			foreach (var pair in mSets.OrderBy(p => p.Key))
			{
				stream.Write((int)pair.Key);
				stream.Write(pair.Value.Count);
				stream.Write((int)pair.Value.Size);
			}
			stream.Write(Version);
		}

		public static BeamReinforcement Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(BeamReinforcement), Version);
			double fy = stream.ReadDouble();
			// Starting from Empty's sets means any location absent from the stream keeps a
			// zero-count set.
			var sets = Empty.mSets;
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var location = (BeamBarLocation)stream.ReadInt32();
				int bars = stream.ReadInt32();
				sets = sets.SetItem(location, new RebarSet(bars, (RebarSize)stream.ReadInt32()));
			}
			stream.DoubleCheckVersion(version);
			return new BeamReinforcement(sets, fy);
		}
	}
}
