/*
 * Holds a composite beam's stud anchor settings as read-only values and renders them as display
 * text or binary data. Write emits a version marker, the five values, then the marker again. Read
 * consumes them in exactly that order and checks the marker at both ends, so the two methods must
 * change together.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The steel headed stud anchors of a composite beam: stud diameter and length, studs per
	/// row (per rib), and a spacing over equal divisions of the beam. Immutable.
	/// </summary>
	public sealed class StudParameters
	{
		private const int Version = 20180515;

		public static StudParameters Default { get; } = new StudParameters(0.75, 4.0, 1, 1, 12.0);

		public StudParameters(double diameter, double length, int studsPerRow, int divisions, double spacing)
		{
			Diameter = diameter;
			Length = length;
			StudsPerRow = studsPerRow;
			Divisions = divisions;
			Spacing = spacing;
		}

		public double Diameter { get; }
		public double Length { get; }
		public int StudsPerRow { get; }
		public int Divisions { get; }
		public double Spacing { get; }

		/// <summary>
		/// Pluralizes only for exactly one stud: 1 gives "stud", while 0 or 2 give "studs".
		/// </summary>
		public string PrintStuds => Unit.ShowWithUnit(Diameter, ETUnit.LENGTH_SMALL_UNIT) + " x " + Unit.ShowWithUnit(Length, ETUnit.LENGTH_SMALL_UNIT)
			+ ", " + StudsPerRow + (StudsPerRow == 1 ? " stud" : " studs") + " per row";

		public string PrintSpacing => Divisions + (Divisions == 1 ? " division" : " divisions") + " @ " + Unit.ShowWithUnit(Spacing, ETUnit.LENGTH_SMALL_UNIT);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(Diameter);
			stream.Write(Length);
			stream.Write(StudsPerRow);
			stream.Write(Divisions);
			stream.Write(Spacing);
			stream.Write(Version);
		}

		public static StudParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(StudParameters), Version);
			// C# evaluates arguments left to right, so the reads follow the constructor's
			// parameter order, which matches the order Write uses.
			var result = new StudParameters(stream.ReadDouble(), stream.ReadDouble(), stream.ReadInt32(), stream.ReadInt32(), stream.ReadDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
