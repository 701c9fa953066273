using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Model;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// The editable design parameters of a member group: what every kind of member design shares,
	/// with the rest in the subclass of each kind. A frozen builder refuses changes; Clone gives an
	/// editable copy and ToImmutable the parameters the checks read.
	/// </summary>
	public abstract class ParametersBuilder
	{
		private const int Version = 20180515;

		private bool mFrozen;
		private bool mEnabled;
		private bool mUseSeismicOverstrength;
		private double mLiveLoadReduction;
		private CheckLevel mCheckLevel;
		private BracingParameters mBracing;
		private KParameters mKy;
		private KParameters mKz;
		private DeflectionLimit mStrongLimit;
		private DeflectionLimit mWeakLimit;
		private SizeConstraint mSizeConstraints;

		protected ParametersBuilder()
		{
			mEnabled = true;
			mUseSeismicOverstrength = false;
			mLiveLoadReduction = 1.0;
			mCheckLevel = CheckLevel.EachLimitState;
			mBracing = BracingParameters.Default;
			mKy = KParameters.Default;
			mKz = KParameters.Default;
			mStrongLimit = null;
			mWeakLimit = null;
			mSizeConstraints = SizeConstraint.None;
		}

		protected ParametersBuilder(ParametersBuilder other)
		{
			Debugging.AssertObject(other, "other sent to ParametersBuilder");
			mEnabled = other.mEnabled;
			mUseSeismicOverstrength = other.mUseSeismicOverstrength;
			mLiveLoadReduction = other.mLiveLoadReduction;
			mCheckLevel = other.mCheckLevel;
			mBracing = other.mBracing;
			mKy = other.mKy;
			mKz = other.mKz;
			mStrongLimit = other.mStrongLimit;
			mWeakLimit = other.mWeakLimit;
			mSizeConstraints = other.mSizeConstraints;
		}

		public abstract MemberDesignType DesignType { get; }

		public bool IsFrozen => mFrozen;

		public void Freeze() => mFrozen = true;

		protected void CheckFrozen()
		{
			if (mFrozen)
			{
				throw new IXRARIXException("These design parameters are in use and cannot be changed; edit a copy.");
			}
		}

		public bool Enabled { get => mEnabled; set { CheckFrozen(); mEnabled = value; } }

		public bool UseSeismicOverstrength { get => mUseSeismicOverstrength; set { CheckFrozen(); mUseSeismicOverstrength = value; } }

		/// <summary>
		/// Only result cases made for this live load reduction factor are checked; 1 means none.
		/// </summary>
		public double LiveLoadReduction { get => mLiveLoadReduction; set { CheckFrozen(); mLiveLoadReduction = value; } }

		public CheckLevel CheckLevel { get => mCheckLevel; set { CheckFrozen(); mCheckLevel = value; } }

		public BracingParameters Bracing { get => mBracing; set { CheckFrozen(); mBracing = value; } }

		public KParameters Ky { get => mKy; set { CheckFrozen(); mKy = value; } }

		public KParameters Kz { get => mKz; set { CheckFrozen(); mKz = value; } }

		/// <summary>
		/// Null when no limit is set.
		/// </summary>
		public DeflectionLimit StrongLimit { get => mStrongLimit; set { CheckFrozen(); mStrongLimit = value; } }

		public DeflectionLimit WeakLimit { get => mWeakLimit; set { CheckFrozen(); mWeakLimit = value; } }

		public SizeConstraint SizeConstraints { get => mSizeConstraints; set { CheckFrozen(); mSizeConstraints = value; } }

		public abstract ParametersBuilder Clone();

		public abstract MemberParameters ToImmutable();

		/// <summary>
		/// The material the checks use for a member of the given material; overrides of material
		/// values are applied here.
		/// </summary>
		public virtual IMaterial MakeDesignMaterial(IMaterial material) => material;

		public virtual string IsValid() =>
			mBracing.IsValid() ?? mKy.IsValid() ?? mKz.IsValid()
			?? (mLiveLoadReduction <= 0 || mLiveLoadReduction > 1 ? "The live load reduction factor must be above 0 and at most 1." : null);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(mEnabled);
			stream.Write(mUseSeismicOverstrength);
			stream.Write(mLiveLoadReduction);
			stream.Write((int)mCheckLevel);
			mBracing.Write(stream);
			mKy.Write(stream);
			mKz.Write(stream);
			ReadFile.WriteNull(mStrongLimit, () => mStrongLimit.Write(stream), stream);
			ReadFile.WriteNull(mWeakLimit, () => mWeakLimit.Write(stream), stream);
			mSizeConstraints.Write(stream);
			WriteDetails(stream);
			stream.Write(Version);
		}

		public void Read(BinaryReader stream, IReadReference project)
		{
			CheckFrozen();
			int version = stream.CheckVersion(nameof(ParametersBuilder), Version);
			mEnabled = stream.ReadBoolean();
			mUseSeismicOverstrength = stream.ReadBoolean();
			mLiveLoadReduction = stream.ReadDouble();
			mCheckLevel = (CheckLevel)stream.ReadInt32();
			mBracing = BracingParameters.Read(stream);
			mKy = KParameters.Read(stream);
			mKz = KParameters.Read(stream);
			mStrongLimit = ReadFile.ReadNull(() => DeflectionLimit.Read(stream), stream);
			mWeakLimit = ReadFile.ReadNull(() => DeflectionLimit.Read(stream), stream);
			mSizeConstraints = SizeConstraint.Read(stream);
			ReadDetails(stream, project);
			stream.DoubleCheckVersion(version);
		}

		/// <summary>
		/// The values of the kind of design, written after the shared ones.
		/// </summary>
		protected abstract void WriteDetails(BinaryWriter stream);

		protected abstract void ReadDetails(BinaryReader stream, IReadReference project);
	}
}
