/*
 * Holds the clear covers that a beam check reads, shows them as lines of text, validates them and
 * stores them in a binary stream. Changes go through the With methods, each of which returns a new
 * cover.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// Clear cover of a beam's stirrups at its top, bottom and sides. Immutable.
	/// </summary>
	public sealed class ConcreteBeamCover
	{
		private const int Version = 20180618;

		/// <summary>
		/// 1.5 in at the top and sides, 3 in at the bottom (cast against earth).
		/// </summary>
		public static ConcreteBeamCover Default { get; } = new ConcreteBeamCover(1.5, 3.0, 1.5);

		public ConcreteBeamCover(double top, double bottom, double side)
		{
			Top = top;
			Bottom = bottom;
			Side = side;
		}

		public double Top { get; }
		public double Bottom { get; }
		public double Side { get; }

		public ConcreteBeamCover WithTop(double top) => new ConcreteBeamCover(top, Bottom, Side);
		public ConcreteBeamCover WithBottom(double bottom) => new ConcreteBeamCover(Top, bottom, Side);
		public ConcreteBeamCover WithSide(double side) => new ConcreteBeamCover(Top, Bottom, side);

		public string TextWithBreaks => "Top: " + Unit.ShowWithUnit(Top, ETUnit.LENGTH_SMALL_UNIT) + "\nBottom: " + Unit.ShowWithUnit(Bottom, ETUnit.LENGTH_SMALL_UNIT) + "\nSide: " + Unit.ShowWithUnit(Side, ETUnit.LENGTH_SMALL_UNIT);

		/// <summary>
		/// Returns the error text, or null when all three covers are above zero.
		/// </summary>
		public string IsValid() => Top <= 0 || Bottom <= 0 || Side <= 0 ? "Covers must be positive." : null;

		/// <summary>
		/// The version comes before and after the three covers. Read takes the covers in the same
		/// order (top, bottom, side) and passes the version it got to DoubleCheckVersion.
		/// </summary>
		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(Top);
			stream.Write(Bottom);
			stream.Write(Side);
			stream.Write(Version);
		}

		public static ConcreteBeamCover Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(ConcreteBeamCover), Version);
			var result = new ConcreteBeamCover(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
