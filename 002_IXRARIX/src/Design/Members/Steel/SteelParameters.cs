/*
 * Holds the steel design settings of members in two forms. One is a mutable Builder, whose setters
 * each call CheckFrozen before changing a field. The other is the immutable SteelParameters, which
 * ToImmutable makes by copying every builder field. The builder also validates its values, can
 * swap in a steel with an overriding yield stress, and writes and reads its fields to a binary
 * stream between two copies of a version tag.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Materials.Builders;

namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The design parameters of steel members (AISC 360), fixed; edit them through Builder.
	/// </summary>
	public sealed class SteelParameters : MemberParameters
	{
		private SteelParameters(Builder b)
			: base(b)
		{
			CodeType = b.CodeType;
			CompositeBeamParameters = b.CompositeBeamParameters;
			SeismicCompact2005 = b.SeismicCompact2005;
			SeismicDuctileType = b.SeismicDuctileType;
			MaterialRy = b.MaterialRy;
			CheckConstrainedFTB = b.CheckConstrainedFTB;
			Fy = b.Fy;
			Cb = b.Cb;
			HSStdes = b.HSStdes;
			TorsionParameters = b.TorsionParameters;
		}

		public override MemberDesignType DesignType => MemberDesignType.Steel;

		/// <summary>
		/// LRFD specifications count as strength design, and the steel checker uses this to choose
		/// which demand cases to check.
		/// </summary>
		public override bool IsStrengthDesign => SteelCodes.IsLRFD(CodeType);

		public SteelCodes.Specification CodeType { get; }
		public CompositeBeamParameters CompositeBeamParameters { get; }
		public SeismicCompact2005 SeismicCompact2005 { get; }
		public SeismicDuctility2010 SeismicDuctileType { get; }
		public double MaterialRy { get; }
		public bool CheckConstrainedFTB { get; }
		public double? Fy { get; }
		public double? Cb { get; }

		/// <summary>
		/// The design wall thickness of HSS, when given instead of the section's.
		/// </summary>
		public double? HSStdes { get; }

		public TorsionParameters TorsionParameters { get; }

		public sealed class Builder : ParametersBuilder
		{
			private const int DetailsVersion = 20180515;

			private SteelCodes.Specification mCodeType;
			private CompositeBeamParameters mCompositeBeamParameters;
			private SeismicCompact2005 mSeismicCompact2005;
			private SeismicDuctility2010 mSeismicDuctileType;
			private double mMaterialRy;
			private bool mCheckConstrainedFTB;
			private double? mFy;
			private double? mCb;
			private double? mHSStdes;
			private TorsionParameters mTorsionParameters;

			/// <summary>
			/// AISC 360-16 by LRFD, or by ASD when only allowable loads make sense.
			/// </summary>
			public Builder(LoadCaseSummary summary)
			{
				mCodeType = summary.LRFDDesignMakesSense ? SteelCodes.Specification.AISC2016_LRFD : SteelCodes.Specification.AISC2016_ASD;
				// There are no composite parameters by default, so members start as non-composite
				// beams.
				mCompositeBeamParameters = null;
				mSeismicCompact2005 = SeismicCompact2005.NonSeismic;
				mSeismicDuctileType = SeismicDuctility2010.NonSeismic;
				// The default Ry of 1.1 passes IsValid, which rejects values below 1.
				mMaterialRy = 1.1;
				mCheckConstrainedFTB = false;
				mFy = null;
				mCb = null;
				mHSStdes = null;
				mTorsionParameters = TorsionParameters.Default;
			}

			/// <summary>
			/// The copy shares the same CompositeBeamParameters and TorsionParameters instances.
			/// This is enough for CompositeBeamParameters, which has no setters.
			/// </summary>
			public Builder(Builder other)
				: base(other)
			{
				mCodeType = other.mCodeType;
				mCompositeBeamParameters = other.mCompositeBeamParameters;
				mSeismicCompact2005 = other.mSeismicCompact2005;
				mSeismicDuctileType = other.mSeismicDuctileType;
				mMaterialRy = other.mMaterialRy;
				mCheckConstrainedFTB = other.mCheckConstrainedFTB;
				mFy = other.mFy;
				mCb = other.mCb;
				mHSStdes = other.mHSStdes;
				mTorsionParameters = other.mTorsionParameters;
			}

			public override MemberDesignType DesignType => MemberDesignType.Steel;

			public SteelCodes.Specification CodeType { get => mCodeType; set { CheckFrozen(); mCodeType = value; } }

			/// <summary>
			/// Null for members that are not composite beams.
			/// </summary>
			public CompositeBeamParameters CompositeBeamParameters { get => mCompositeBeamParameters; set { CheckFrozen(); mCompositeBeamParameters = value; } }

			public SeismicCompact2005 SeismicCompact2005 { get => mSeismicCompact2005; set { CheckFrozen(); mSeismicCompact2005 = value; } }
			public SeismicDuctility2010 SeismicDuctileType { get => mSeismicDuctileType; set { CheckFrozen(); mSeismicDuctileType = value; } }
			public double MaterialRy { get => mMaterialRy; set { CheckFrozen(); mMaterialRy = value; } }
			public bool CheckConstrainedFTB { get => mCheckConstrainedFTB; set { CheckFrozen(); mCheckConstrainedFTB = value; } }

			/// <summary>
			/// Overrides the material's yield stress when given.
			/// </summary>
			public double? Fy { get => mFy; set { CheckFrozen(); mFy = value; } }

			/// <summary>
			/// Overrides the lateral-torsional buckling modification factor when given.
			/// </summary>
			public double? Cb { get => mCb; set { CheckFrozen(); mCb = value; } }

			public double? HSStdes { get => mHSStdes; set { CheckFrozen(); mHSStdes = value; } }
			public TorsionParameters TorsionParameters { get => mTorsionParameters; set { CheckFrozen(); mTorsionParameters = value; } }

			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new SteelParameters(this);

			/// <summary>
			/// A new material is made only when Fy is set and the material is a
			/// Data.Materials.Steel. Fu is raised to at least the new Fy: Fu 65 with Fy 70 gives Fu
			/// 70, while Fy 50 leaves Fu at 65. Any other material is returned as it is.
			/// </summary>
			public override IMaterial MakeDesignMaterial(IMaterial material) =>
				mFy.HasValue && material is Data.Materials.Steel steel ? new SteelBuilder(steel) { Fy = mFy.Value, Fu = System.Math.Max(steel.Fu, mFy.Value) }.ToMaterial() : material;

			/// <summary>
			/// A comparison with a null nullable is false, so an unset Fy, Cb or HSStdes passes.
			/// The chain returns the first message it meets, starting with the base class's, or
			/// null when every test passes.
			/// </summary>
			public override string IsValid() =>
				base.IsValid()
				?? (mFy <= 0 ? "Fy must be positive." : null)
				?? (mCb <= 0 ? "Cb must be positive." : null)
				?? (mHSStdes <= 0 ? "The HSS design thickness must be positive." : null)
				?? (mMaterialRy < 1 ? "Ry cannot be less than 1." : null);

			protected override void WriteDetails(BinaryWriter stream)
			{
				stream.Write(DetailsVersion);
				stream.Write((int)mCodeType);
				// The composite parameters may be null, so they go through ReadFile.WriteNull
				// instead of a direct Write.
				ReadFile.WriteNull(mCompositeBeamParameters, () => mCompositeBeamParameters.Write(stream), stream);
				stream.Write((int)mSeismicCompact2005);
				stream.Write((int)mSeismicDuctileType);
				stream.Write(mMaterialRy);
				stream.Write(mCheckConstrainedFTB);
				mFy.WriteNull(stream);
				mCb.WriteNull(stream);
				mHSStdes.WriteNull(stream);
				// Write is called directly here, so a null TorsionParameters at this point would
				// throw; the first constructor sets it to TorsionParameters.Default.
				mTorsionParameters.Write(stream);
				stream.Write(DetailsVersion);
			}

			protected override void ReadDetails(BinaryReader stream, IReadReference project)
			{
				int version = stream.CheckVersion(nameof(SteelParameters), DetailsVersion);
				// Fields are read in the order WriteDetails writes them, and the stored ints are
				// cast back to their enums as they are.
				mCodeType = (SteelCodes.Specification)stream.ReadInt32();
				mCompositeBeamParameters = ReadFile.ReadNull(() => CompositeBeamParameters.Read(stream), stream);
				mSeismicCompact2005 = (SeismicCompact2005)stream.ReadInt32();
				mSeismicDuctileType = (SeismicDuctility2010)stream.ReadInt32();
				mMaterialRy = stream.ReadDouble();
				mCheckConstrainedFTB = stream.ReadBoolean();
				mFy = stream.ReadNullDouble();
				mCb = stream.ReadNullDouble();
				mHSStdes = stream.ReadNullDouble();
				mTorsionParameters = TorsionParameters.Read(stream);
				stream.DoubleCheckVersion(version);
			}
		}
	}
}
