using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// One direction of slab bars: a bar size at a spacing. Immutable; equal when size and
	/// spacing are.
	/// </summary>
	public sealed class SlabRebarSet
	{
		private const int Version = 20160620;

		public static SlabRebarSet FourAtTwelve { get; } = new SlabRebarSet(RebarSize.REBAR_4, 12.0);

		public SlabRebarSet(RebarSize size, double spacing)
		{
			Size = size;
			Spacing = spacing;
		}

		public SlabRebarSet(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(SlabRebarSet), Version);
			Size = (RebarSize)stream.ReadInt32();
			Spacing = stream.ReadDouble();
			stream.DoubleCheckVersion(version);
		}

		public RebarSize Size { get; }

		public double Spacing { get; }

		public double BarDiameter => Size.RebarDiameter();

		/// <summary>
		/// Bar area per unit width of slab.
		/// </summary>
		public double AreaPerInch => Size.RebarArea() / Spacing;

		/// <summary>
		/// "#5 @ 12 in"; without the unit when showUnit is false.
		/// </summary>
		public string Text(bool showUnit) =>
			Size.RebarSizeName() + " @ " + (showUnit ? Unit.ShowWithUnit(Spacing, ETUnit.LENGTH_SMALL_UNIT) : Unit.ShowNoUnit(Spacing, ETUnit.LENGTH_SMALL_UNIT));

		public string Text() => Text(true);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write((int)Size);
			stream.Write(Spacing);
			stream.Write(Version);
		}

		public override bool Equals(object obj) => obj is SlabRebarSet other && other.Size == Size && Core.Utility.DoubleUtility.Equals(other.Spacing, Spacing);

		public override int GetHashCode() => Size.GetHashCode();

		public override string ToString() => Text();
	}
}
