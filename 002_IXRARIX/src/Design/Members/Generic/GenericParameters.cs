namespace IXRARIX.Design.Members.Generic
{
	/// <summary>
	/// Generic member design parameters; the foundation program designs no such members.
	/// </summary>
	public sealed class GenericParameters : UncheckedParameters
	{
		private GenericParameters(Builder b)
			: base(b)
		{
		}

		public sealed class Builder : UncheckedBuilder
		{
			public Builder(LoadCaseSummary summary)
				: base(MemberDesignType.Generic, summary)
			{
			}

			public Builder(Builder other)
				: base(other)
			{
			}

			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new GenericParameters(this);
		}
	}
}
