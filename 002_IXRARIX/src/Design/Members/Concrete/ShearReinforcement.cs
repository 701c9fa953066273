/*
 * Keeps a stirrup and an optional spacing for the Left, Center and Right regions of a beam,
 * changes them only by making new instances, and formats, checks and stores them. Instances start
 * from Empty or from Read, both of which fill all three regions, and WithStirrup and WithSpacing
 * carry the dictionary forward, so Spacing finds each of those regions. Write and Read use the
 * same field and region order between two copies of Version.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The stirrups of a beam and their spacing in each third of its length; a region without a
	/// spacing has no stirrups. Immutable.
	/// </summary>
	public sealed class ShearReinforcement
	{
		private const int Version = 20180618;

		private readonly ImmutableDictionary<BeamRegion, double?> mSpacing;

		public static ShearReinforcement Empty { get; } = new ShearReinforcement(Stirrup.Default,
			ImmutableDictionary<BeamRegion, double?>.Empty.Add(BeamRegion.Left, null).Add(BeamRegion.Center, null).Add(BeamRegion.Right, null));

		private ShearReinforcement(Stirrup stirrup, ImmutableDictionary<BeamRegion, double?> spacing)
		{
			Stirrup = stirrup;
			mSpacing = spacing;
		}

		public Stirrup Stirrup { get; }

		public double? Spacing(BeamRegion region) => mSpacing[region];

		public ShearReinforcement WithStirrup(Stirrup stirrup) => new ShearReinforcement(stirrup, mSpacing);

		public ShearReinforcement WithSpacing(BeamRegion region, double? spacing) => new ShearReinforcement(Stirrup, mSpacing.SetItem(region, spacing));

		public ShearReinforcement ToggleUSorMetric(bool useMetric) => WithStirrup(Stirrup.WithSize(Stirrup.Size.ToggleUSorMetric(useMetric)));

		/// <summary>
		/// True when at least one region has a spacing; SizeDisplay then shows the stirrup, and
		/// otherwise shows "None" even though a Stirrup is always held.
		/// </summary>
		public bool HasStirrups => mSpacing.Values.Any(s => s.HasValue);

		public string SizeDisplay => HasStirrups ? Stirrup.Size.RebarSizeName() + ", " + Stirrup.Legs + " legs" + (Stirrup.AreClosed ? ", closed" : ", open") : "None";

		private string SpacingText(BeamRegion region) => mSpacing[region].HasValue ? Unit.ShowWithUnit(mSpacing[region].Value, ETUnit.LENGTH_SMALL_UNIT) : "None";

		public string SpacingDisplay => "L: " + SpacingText(BeamRegion.Left) + ", C: " + SpacingText(BeamRegion.Center) + ", R: " + SpacingText(BeamRegion.Right);

		public string SpacingDisplayWithBreaks => "L: " + SpacingText(BeamRegion.Left) + "\nC: " + SpacingText(BeamRegion.Center) + "\nR: " + SpacingText(BeamRegion.Right);

		/// <summary>
		/// Checks run in order and the first failure is returned; a null spacing passes, since the
		/// lifted comparison null &lt;= 0 is false.
		/// </summary>
		public string IsValid() =>
			Stirrup.Fy <= 0 ? "Stirrup Fy must be positive."
			: Stirrup.Legs < 2 ? "Stirrups need at least two legs."
			: mSpacing.Values.Any(s => s <= 0) ? "Stirrup spacing must be positive."
			: null;

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write((int)Stirrup.Size);
			stream.Write(Stirrup.Legs);
			stream.Write(Stirrup.Fy);
			stream.Write(Stirrup.AreClosed);
			// Fixed region order, matched by the three ReadNullDouble calls in Read.
			foreach (var region in new[] { BeamRegion.Left, BeamRegion.Center, BeamRegion.Right })
			{
				mSpacing[region].WriteNull(stream);
			}
			stream.Write(Version);
		}

		public static ShearReinforcement Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(ShearReinforcement), Version);
			// C# evaluates arguments left to right, so these reads follow the order Write used:
			// size, legs, Fy, then closed.
			var stirrup = new Stirrup((RebarSize)stream.ReadInt32(), stream.ReadInt32(), stream.ReadDouble(), stream.ReadBoolean());
			var result = new ShearReinforcement(stirrup, ImmutableDictionary<BeamRegion, double?>.Empty
				.Add(BeamRegion.Left, stream.ReadNullDouble()).Add(BeamRegion.Center, stream.ReadNullDouble()).Add(BeamRegion.Right, stream.ReadNullDouble()));
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
