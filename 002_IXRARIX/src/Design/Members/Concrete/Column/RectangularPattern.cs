/*
 * Describes a tied bar layout for rectangular columns and stores it in a binary stream. The bar
 * count is the four corner bars plus pairs of intermediate bars on opposite faces. The With
 * methods and ToggleRoundRectangle return new patterns and leave this one unchanged, and Write and
 * Read must agree field by field.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// Bars around a rectangular column: one at each corner, ZIntermediateCount more along each of
	/// the two faces that run in z, YIntermediateCount more along each of the two faces that run
	/// in y; tied. Immutable.
	/// </summary>
	public sealed class RectangularPattern : ColumnPattern
	{
		/// <summary>
		/// Write puts this tag first, but Read starts at the version, so whatever calls Read must
		/// already have read the tag to choose this class.
		/// </summary>
		internal const int Kind = 1;
		private const int Version = 20180620;

		public static RectangularPattern FourNumberSixes { get; } = new RectangularPattern(0, 0, RebarSize.REBAR_6, 60.0, RebarSize.REBAR_3, 60.0, 12.0);

		public RectangularPattern(int zIntermediateCount, int yIntermediateCount, RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing)
			: base(barSize, mainFy, confinementSize, confinementFy, confinementSpacing)
		{
			ZIntermediateCount = zIntermediateCount;
			YIntermediateCount = yIntermediateCount;
		}

		public int ZIntermediateCount { get; }

		public int YIntermediateCount { get; }

		/// <summary>
		/// Four corners plus one pair of bars for each intermediate count: 1 in z and 2 in y give 4
		/// + 2 × 3 = 10 bars.
		/// </summary>
		public override int TotalBarCount => 4 + 2 * (ZIntermediateCount + YIntermediateCount);

		public RectangularPattern WithZCount(int count) => new RectangularPattern(count, YIntermediateCount, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		public RectangularPattern WithYCount(int count) => new RectangularPattern(ZIntermediateCount, count, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		protected override ColumnPattern With(RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing) =>
			new RectangularPattern(ZIntermediateCount, YIntermediateCount, barSize, mainFy, confinementSize, confinementFy, confinementSpacing);

		public override bool IsRectanglePattern() => true;

		/// <summary>
		/// The round pattern gets six bars, the count of SixNumberFours, with ties, and keeps this
		/// pattern's bar size, strengths and confinement.
		/// </summary>
		public override IColumnReinforcement ToggleRoundRectangle() =>
			new RoundPattern(RoundPattern.SixNumberFours.TotalBarCount, false, BarSize, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);

		public override string Error() =>
			ZIntermediateCount < 0 || YIntermediateCount < 0 ? "Intermediate bar counts cannot be negative." : base.Error();

		public override void Write(BinaryWriter stream)
		{
			stream.Write(Kind);
			stream.Write(Version);
			stream.Write(ZIntermediateCount);
			stream.Write(YIntermediateCount);
			WriteCommon(stream);
			stream.Write(Version);
		}

		internal static RectangularPattern Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(RectangularPattern), Version);
			// C# evaluates arguments left to right, so the reads run in the order Write wrote the
			// fields; the five after the two counts must follow the order WriteCommon writes in.
			var result = new RectangularPattern(stream.ReadInt32(), stream.ReadInt32(), (RebarSize)stream.ReadInt32(), stream.ReadDouble(), (RebarSize)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
