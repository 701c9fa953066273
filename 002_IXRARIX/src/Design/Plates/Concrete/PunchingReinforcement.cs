/*
 * Describes the headed stud or stirrup reinforcement around one support, in two forms. The
 * immutable class is saved to and read from a binary stream between two copies of its version
 * number, compared by value, and shown as a one-line summary. The nested Builder is an editable
 * grid object: it starts from an existing instance or from preset values, and ToImmutable turns it
 * back into an instance or null. IsValid reports the first broken rule, but neither constructor
 * applies it.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Shear reinforcement of a slab around a pier or pile: headed studs or stirrups, with the
	/// area of one peripheral line (all legs or studs on it), the spacing of the lines, their yield
	/// stress, how far from the face of the support they reach, and the widths of the bands they
	/// form along X and Y. Immutable.
	/// </summary>
	public sealed class PunchingReinforcement
	{
		/// <summary>
		/// Written before and after the seven fields and checked at both ends when reading.
		/// </summary>
		private const int Version = 20210830;

		public PunchingReinforcement(bool isStuds, double av, double spacing, double fyt, double offsetDistance, double xReinfGroupWidth, double yReinfGroupWidth)
		{
			IsStuds = isStuds;
			Av = av;
			Spacing = spacing;
			Fyt = fyt;
			OffsetDistance = offsetDistance;
			XReinfGroupWidth = xReinfGroupWidth;
			YReinfGroupWidth = yReinfGroupWidth;
		}

		public PunchingReinforcement(BinaryReader stream)
		{
			// CheckVersion checks the leading number and DoubleCheckVersion the trailing one. The
			// reads between them follow Write field by field, so the two methods must change
			// together.
			int version = stream.CheckVersion(nameof(PunchingReinforcement), Version);
			IsStuds = stream.ReadBoolean();
			Av = stream.ReadDouble();
			Spacing = stream.ReadDouble();
			Fyt = stream.ReadDouble();
			OffsetDistance = stream.ReadDouble();
			XReinfGroupWidth = stream.ReadDouble();
			YReinfGroupWidth = stream.ReadDouble();
			stream.DoubleCheckVersion(version);
		}

		public bool IsStuds { get; }
		public double Av { get; }
		public double Spacing { get; }
		public double Fyt { get; }

		/// <summary>
		/// From the face of the support to the outermost line.
		/// </summary>
		public double OffsetDistance { get; }

		public double XReinfGroupWidth { get; }
		public double YReinfGroupWidth { get; }

		/// <summary>
		/// Shows only the kind, area, spacing and extent. Fy and the band widths are left out, so
		/// two instances that differ only in those fields show the same text.
		/// </summary>
		public string Display => (IsStuds ? "Headed studs" : "Stirrups") + ": Av = " + Unit.ShowWithUnit(Av, ETUnit.AREA_SMALL_UNIT)
			+ " @ " + Unit.ShowWithUnit(Spacing, ETUnit.LENGTH_SMALL_UNIT) + " to " + Unit.ShowWithUnit(OffsetDistance, ETUnit.LENGTH_SMALL_UNIT);

		/// <summary>
		/// Returns the message of the first failing group, or null. The first group covers area,
		/// spacing and Fy. For example, Av 0.88 with Spacing 0 gives the first message even if a
		/// band width is also zero.
		/// </summary>
		public string IsValid() =>
			Av <= 0 || Spacing <= 0 || Fyt <= 0 ? "Punching reinforcement needs a positive area, spacing and Fy."
			: OffsetDistance <= 0 || XReinfGroupWidth <= 0 || YReinfGroupWidth <= 0 ? "The extent and widths of punching reinforcement must be positive."
			: null;

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(IsStuds);
			stream.Write(Av);
			stream.Write(Spacing);
			stream.Write(Fyt);
			stream.Write(OffsetDistance);
			stream.Write(XReinfGroupWidth);
			stream.Write(YReinfGroupWidth);
			stream.Write(Version);
		}

		public override bool Equals(object obj) => obj is PunchingReinforcement other && other.IsStuds == IsStuds && other.Av.Equals(Av) && other.Spacing.Equals(Spacing)
			&& other.Fyt.Equals(Fyt) && other.OffsetDistance.Equals(OffsetDistance) && other.XReinfGroupWidth.Equals(XReinfGroupWidth) && other.YReinfGroupWidth.Equals(YReinfGroupWidth);

		/// <summary>
		/// Uses only Av and Spacing. Instances that are equal under Equals share both values, so
		/// they hash alike; instances that differ only in other fields share a hash.
		/// </summary>
		public override int GetHashCode() => Av.GetHashCode() ^ Spacing.GetHashCode();

		/// <summary>
		/// Two nulls are equal. A null left side with a non-null right is unequal, and Equals is
		/// not called.
		/// </summary>
		public static bool operator ==(PunchingReinforcement a, PunchingReinforcement b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));

		public static bool operator !=(PunchingReinforcement a, PunchingReinforcement b) => !(a == b);

		/// <summary>
		/// Grid rows for punching reinforcement; ToImmutable gives null while none is used.
		/// </summary>
		[DisplayName("Punching Reinforcement")]
		public sealed class Builder : UIObject
		{
			/// <summary>
			/// Shared by every row so the grid shows them under one heading.
			/// </summary>
			private const string CategoryName = "Punching Reinforcement";

			public Builder(PunchingReinforcement reinforcement)
			{
				// Records whether an instance was passed in. When it is null, the rows still get
				// preset values, so switching IsUsed on shows a complete entry to edit.
				IsUsed = reinforcement != null;
				// The preset only fills the rows; ToImmutable returns it only after IsUsed is set.
				var r = reinforcement ?? new PunchingReinforcement(true, 0.88, 3.0, 51.0, 12.0, 6.0, 6.0);
				IsStuds = r.IsStuds;
				Av = r.Av;
				Spacing = r.Spacing;
				Fyt = r.Fyt;
				OffsetDistance = r.OffsetDistance;
				XReinfGroupWidth = r.XReinfGroupWidth;
				YReinfGroupWidth = r.YReinfGroupWidth;
			}

			[Category(CategoryName)]
			[DisplayName("Use Reinforcement?")]
			[Description("Is the slab reinforced for punching shear around this support?")]
			[BooleanText("Yes", "No")]
			public bool IsUsed { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Headed Studs?")]
			[Description("Headed shear studs (Yes) or stirrups (No).")]
			[BooleanText("Yes", "No")]
			public bool IsStuds { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Av per Line")]
			[Description("Area of all studs or stirrup legs on one peripheral line around the support.")]
			[Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double Av { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Line Spacing")]
			[Description("Spacing of the peripheral lines of reinforcement.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double Spacing { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Fy")]
			[Description("Yield stress of the studs or stirrups.")]
			[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double Fyt { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Extent")]
			[Description("Distance from the face of the support to the outermost line of reinforcement.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double OffsetDistance { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Band Width (X)")]
			[Description("Width of the band of reinforcement that runs along X.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double XReinfGroupWidth { get; set; }

			[Category(CategoryName)]
			[DisplayName("  Band Width (Y)")]
			[Description("Width of the band of reinforcement that runs along Y.")]
			[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
			public double YReinfGroupWidth { get; set; }

			/// <summary>
			/// Hides every row except IsUsed while IsUsed is off. The category name is not
			/// consulted.
			/// </summary>
			public override bool Visible(string propertyName, string categoryName) => propertyName == nameof(IsUsed) || IsUsed;

			/// <summary>
			/// Builds a new instance from the edited rows without applying IsValid. When IsUsed is
			/// off, the edited values are dropped and null is returned.
			/// </summary>
			public PunchingReinforcement ToImmutable() => IsUsed ? new PunchingReinforcement(IsStuds, Av, Spacing, Fyt, OffsetDistance, XReinfGroupWidth, YReinfGroupWidth) : null;
		}
	}
}
