/*
 * Base for column bar patterns. It stores the longitudinal bar size and yield stress, and the
 * confinement bar size, yield stress and spacing. Each IColumnReinforcement WithX method goes
 * through the abstract With, so the result is a new subclass instance that differs in one value.
 * Subclasses supply the bar count, the shape test, the round/rectangle toggle and Write. The
 * protected WriteCommon emits the shared fields in a fixed order.
 */
using System.IO;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// What the rectangular and round column patterns share: bar size, confinement and their
	/// yield stresses.
	/// </summary>
	public abstract class ColumnPattern : IColumnReinforcement
	{
		protected ColumnPattern(RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing)
		{
			BarSize = barSize;
			MainFy = mainFy;
			ConfinementSize = confinementSize;
			ConfinementFy = confinementFy;
			ConfinementSpacing = confinementSpacing;
		}

		public RebarSize BarSize { get; }
		public double MainFy { get; }
		public RebarSize ConfinementSize { get; }
		public double ConfinementFy { get; }
		public double ConfinementSpacing { get; }

		public abstract int TotalBarCount { get; }

		/// <summary>
		/// Each subclass builds an instance of its own type here, so pattern-specific counts carry
		/// over.
		/// </summary>
		protected abstract ColumnPattern With(RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing);

		public IColumnReinforcement WithBarSize(RebarSize size) => With(size, MainFy, ConfinementSize, ConfinementFy, ConfinementSpacing);
		public IColumnReinforcement WithMainFy(double fy) => With(BarSize, fy, ConfinementSize, ConfinementFy, ConfinementSpacing);
		public IColumnReinforcement WithConfinementSize(RebarSize size) => With(BarSize, MainFy, size, ConfinementFy, ConfinementSpacing);
		public IColumnReinforcement WithConfinementFy(double fy) => With(BarSize, MainFy, ConfinementSize, fy, ConfinementSpacing);
		public IColumnReinforcement WithConfinementSpacing(double spacing) => With(BarSize, MainFy, ConfinementSize, ConfinementFy, spacing);

		public abstract bool IsRectanglePattern();

		/// <summary>
		/// True for any pattern whose IsRectanglePattern is false.
		/// </summary>
		public bool IsRoundPattern() => !IsRectanglePattern();

		public abstract IColumnReinforcement ToggleRoundRectangle();

		/// <summary>
		/// Total longitudinal area; for example, 8 bars give eight times one bar's area.
		/// </summary>
		public double LongitudinalAs() => TotalBarCount * BarSize.RebarArea();

		public string LongitudinalBarDetails() => TotalBarCount + "-" + BarSize.RebarSizeName();

		/// <summary>
		/// Virtual, so a subclass can replace this default tie description.
		/// </summary>
		public virtual string ConfinementBarDetails() => ConfinementSize.RebarSizeName() + " ties @ " + Unit.ShowWithUnit(ConfinementSpacing, ETUnit.LENGTH_SMALL_UNIT);

		/// <summary>
		/// Returns the first failing rule or null. Bar sizes and counts are not tested here.
		/// </summary>
		public virtual string Error() =>
			MainFy <= 0 || ConfinementFy <= 0 ? "Bar yield stresses must be positive."
			: ConfinementSpacing <= 0 ? "The confinement spacing must be positive."
			: null;

		protected void WriteCommon(BinaryWriter stream)
		{
			// Sizes are stored as their enum integer values, so enum order matters to old files.
			stream.Write((int)BarSize);
			stream.Write(MainFy);
			stream.Write((int)ConfinementSize);
			stream.Write(ConfinementFy);
			stream.Write(ConfinementSpacing);
		}

		public abstract void Write(BinaryWriter stream);
	}
}
