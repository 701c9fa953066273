using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The bars of a concrete column: longitudinal bars of one size and their confinement (ties,
	/// or a spiral for round patterns). Immutable.
	/// </summary>
	public interface IColumnReinforcement
	{
		RebarSize BarSize { get; }
		double MainFy { get; }
		RebarSize ConfinementSize { get; }
		double ConfinementFy { get; }

		/// <summary>
		/// The tie spacing, or the pitch of a spiral.
		/// </summary>
		double ConfinementSpacing { get; }

		int TotalBarCount { get; }

		IColumnReinforcement WithBarSize(RebarSize size);
		IColumnReinforcement WithMainFy(double fy);
		IColumnReinforcement WithConfinementSize(RebarSize size);
		IColumnReinforcement WithConfinementFy(double fy);
		IColumnReinforcement WithConfinementSpacing(double spacing);

		bool IsRectanglePattern();
		bool IsRoundPattern();

		/// <summary>
		/// The default pattern of the other shape, keeping the bar sizes and yield stresses.
		/// </summary>
		IColumnReinforcement ToggleRoundRectangle();

		/// <summary>
		/// The total area of the longitudinal bars.
		/// </summary>
		double LongitudinalAs();

		string LongitudinalBarDetails();
		string ConfinementBarDetails();

		/// <summary>
		/// Null when the pattern can be built; otherwise why not.
		/// </summary>
		string Error();

		void Write(BinaryWriter stream);

		static IColumnReinforcement Read(BinaryReader stream)
		{
			int kind = stream.ReadInt32();
			switch (kind)
			{
				case RectangularPattern.Kind:
					return RectangularPattern.Read(stream);
				case RoundPattern.Kind:
					return RoundPattern.Read(stream);
				default:
					throw new IXRARIXException("Unknown column reinforcement pattern " + kind + ".");
			}
		}
	}
}
