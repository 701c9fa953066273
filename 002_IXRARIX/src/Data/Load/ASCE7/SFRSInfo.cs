/*
 * Holds the seismic force resisting system factors as an immutable value, with a nested mutable
 * Builder for editing. The Builder copies values out of an SFRSInfo and shows them as editable
 * properties, with category and visibility overrides. It reads and writes them in a fixed binary
 * order wrapped in a version stamp, and ToImmutable turns them back into a new SFRSInfo. The
 * immutable constructor asserts that the overstrength and redundancy lists have exactly three
 * entries (X, Y, Z) and that the two irregularity flags agree. IsValid returns the first failing
 * check as a message, or null when everything passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Load.Building_Codes.ASCE7;
using static IXRARIX.Core.Units.ETUnitRange;
using static IXRARIX.Core.Utility.Debugging;
using static IXRARIX.Core.Utility.DoubleUtility;
using static System.Linq.Enumerable;
using static IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.Data.Load.ASCE7
{
	/// <summary>
	/// Represents the information about the seismic force resisting system (SFRS) of a structure.
	/// </summary>
	[DisplayName("Seismic Force Resisting System")]
	public class SFRSInfo : IASCE7Data
	{
		/// <summary>
		/// Builder provides a mutable version of SFRSInfo to be used during steps like user data entry.
		/// </summary>
		[DisplayName("Seismic Force Resisting System")]
		public class Builder : UIObject, IReadWrite
		{
			private bool mHasStructuralIrregularity;
			private bool mType5Irregularity;
			/// <summary>
			/// Factors start at 1.0, but the constructor below overwrites every one of them from
			/// the source SFRSInfo.
			/// </summary>
			private double mR = 1.0;
			private double mCd = 1.0;
			private double mOmegaX = 1.0;
			private double mOmegaY = 1.0;
			private double mOmegaZ = 1.0;
			private double mRhoX = 1.0;
			private double mRhoY = 1.0;
			private double mRhoZ = 1.0;

			/// <summary>
			/// The irregularity flag is written to the field, so the setter's side effects
			/// (clearing Type5Irregularity and calling InvalidateCategories) do not run. Indexing
			/// Omega and Rho at 0 to 2 relies on the SFRSInfo constructor's three-entry assertion.
			/// </summary>
			public Builder(SFRSInfo data)
			{
				mHasStructuralIrregularity = data.HasStructuralIrregularity;
				Type5Irregularity = data.Type5Irregularity;
				R = data.R;
				Cd = data.Cd;
				OmegaX = data.Omega[0];
				OmegaY = data.Omega[1];
				OmegaZ = data.Omega[2];
				RhoX = data.Rho[0];
				RhoY = data.Rho[1];
				RhoZ = data.Rho[2];
			}

			/// <summary>
			/// New three-element arrays are built in X, Y, Z order. The SFRSInfo constructor
			/// asserts that Type5Irregularity is false whenever HasStructuralIrregularity is false.
			/// </summary>
			public SFRSInfo ToImmutable() =>
				new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, new[] { OmegaX, OmegaY, OmegaZ }, new[] { RhoX, RhoY, RhoZ });

			[DisplayName("Has Structural Irregularity")]
			[BooleanText("Yes", "No")]
			[Description("Does the structure have an irregularity as defined in Section 12.3.2?")]
			public bool HasStructuralIrregularity
			{
				get => mHasStructuralIrregularity;
				// Setting the flag to false also clears Type5Irregularity, which keeps the pair in
				// the state the immutable constructor accepts. InvalidateCategories runs on every
				// assignment, and Visible shows Type5Irregularity only while this flag is true.
				set
				{
					mHasStructuralIrregularity = value;
					if (!mHasStructuralIrregularity)
					{
						Type5Irregularity = false;
					}

					InvalidateCategories();
				}
			}

			[BooleanText("Yes", "No")]
			[DisplayName("Type 5 Horizontal Irregularity?")]
			[Description("Does a Type 5 horizontal irregularity exist, as defined in Table 12.3-1?")]
			public bool Type5Irregularity
			{
				get => mType5Irregularity;
				set => mType5Irregularity = value;
			}

			[DisplayName("Response Coefficient, R")]
			[Description("The response modification coefficient for the seismic force resisting system.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double R
			{
				get => mR;
				set => mR = value;
			}

			[DisplayName("Deflection Amplification, Cd")]
			[Description("The deflection amplification factor for the seismic force resisting system.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double Cd
			{
				get => mCd;
				set => mCd = value;
			}

			[DisplayName("X Overstrength")]
			[Description("The overstrength factor for the seismic force resisting system in the X-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double OmegaX
			{
				get => mOmegaX;
				set => mOmegaX = value;
			}

			[DisplayName("Y Overstrength")]
			[Description("The overstrength factor for the seismic force resisting system in the Y-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double OmegaY
			{
				get => mOmegaY;
				set => mOmegaY = value;
			}

			[DisplayName("Z Overstrength")]
			[Description("The overstrength factor for the seismic force resisting system in the Z-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double OmegaZ
			{
				get => mOmegaZ;
				set => mOmegaZ = value;
			}

			[DisplayName("X Redundancy")]
			[Description("The redundancy factor for the seismic force resisting system in the X-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double RhoX
			{
				get => mRhoX;
				set => mRhoX = value;
			}

			[DisplayName("Y Redundancy")]
			[Description("The redundancy factor for the seismic force resisting system in the Y-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double RhoY
			{
				get => mRhoY;
				set => mRhoY = value;
			}

			[DisplayName("Z Redundancy")]
			[Description("The redundancy factor for the seismic force resisting system in the Z-direction.")]
			[Units(UNITLESS_UNIT, POSITIVE_VALUE)]
			public double RhoZ
			{
				get => mRhoZ;
				set => mRhoZ = value;
			}

			/// <summary>
			/// Every property, whatever its name, falls in the single category shared with the
			/// class display name.
			/// </summary>
			public override string Category(string propertyName) => "Seismic Force Resisting System";

			/// <summary>
			/// Only Type5Irregularity has a rule of its own: it is shown only while
			/// HasStructuralIrregularity is true. All other properties defer to the base class.
			/// </summary>
			public override bool Visible(string propertyName, string categoryName)
			{
				switch (propertyName)
				{
					case nameof(Type5Irregularity):
						return HasStructuralIrregularity;
					default:
						return base.Visible(propertyName, categoryName);
				}
			}

			#region IReadWrite Implementation

			public void Write(BinaryWriter stream)
			{
				// The same version value is written before and after the two booleans and eight
				// doubles, and Read must consume the fields in exactly this order.
				const int version = 20201022;
				stream.Write(version);

				stream.Write(mHasStructuralIrregularity);
				stream.Write(Type5Irregularity);
				stream.Write(R);
				stream.Write(Cd);
				stream.Write(OmegaX);
				stream.Write(OmegaY);
				stream.Write(OmegaZ);
				stream.Write(RhoX);
				stream.Write(RhoY);
				stream.Write(RhoZ);

				stream.Write(version);
			}

			public void Read(BinaryReader stream)
			{
				// The version returned by CheckVersion is passed to DoubleCheckVersion after the
				// fields, matching the trailing stamp that Write emits.
				var version = ReadFile.CheckVersion(stream, nameof(Builder), 20201022);

				// Reading into the field skips the setter, so loading does not call
				// InvalidateCategories and does not clear Type5Irregularity.
				mHasStructuralIrregularity = stream.ReadBoolean();
				Type5Irregularity = stream.ReadBoolean();
				R = stream.ReadDouble();
				Cd = stream.ReadDouble();
				OmegaX = stream.ReadDouble();
				OmegaY = stream.ReadDouble();
				OmegaZ = stream.ReadDouble();
				RhoX = stream.ReadDouble();
				RhoY = stream.ReadDouble();
				RhoZ = stream.ReadDouble();

				ReadFile.DoubleCheckVersion(stream, version);
			}

			#endregion
		}

		/// <summary>
		/// Default has no irregularities, R and Cd of 3.25, and every overstrength and redundancy
		/// factor set to 1.0.
		/// </summary>
		private static readonly SFRSInfo mDefault = new SFRSInfo(
			false,
			false,
			3.25,
			3.25,
			new[] { 1.0, 1.0, 1.0 },
			new[] { 1.0, 1.0, 1.0 }
		);

		public static SFRSInfo Default => mDefault;

		private readonly bool mHasStructuralIrregularity;
		private readonly bool mType5Irregularity;
		private readonly double mR;
		private readonly double mCd;
		private readonly IReadOnlyList<double> mOmega;
		private readonly IReadOnlyList<double> mRho;

		public SFRSInfo(bool hasStructuralIrregularity, bool type5Irregularity, double r, double cd, IReadOnlyList<double> omega, IReadOnlyList<double> rho)
		{
			AssertObject(omega, "the array of overstrength factors is missing");
			AssertObject(rho, "the array of redundancy factors is missing");
			AssertCondition(omega.Count == 3, "the array of overstrength factors is the wrong size");
			AssertCondition(rho.Count == 3, "the array of redundancy factors is the wrong size");

			mHasStructuralIrregularity = hasStructuralIrregularity;
			mType5Irregularity = type5Irregularity;
			// The error is computed after both flags are assigned, because IrregularityStateError
			// reads them through the properties.
			AssertCondition(IrregularityStateError() == null, IrregularityStateError());
			mR = r;
			mCd = cd;
			// ToArray takes copies, so later changes to the caller's lists do not reach this
			// instance.
			mOmega = omega.ToArray();
			mRho = rho.ToArray();
		}

		/// <summary>
		/// Passing true forces HasStructuralIrregularity to true; for example, a value with both
		/// flags false becomes true and true. Passing false leaves the existing structural flag
		/// unchanged.
		/// </summary>
		public SFRSInfo WithType5Irregularity(bool type5Irreg) =>
			new SFRSInfo(type5Irreg || HasStructuralIrregularity, type5Irreg, R, Cd, Omega, Rho);

		/// <summary>
		/// Going through the constructor means a replacement list that is not three entries long
		/// fails its size assertion.
		/// </summary>
		public SFRSInfo WithOmega(IReadOnlyList<double> omega) => new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, omega, Rho);

		public SFRSInfo WithRho(IReadOnlyList<double> rho) => new SFRSInfo(HasStructuralIrregularity, Type5Irregularity, R, Cd, Omega, rho);

		#region IASCE7 Implementation

		public Builder ToBuilder() => new Builder(this);

		/// <summary>
		/// The explicit interface member returns the same Builder, typed as UIObject.
		/// </summary>
		UIObject IASCE7Data.ToBuilder() => ToBuilder();

		#endregion

		public bool HasStructuralIrregularity => mHasStructuralIrregularity;

		public bool Type5Irregularity => mType5Irregularity;

		public double R => mR;

		public double Cd => mCd;

		public IReadOnlyList<double> Omega => mOmega;

		public IReadOnlyList<double> Rho => mRho;

		/// <summary>
		/// Each of the three entries is compared to 1.0 with DoubleUtility.Equals rather than ==.
		/// </summary>
		public bool RhoEquals1 => Rho.All(r => DoubleUtility.Equals(r, 1.0));

		/// <summary>
		/// The ?? chain stops at the first non-null message, checking R, Cd, Omega, Rho and then
		/// the flags in that order. For example, with R = 0 and Cd = -1 the result is "R must be
		/// positive."
		/// </summary>
		public string IsValid() =>
			IsPositive(nameof(R), R) ??
			IsPositive(nameof(Cd), Cd) ??
			IsPositive(nameof(Omega), Omega) ??
			IsPositive(nameof(Rho), Rho) ??
			IrregularityStateError();

		/// <summary>
		/// Only the combination of Type5Irregularity true and HasStructuralIrregularity false
		/// produces a message; the other three combinations return null.
		/// </summary>
		private string IrregularityStateError()
		{
			if (!Type5Irregularity || HasStructuralIrregularity)
			{
				return null;
			}

			return "Cannot be free from irregularities if Type 5 Irregularity exists.";
		}

		public override bool Equals(object obj) => Equals(obj as SFRSInfo);

		/// <summary>
		/// Only the flag is hashed, which keeps instances that Equals treats as equal on the same
		/// hash even though the doubles are compared with DoubleUtility.Equals.
		/// </summary>
		public override int GetHashCode() => (HasStructuralIrregularity).GetHashCode();

		/// <summary>
		/// The doubles and both lists are compared with DoubleUtility's comparison, element by
		/// element in X, Y, Z order.
		/// </summary>
		public bool Equals(SFRSInfo other) => other != null
		                                      && HasStructuralIrregularity == other.HasStructuralIrregularity
		                                      && Type5Irregularity == other.Type5Irregularity
		                                      && DoubleUtility.Equals(R, other.R)
		                                      && DoubleUtility.Equals(Cd, other.Cd)
		                                      && Omega.SequenceEqual(other.Omega, EqualityComparer)
		                                      && Rho.SequenceEqual(other.Rho, EqualityComparer);

		public static bool operator ==(SFRSInfo a, SFRSInfo b)
		{
			// Identical references, including two nulls, are equal. A single null is unequal, and
			// everything else defers to Equals.
			if (ReferenceEquals(a, b))
			{
				return true;
			}

			if (a is null || b is null)
			{
				return false;
			}

			return a.Equals(b);
		}

		public static bool operator !=(SFRSInfo a, SFRSInfo b) => !(a == b);

		#region Validation

		/// <summary>
		/// Zero and negative values fail, and so does NaN, because NaN &gt; 0 is false.
		/// </summary>
		internal static string IsPositive(string name, double d) =>
			d > 0 ? null : $"{name} must be positive.";

		/// <summary>
		/// Returns the message for the first non-positive entry, named after the whole list; for
		/// example, Omega {1, 0, 2} gives "Omega must be positive." An empty sequence returns null.
		/// </summary>
		internal static string IsPositive(string name, IEnumerable<double> d) =>
			d.Select(i => IsPositive(name, i))
			 .FirstOrDefault(e => e != null);

		#endregion
	}
}
