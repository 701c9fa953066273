/*
 * Describes bars evenly spaced on a circle, tied or spiral-confined, and stores it in a binary
 * stream. The spiral flag changes the least bar count that Error accepts and the text that
 * ConfinementBarDetails gives. The With methods return new patterns and leave this one unchanged.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// Bars evenly spaced on a circle, confined by ties or by a spiral (whose pitch is the
	/// confinement spacing). Immutable.
	/// </summary>
	public sealed class RoundPattern : ColumnPattern
	{
		/// <summary>
		/// Write puts this tag first but Read does not read it, so the caller reads it to pick this
		/// class.
		/// </summary>
		internal const int Kind = 2;
		private const int Version = 20180620;

		public static RoundPattern SixNumberFours { get; } = new RoundPattern(6, false, RebarSize.REBAR_4, 60.0, RebarSize.REBAR_3, 60.0, 12.0);

		private readonly int mCount;

		public RoundPattern(int count, bool isConfinementSpiral, RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing)
			: base(barSize, mainFy, confinementSize, confinementFy, confinementSpacing)
		{
			mCount = count;
			IsConfinementSpiral = isConfinementSpiral;
		}

		public override int TotalBarCount => mCount;

		public bool IsConfinementSpiral { get; }

		public RoundPattern WithCount(int count) => new RoundPattern(count, IsConfinementSpiral, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		public RoundPattern WithSpiralConfinement(bool spiral) => new RoundPattern(mCount, spiral, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		protected override ColumnPattern With(RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing) =>
			new RoundPattern(mCount, IsConfinementSpiral, barSize, mainFy, confinementSize, confinementFy, confinementSpacing);

		public override bool IsRectanglePattern() => false;

		/// <summary>
		/// Toggling to a rectangle drops the count and the spiral, giving four corner bars with no
		/// intermediates.
		/// </summary>
		public override IColumnReinforcement ToggleRoundRectangle() =>
			new RectangularPattern(0, 0, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		/// <summary>
		/// A spiral is described by its size and its pitch, which is the confinement spacing; ties
		/// use the base text.
		/// </summary>
		public override string ConfinementBarDetails() => IsConfinementSpiral
			? ConfinementSize.RebarSizeName() + " spiral, pitch " + Unit.ShowWithUnit(ConfinementSpacing, ETUnit.LENGTH_SMALL_UNIT)
			: base.ConfinementBarDetails();

		/// <summary>
		/// A spiral needs at least six bars and ties need four, so five bars with a spiral give
		/// "Round patterns need at least 6 bars." The base checks run only once the count passes.
		/// </summary>
		public override string Error() =>
			mCount < (IsConfinementSpiral ? 6 : 4) ? "Round patterns need at least " + (IsConfinementSpiral ? 6 : 4) + " bars." : base.Error();

		public override void Write(BinaryWriter stream)
		{
			stream.Write(Kind);
			stream.Write(Version);
			stream.Write(mCount);
			stream.Write(IsConfinementSpiral);
			WriteCommon(stream);
			stream.Write(Version);
		}

		internal static RoundPattern Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(RoundPattern), Version);
			// Reads the count and the spiral flag in the order Write wrote them, then the shared
			// fields in the order WriteCommon writes them.
			var result = new RoundPattern(stream.ReadInt32(), stream.ReadBoolean(), (RebarSize)stream.ReadInt32(), stream.ReadDouble(), (RebarSize)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
