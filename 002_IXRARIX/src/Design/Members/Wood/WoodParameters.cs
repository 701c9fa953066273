/*
 * Holds the wood member design settings as an immutable object built from a mutable Builder. The
 * Builder starts from defaults or from a copy of another builder, and every setter goes through
 * CheckFrozen. IsValid reports the first problem it finds, and ToImmutable copies the values into
 * a new WoodParameters. The Builder also writes and reads its own fields as binary details, in one
 * fixed order bracketed by a version number. Only part of those fields reaches the immutable
 * object.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The design parameters of wood members (NDS), fixed; edit them through Builder.
	/// </summary>
	public sealed class WoodParameters : MemberParameters
	{
		/// <summary>
		/// Copies the builder's values at the moment of the call, so later edits to that builder
		/// don't reach this object. The bearing, shear-at-d and stringer-size settings are not
		/// carried over.
		/// </summary>
		private WoodParameters(Builder b)
			: base(b)
		{
			CodeType = b.CodeType;
			Configuration = b.Configuration;
			BeamType = b.BeamType;
			LoadingPattern = b.LoadingPattern;
			TensionFlangeOnBottom = b.TensionFlangeOnBottom;
			Lbi = b.Lbi;
			CData = b.CData;
			ConditionTreatment = b.ConditionTreatment;
			PolePileGroupCount = b.PolePileGroupCount;
			Ft = b.Ft;
			Fcp = b.Fcp;
		}

		public override MemberDesignType DesignType => MemberDesignType.Wood;

		/// <summary>
		/// LRFD specifications sit at odd enum values, so NDS2018_LRFD (3 % 2 = 1) gives strength
		/// design and NDS2018_ASD (2 % 2 = 0) gives allowable stress design.
		/// </summary>
		public override bool IsStrengthDesign => WoodCodes.IsLRFD(CodeType);

		public WoodCodes.Specification CodeType { get; }
		public ConfigurationParameters Configuration { get; }
		public WoodBeamType BeamType { get; }
		public LoadingPattern LoadingPattern { get; }
		public bool TensionFlangeOnBottom { get; }
		public double? Lbi { get; }
		public CData CData { get; }
		public ConditionTreatment ConditionTreatment { get; }
		public int PolePileGroupCount { get; }

		/// <summary>
		/// Overrides the material's tension design value when given.
		/// </summary>
		public double? Ft { get; }

		public double? Fcp { get; }

		public sealed class Builder : ParametersBuilder
		{
			/// <summary>
			/// Written before and after the fields in WriteDetails, and compared again in
			/// ReadDetails.
			/// </summary>
			private const int DetailsVersion = 20180515;

			private WoodCodes.Specification mCodeType;
			private ConfigurationParameters mConfiguration;
			private WoodBeamType mBeamType;
			private LoadingPattern mLoadingPattern;
			private bool mTensionFlangeOnBottom;
			private double? mLbi;
			private double mBearingLengthStart;
			private double mBearingLengthEnd;
			private bool mCheckBearingAtStart;
			private bool mCheckBearingAtEnd;
			private bool mBearingForceIsVy;
			private bool mCalcStartShearAtD;
			private bool mCalcEndShearAtD;
			private CData mCData;
			private ConditionTreatment mConditionTreatment;
			private int mPolePileGroupCount;
			private double? mFt;
			private double? mFcp;
			private bool mNeglectBeamStringerSizeConstraints;

			/// <summary>
			/// NDS 2018 by ASD, or by LRFD when only strength loads make sense.
			/// </summary>
			public Builder(LoadCaseSummary summary)
			{
				mCodeType = summary.ASDDesignMakesSense ? WoodCodes.Specification.NDS2018_ASD : WoodCodes.Specification.NDS2018_LRFD;
				mConfiguration = ConfigurationParameters.Default;
				mBeamType = WoodBeamType.SimpleSpan;
				mLoadingPattern = LoadingPattern.AnyLoad;
				mTensionFlangeOnBottom = true;
				mLbi = null;
				mBearingLengthStart = 0.0;
				mBearingLengthEnd = 0.0;
				mCheckBearingAtStart = false;
				mCheckBearingAtEnd = false;
				mBearingForceIsVy = true;
				mCalcStartShearAtD = false;
				mCalcEndShearAtD = false;
				mCData = CData.Default;
				mConditionTreatment = ConditionTreatment.AirDried;
				// Starts at 1, the least value IsValid accepts.
				mPolePileGroupCount = 1;
				mFt = null;
				mFcp = null;
				mNeglectBeamStringerSizeConstraints = false;
			}

			/// <summary>
			/// Copies every field, including those ToImmutable leaves out, so a clone keeps all
			/// stored details.
			/// </summary>
			public Builder(Builder other)
				: base(other)
			{
				mCodeType = other.mCodeType;
				mConfiguration = other.mConfiguration;
				mBeamType = other.mBeamType;
				mLoadingPattern = other.mLoadingPattern;
				mTensionFlangeOnBottom = other.mTensionFlangeOnBottom;
				mLbi = other.mLbi;
				mBearingLengthStart = other.mBearingLengthStart;
				mBearingLengthEnd = other.mBearingLengthEnd;
				mCheckBearingAtStart = other.mCheckBearingAtStart;
				mCheckBearingAtEnd = other.mCheckBearingAtEnd;
				mBearingForceIsVy = other.mBearingForceIsVy;
				mCalcStartShearAtD = other.mCalcStartShearAtD;
				mCalcEndShearAtD = other.mCalcEndShearAtD;
				mCData = other.mCData;
				mConditionTreatment = other.mConditionTreatment;
				mPolePileGroupCount = other.mPolePileGroupCount;
				mFt = other.mFt;
				mFcp = other.mFcp;
				mNeglectBeamStringerSizeConstraints = other.mNeglectBeamStringerSizeConstraints;
			}

			public override MemberDesignType DesignType => MemberDesignType.Wood;

			/// <summary>
			/// Every setter calls CheckFrozen before assigning; the getters don't, so a frozen
			/// builder can still be read.
			/// </summary>
			public WoodCodes.Specification CodeType { get => mCodeType; set { CheckFrozen(); mCodeType = value; } }
			public ConfigurationParameters Configuration { get => mConfiguration; set { CheckFrozen(); mConfiguration = value; } }
			public WoodBeamType BeamType { get => mBeamType; set { CheckFrozen(); mBeamType = value; } }
			public LoadingPattern LoadingPattern { get => mLoadingPattern; set { CheckFrozen(); mLoadingPattern = value; } }
			public bool TensionFlangeOnBottom { get => mTensionFlangeOnBottom; set { CheckFrozen(); mTensionFlangeOnBottom = value; } }
			public double? Lbi { get => mLbi; set { CheckFrozen(); mLbi = value; } }
			public double BearingLengthStart { get => mBearingLengthStart; set { CheckFrozen(); mBearingLengthStart = value; } }
			public double BearingLengthEnd { get => mBearingLengthEnd; set { CheckFrozen(); mBearingLengthEnd = value; } }
			public bool CheckBearingAtStart { get => mCheckBearingAtStart; set { CheckFrozen(); mCheckBearingAtStart = value; } }
			public bool CheckBearingAtEnd { get => mCheckBearingAtEnd; set { CheckFrozen(); mCheckBearingAtEnd = value; } }
			public bool BearingForceIsVy { get => mBearingForceIsVy; set { CheckFrozen(); mBearingForceIsVy = value; } }
			public bool CalcStartShearAtD { get => mCalcStartShearAtD; set { CheckFrozen(); mCalcStartShearAtD = value; } }
			public bool CalcEndShearAtD { get => mCalcEndShearAtD; set { CheckFrozen(); mCalcEndShearAtD = value; } }
			public CData CData { get => mCData; set { CheckFrozen(); mCData = value; } }
			public ConditionTreatment ConditionTreatment { get => mConditionTreatment; set { CheckFrozen(); mConditionTreatment = value; } }
			public int PolePileGroupCount { get => mPolePileGroupCount; set { CheckFrozen(); mPolePileGroupCount = value; } }
			public double? Ft { get => mFt; set { CheckFrozen(); mFt = value; } }
			public double? Fcp { get => mFcp; set { CheckFrozen(); mFcp = value; } }
			public bool NeglectBeamStringerSizeConstraints { get => mNeglectBeamStringerSizeConstraints; set { CheckFrozen(); mNeglectBeamStringerSizeConstraints = value; } }

			/// <summary>
			/// Clone goes through the copy constructor, so a new field must be copied there as well
			/// as written and read below.
			/// </summary>
			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new WoodParameters(this);

			/// <summary>
			/// Each test yields a message or null, and ?? returns the first message, so
			/// base.IsValid() runs first and null means every test passed. A null Ft or Fcp
			/// compares as false under &lt;=, so unset overrides pass, while Ft = 0 gives the
			/// stress message. The bolt hole test applies only when UseBoltHoleReduction is set.
			/// </summary>
			public override string IsValid() =>
				base.IsValid()
				?? (mPolePileGroupCount < 1 ? "The pile group count must be at least 1." : null)
				?? (mFt <= 0 || mFcp <= 0 ? "Overriding stresses must be positive." : null)
				?? (mConfiguration.UseBoltHoleReduction && (mConfiguration.NumBolts < 0 || mConfiguration.BoltHoleDiameter <= 0) ? "Bolt holes need a count and a positive diameter." : null);

			/// <summary>
			/// Writes the fields in a fixed order that ReadDetails follows field for field. Enums
			/// go out as their int values, and nullable doubles go through WriteNull.
			/// </summary>
			protected override void WriteDetails(BinaryWriter stream)
			{
				stream.Write(DetailsVersion);
				stream.Write((int)mCodeType);
				mConfiguration.Write(stream);
				stream.Write((int)mBeamType);
				stream.Write((int)mLoadingPattern);
				stream.Write(mTensionFlangeOnBottom);
				mLbi.WriteNull(stream);
				stream.Write(mBearingLengthStart);
				stream.Write(mBearingLengthEnd);
				stream.Write(mCheckBearingAtStart);
				stream.Write(mCheckBearingAtEnd);
				stream.Write(mBearingForceIsVy);
				stream.Write(mCalcStartShearAtD);
				stream.Write(mCalcEndShearAtD);
				mCData.Write(stream);
				stream.Write((int)mConditionTreatment);
				stream.Write(mPolePileGroupCount);
				mFt.WriteNull(stream);
				mFcp.WriteNull(stream);
				stream.Write(mNeglectBeamStringerSizeConstraints);
				// The same version follows the last field. ReadDetails passes the leading version
				// to DoubleCheckVersion once it has read every field.
				stream.Write(DetailsVersion);
			}

			protected override void ReadDetails(BinaryReader stream, IReadReference project)
			{
				// Reads the leading version through CheckVersion and keeps the value it returns
				// for the closing check.
				int version = stream.CheckVersion(nameof(WoodParameters), DetailsVersion);
				// Casts the stored int straight back to the enum, so inserting or reordering an
				// enum member would change what existing files mean.
				mCodeType = (WoodCodes.Specification)stream.ReadInt32();
				mConfiguration = ConfigurationParameters.Read(stream);
				mBeamType = (WoodBeamType)stream.ReadInt32();
				mLoadingPattern = (LoadingPattern)stream.ReadInt32();
				mTensionFlangeOnBottom = stream.ReadBoolean();
				mLbi = stream.ReadNullDouble();
				mBearingLengthStart = stream.ReadDouble();
				mBearingLengthEnd = stream.ReadDouble();
				mCheckBearingAtStart = stream.ReadBoolean();
				mCheckBearingAtEnd = stream.ReadBoolean();
				mBearingForceIsVy = stream.ReadBoolean();
				mCalcStartShearAtD = stream.ReadBoolean();
				mCalcEndShearAtD = stream.ReadBoolean();
				// CData reads itself from the stream, so its read must consume exactly what
				// CData.Write produced at the same position.
				mCData = CData.Read(stream);
				mConditionTreatment = (ConditionTreatment)stream.ReadInt32();
				mPolePileGroupCount = stream.ReadInt32();
				mFt = stream.ReadNullDouble();
				mFcp = stream.ReadNullDouble();
				mNeglectBeamStringerSizeConstraints = stream.ReadBoolean();
				stream.DoubleCheckVersion(version);
			}
		}
	}
}
