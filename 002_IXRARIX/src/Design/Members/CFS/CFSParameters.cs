namespace IXRARIX.Design.Members.CFS
{
	/// <summary>
	/// Cold-formed steel member design parameters; the foundation program designs no such members.
	/// </summary>
	public sealed class CFSParameters : UncheckedParameters
	{
		private CFSParameters(Builder b)
			: base(b)
		{
		}

		public sealed class Builder : UncheckedBuilder
		{
			public Builder(LoadCaseSummary summary)
				: base(MemberDesignType.ColdForm, summary)
			{
			}

			public Builder(Builder other)
				: base(other)
			{
			}

			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new CFSParameters(this);
		}
	}
}
