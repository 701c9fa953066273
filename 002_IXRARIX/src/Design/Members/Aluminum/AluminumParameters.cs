namespace IXRARIX.Design.Members.Aluminum
{
	/// <summary>
	/// Aluminum member design parameters; the foundation program designs no such members.
	/// </summary>
	public sealed class AluminumParameters : UncheckedParameters
	{
		private AluminumParameters(Builder b)
			: base(b)
		{
		}

		public sealed class Builder : UncheckedBuilder
		{
			public Builder(LoadCaseSummary summary)
				: base(MemberDesignType.Aluminum, summary)
			{
			}

			public Builder(Builder other)
				: base(other)
			{
			}

			public override ParametersBuilder Clone() => new Builder(this);

			public override MemberParameters ToImmutable() => new AluminumParameters(this);
		}
	}
}
