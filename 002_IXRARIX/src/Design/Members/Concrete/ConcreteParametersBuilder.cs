/*
 * Collects the editable design settings of a concrete column or beam, checks them, stores them in
 * a binary stream and turns them into an immutable ConcreteMemberParameters. A new builder starts
 * from fixed defaults, a copy takes every field of another builder, and each setter passes through
 * CheckFrozen before changing a field. IsValid reports the first problem found, ToImmutable
 * snapshots the current fields, and WriteDetails and ReadDetails carry the same fields in the same
 * order.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// Design parameters of concrete members checked by interaction (columns, piers and concrete
	/// piles): code, reinforcement pattern, cover, splice, and the slenderness inputs (Parme beta
	/// for biaxial bending and the moment magnifiers).
	/// </summary>
	public class ConcreteParametersBuilder : ParametersBuilder
	{
		private ConcreteCodes.Specification mCodeType;
		private bool mHighSeismic;
		private bool mIsColumn;
		private bool mUseMetricBars;
		private IColumnReinforcement mColumnReinforcement;
		private double mColumnCover;
		private SpliceType mSpliceType;
		private bool mAllowSlender;
		private double mParmeBeta;
		private double mMagnifierZ;
		private double mMagnifierY;

		/// <summary>
		/// A column.
		/// </summary>
		public ConcreteParametersBuilder(DesignParameterCriteria criteria)
			: this(criteria, true)
		{
		}

		public ConcreteParametersBuilder(DesignParameterCriteria criteria, bool isColumn)
		{
			mCodeType = ConcreteCodes.Default;
			mHighSeismic = false;
			mIsColumn = isColumn;
			mUseMetricBars = criteria.UseMetricRebar;
			var pattern = RectangularPattern.FourNumberSixes;
			// With metric rebar, the default pattern's bar and confinement sizes are swapped for
			// the metric bar nearest in area; a #6 bar (0.44 in²), for example, becomes 20M (about
			// 0.465 in²) rather than 15M (about 0.310 in²).
			mColumnReinforcement = mUseMetricBars
				? pattern.WithBarSize(pattern.BarSize.ToggleUSorMetric(true)).WithConfinementSize(pattern.ConfinementSize.ToggleUSorMetric(true))
				: pattern;
			mColumnCover = 1.5;
			mSpliceType = SpliceType.Tangential;
			mAllowSlender = false;
			// These defaults pass IsValid: 0.65 lies strictly between 0 and 1, and both magnifiers
			// sit at the lower bound of 1.
			mParmeBeta = 0.65;
			mMagnifierZ = 1.0;
			mMagnifierY = 1.0;
		}

		public ConcreteParametersBuilder(ConcreteParametersBuilder other)
			: base(other)
		{
			mCodeType = other.mCodeType;
			mHighSeismic = other.mHighSeismic;
			mIsColumn = other.mIsColumn;
			mUseMetricBars = other.mUseMetricBars;
			// The reinforcement is shared by reference with the source builder, not copied.
			mColumnReinforcement = other.mColumnReinforcement;
			mColumnCover = other.mColumnCover;
			mSpliceType = other.mSpliceType;
			mAllowSlender = other.mAllowSlender;
			mParmeBeta = other.mParmeBeta;
			mMagnifierZ = other.mMagnifierZ;
			mMagnifierY = other.mMagnifierY;
		}

		/// <summary>
		/// IsColumn alone picks the design type: true gives ConcreteColumn, false ConcreteBeam.
		/// </summary>
		public override MemberDesignType DesignType => mIsColumn ? MemberDesignType.ConcreteColumn : MemberDesignType.ConcreteBeam;

		public ConcreteCodes.Specification CodeType { get => mCodeType; set { CheckFrozen(); mCodeType = value; } }
		public bool HighSeismic { get => mHighSeismic; set { CheckFrozen(); mHighSeismic = value; } }
		public bool IsColumn { get => mIsColumn; set { CheckFrozen(); mIsColumn = value; } }
		public bool UseMetricBars { get => mUseMetricBars; set { CheckFrozen(); mUseMetricBars = value; } }
		public IColumnReinforcement ColumnReinforcement { get => mColumnReinforcement; set { CheckFrozen(); mColumnReinforcement = value; } }

		/// <summary>
		/// Clear cover to the confining steel.
		/// </summary>
		public double ColumnCover { get => mColumnCover; set { CheckFrozen(); mColumnCover = value; } }

		public SpliceType SpliceType { get => mSpliceType; set { CheckFrozen(); mSpliceType = value; } }

		/// <summary>
		/// Whether kLu/r may exceed 100.
		/// </summary>
		public bool AllowSlender { get => mAllowSlender; set { CheckFrozen(); mAllowSlender = value; } }

		public double ParmeBeta { get => mParmeBeta; set { CheckFrozen(); mParmeBeta = value; } }
		public double MagnifierZ { get => mMagnifierZ; set { CheckFrozen(); mMagnifierZ = value; } }
		public double MagnifierY { get => mMagnifierY; set { CheckFrozen(); mMagnifierY = value; } }

		public override ParametersBuilder Clone() => new ConcreteParametersBuilder(this);

		public override MemberParameters ToImmutable() => new ConcreteMemberParameters(this);

		/// <summary>
		/// Returns the first error in the chain, or null: the base checks, then the reinforcement's
		/// own Error, cover, Parme beta and magnifiers. Beta must lie strictly inside 0 to 1, so
		/// 0.65 passes and 1.0 fails; a magnifier of exactly 1 passes.
		/// </summary>
		public override string IsValid() =>
			base.IsValid() ?? mColumnReinforcement.Error()
			?? (mColumnCover <= 0 ? "The column cover must be positive." : null)
			?? (mParmeBeta <= 0 || mParmeBeta >= 1 ? "The Parme beta must lie between 0 and 1." : null)
			?? (mMagnifierZ < 1 || mMagnifierY < 1 ? "Moment magnifiers cannot be less than 1." : null);

		/// <summary>
		/// Written at both ends of the details block; change it together with WriteDetails and
		/// ReadDetails whenever the stored fields change.
		/// </summary>
		private const int DetailsVersion = 20180620;

		protected override void WriteDetails(BinaryWriter stream)
		{
			stream.Write(DetailsVersion);
			// Enums are stored by their integer value, which is why Specification and SpliceType
			// may only be appended to.
			stream.Write((int)mCodeType);
			stream.Write(mHighSeismic);
			stream.Write(mIsColumn);
			stream.Write(mUseMetricBars);
			mColumnReinforcement.Write(stream);
			stream.Write(mColumnCover);
			stream.Write((int)mSpliceType);
			stream.Write(mAllowSlender);
			stream.Write(mParmeBeta);
			stream.Write(mMagnifierZ);
			stream.Write(mMagnifierY);
			stream.Write(DetailsVersion);
		}

		protected override void ReadDetails(BinaryReader stream, IReadReference project)
		{
			// Fields are read in exactly the order WriteDetails writes them; any change to one
			// method must be mirrored in the other.
			int version = stream.CheckVersion(nameof(ConcreteParametersBuilder), DetailsVersion);
			mCodeType = (ConcreteCodes.Specification)stream.ReadInt32();
			mHighSeismic = stream.ReadBoolean();
			mIsColumn = stream.ReadBoolean();
			mUseMetricBars = stream.ReadBoolean();
			// The pattern reads its own kind tag first, which picks a rectangular or a round
			// pattern.
			mColumnReinforcement = IColumnReinforcement.Read(stream);
			mColumnCover = stream.ReadDouble();
			mSpliceType = (SpliceType)stream.ReadInt32();
			mAllowSlender = stream.ReadBoolean();
			mParmeBeta = stream.ReadDouble();
			mMagnifierZ = stream.ReadDouble();
			mMagnifierY = stream.ReadDouble();
			// Checks the closing version against the one read at the start of the block.
			stream.DoubleCheckVersion(version);
		}
	}
}
