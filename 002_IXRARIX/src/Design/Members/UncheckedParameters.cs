using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Parameters of a member kind the foundation program stores but does not design: the shared
	/// ones and the design method only, so MemberChecker reports such members as not checked.
	/// </summary>
	public abstract class UncheckedParameters : MemberParameters
	{
		private readonly MemberDesignType mDesignType;

		protected UncheckedParameters(UncheckedBuilder b)
			: base(b)
		{
			mDesignType = b.DesignType;
			IsStrengthDesign = b.IsStrengthDesign;
		}

		public override MemberDesignType DesignType => mDesignType;

		public override bool IsStrengthDesign { get; }

		public abstract class UncheckedBuilder : ParametersBuilder
		{
			private const int DetailsVersion = 20180515;

			private readonly MemberDesignType mDesignType;

			private bool mIsStrengthDesign;

			/// <summary>
			/// Strength design unless only allowable loads make sense.
			/// </summary>
			protected UncheckedBuilder(MemberDesignType designType, LoadCaseSummary summary)
			{
				mDesignType = designType;
				mIsStrengthDesign = summary.LRFDDesignMakesSense;
			}

			protected UncheckedBuilder(UncheckedBuilder other)
				: base(other)
			{
				mDesignType = other.mDesignType;
				mIsStrengthDesign = other.mIsStrengthDesign;
			}

			public override MemberDesignType DesignType => mDesignType;

			public bool IsStrengthDesign { get => mIsStrengthDesign; set { CheckFrozen(); mIsStrengthDesign = value; } }

			protected override void WriteDetails(BinaryWriter stream)
			{
				stream.Write(DetailsVersion);
				stream.Write(mIsStrengthDesign);
				stream.Write(DetailsVersion);
			}

			protected override void ReadDetails(BinaryReader stream, IReadReference project)
			{
				int version = stream.CheckVersion(GetType().DeclaringType.Name, DetailsVersion);
				mIsStrengthDesign = stream.ReadBoolean();
				stream.DoubleCheckVersion(version);
			}
		}
	}
}
