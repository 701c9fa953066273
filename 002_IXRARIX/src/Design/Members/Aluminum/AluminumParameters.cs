using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Aluminum
{
	/// <summary>
	/// Aluminum member design parameters: the shared ones only. The foundation program designs
	/// no aluminum members, so MemberChecker reports them as not checked.
	/// </summary>
	public sealed class AluminumParameters : MemberParameters
	{
		private AluminumParameters(Builder b)
			: base(b)
		{
			IsStrengthDesign = b.IsStrengthDesign;
		}

		public override MemberDesignType DesignType => MemberDesignType.Aluminum;

		public override bool IsStrengthDesign { get; }

		public sealed class Builder : ParametersBuilder
		{
			private const int DetailsVersion = 20180515;

			private bool mIsStrengthDesign;

			/// <summary>
			/// Strength design unless only allowable loads make sense.
			/// </summary>
			public Builder(LoadCaseSummary summary)
			{
				mIsStrengthDesign = summary.LRFDDesignMakesSense;
			}

			public Builder(Builder other)
				: base(other)
			{
				mIsStrengthDesign = other.mIsStrengthDesign;
			}

			public override MemberDesignType DesignType => MemberDesignType.Aluminum;

			public bool IsStrengthDesign { get => mIsStrengthDesign; set { CheckFrozen(); mIsStrengthDesign = value; } }

			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new AluminumParameters(this);

			protected override void WriteDetails(BinaryWriter stream)
			{
				stream.Write(DetailsVersion);
				stream.Write(mIsStrengthDesign);
				stream.Write(DetailsVersion);
			}

			protected override void ReadDetails(BinaryReader stream, IReadReference project)
			{
				int version = stream.CheckVersion(nameof(AluminumParameters), DetailsVersion);
				mIsStrengthDesign = stream.ReadBoolean();
				stream.DoubleCheckVersion(version);
			}
		}
	}
}
