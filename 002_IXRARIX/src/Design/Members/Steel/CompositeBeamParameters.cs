/*
 * Describes, as an immutable value, the slab, metal deck and shear studs that a composite steel
 * beam is designed with. Every With method goes through Copy, which builds a new instance from the
 * current fields and replaces only the argument it is given. Write puts the fields on a binary
 * stream between two copies of the version tag, with the nested stud parameters written in the
 * middle. Read rebuilds the fields in the same order.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The slab, deck and anchors of a composite steel beam. Immutable.
	/// </summary>
	public sealed class CompositeBeamParameters
	{
		/// <summary>
		/// Written before and after the fields, and checked on reading by CheckVersion and
		/// DoubleCheckVersion.
		/// </summary>
		private const int Version = 20180515;

		/// <summary>
		/// Unshored construction of a 4 ksi, 6 in normal weight slab on 3 in deck with ribs across
		/// the beams, beams 10 ft apart.
		/// </summary>
		public static CompositeBeamParameters Default { get; } = new CompositeBeamParameters(CompositeConstructionType.UnshoredApproximate, 4.0, 6.0, ConcreteWeight.Normal,
			120.0, false, 24.0, MetalDeck.Perpendicular, 3.0, 6.0, 12.0, 2.0 / 144000.0, StudParameters.Default);

		/// <summary>
		/// Returns the shared Default instance itself, not a fresh copy; sharing it is possible
		/// because instances have no setters.
		/// </summary>
		public static CompositeBeamParameters GetPrefered() => Default;

		private CompositeBeamParameters(CompositeConstructionType constructionType, double fc, double slabThickness, ConcreteWeight concreteWeight, double beamSpacing,
			bool isSpandrel, double edgeDistance, MetalDeck deckType, double deckRibHeight, double deckRibWidth, double deckRibSpacing, double deckWeight, StudParameters studs)
		{
			ConstructionType = constructionType;
			Fc = fc;
			SlabThickness = slabThickness;
			ConcreteWeight = concreteWeight;
			BeamSpacing = beamSpacing;
			IsSpandrel = isSpandrel;
			EdgeDistance = edgeDistance;
			DeckType = deckType;
			DeckRibHeight = deckRibHeight;
			DeckRibWidth = deckRibWidth;
			DeckRibSpacing = deckRibSpacing;
			DeckWeight = deckWeight;
			Studs = studs;
		}

		public CompositeConstructionType ConstructionType { get; }
		public double Fc { get; }
		public double SlabThickness { get; }
		public ConcreteWeight ConcreteWeight { get; }
		public double BeamSpacing { get; }
		public bool IsSpandrel { get; }

		/// <summary>
		/// From the beam's centerline to the slab edge, for spandrels.
		/// </summary>
		public double EdgeDistance { get; }

		public MetalDeck DeckType { get; }
		public double DeckRibHeight { get; }
		public double DeckRibWidth { get; }
		public double DeckRibSpacing { get; }

		/// <summary>
		/// Weight per area.
		/// </summary>
		public double DeckWeight { get; }

		public StudParameters Studs { get; }

		/// <summary>
		/// Any argument left null falls back to the current value through ??, so each With method
		/// changes exactly one field. Studs is a reference, so null there also means keep:
		/// WithStuds(null) returns a copy that still has the current studs.
		/// </summary>
		private CompositeBeamParameters Copy(CompositeConstructionType? constructionType = null, double? fc = null, double? slabThickness = null, ConcreteWeight? concreteWeight = null,
			double? beamSpacing = null, bool? isSpandrel = null, double? edgeDistance = null, MetalDeck? deckType = null, double? ribHeight = null, double? ribWidth = null,
			double? ribSpacing = null, double? deckWeight = null, StudParameters studs = null) =>
			new CompositeBeamParameters(constructionType ?? ConstructionType, fc ?? Fc, slabThickness ?? SlabThickness, concreteWeight ?? ConcreteWeight, beamSpacing ?? BeamSpacing,
				isSpandrel ?? IsSpandrel, edgeDistance ?? EdgeDistance, deckType ?? DeckType, ribHeight ?? DeckRibHeight, ribWidth ?? DeckRibWidth, ribSpacing ?? DeckRibSpacing,
				deckWeight ?? DeckWeight, studs ?? Studs);

		public CompositeBeamParameters WithConstructionType(CompositeConstructionType value) => Copy(constructionType: value);
		public CompositeBeamParameters WithFc(double value) => Copy(fc: value);
		public CompositeBeamParameters WithSlabThickness(double value) => Copy(slabThickness: value);
		public CompositeBeamParameters WithConcreteWeight(ConcreteWeight value) => Copy(concreteWeight: value);
		public CompositeBeamParameters WithBeamSpacing(double value) => Copy(beamSpacing: value);
		public CompositeBeamParameters WithIsSpandrel(bool value) => Copy(isSpandrel: value);
		public CompositeBeamParameters WithEdgeDistance(double value) => Copy(edgeDistance: value);
		public CompositeBeamParameters WithDeckType(MetalDeck value) => Copy(deckType: value);
		public CompositeBeamParameters WithDeckRibHeight(double value) => Copy(ribHeight: value);
		public CompositeBeamParameters WithDeckRibWidth(double value) => Copy(ribWidth: value);
		public CompositeBeamParameters WithDeckRibSpacing(double value) => Copy(ribSpacing: value);
		public CompositeBeamParameters WithDeckWeight(double value) => Copy(deckWeight: value);
		public CompositeBeamParameters WithStuds(StudParameters value) => Copy(studs: value);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			// Enums are stored as their int values, so reordering or inserting members of
			// CompositeConstructionType, ConcreteWeight or MetalDeck would change what stored
			// files read back as.
			stream.Write((int)ConstructionType);
			stream.Write(Fc);
			stream.Write(SlabThickness);
			stream.Write((int)ConcreteWeight);
			stream.Write(BeamSpacing);
			stream.Write(IsSpandrel);
			stream.Write(EdgeDistance);
			stream.Write((int)DeckType);
			stream.Write(DeckRibHeight);
			stream.Write(DeckRibWidth);
			stream.Write(DeckRibSpacing);
			stream.Write(DeckWeight);
			// The studs write their own block here, inside this class's version tags, and Read
			// calls StudParameters.Read at the same position.
			Studs.Write(stream);
			stream.Write(Version);
		}

		public static CompositeBeamParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(CompositeBeamParameters), Version);
			// The constructor arguments are evaluated left to right, which keeps this read order
			// the same as Write's field order. The stored ints are cast straight back to their
			// enums.
			var result = new CompositeBeamParameters((CompositeConstructionType)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble(), (ConcreteWeight)stream.ReadInt32(),
				stream.ReadDouble(), stream.ReadBoolean(), stream.ReadDouble(), (MetalDeck)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(),
				stream.ReadDouble(), StudParameters.Read(stream));
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
