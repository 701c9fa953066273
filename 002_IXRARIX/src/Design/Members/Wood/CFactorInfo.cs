namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// How one adjustment factor is used, with its value when overridden. Immutable.
	/// </summary>
	public sealed class CFactorInfo
	{
		public static CFactorInfo Calculate { get; } = new CFactorInfo(CFactorOption.Calculate, null);

		public static CFactorInfo Ignore { get; } = new CFactorInfo(CFactorOption.Ignore, null);

		public static CFactorInfo Override(double value) => new CFactorInfo(CFactorOption.Override, value);

		private CFactorInfo(CFactorOption useOption, double? value)
		{
			UseOption = useOption;
			Value = value;
		}

		public CFactorOption UseOption { get; }

		/// <summary>
		/// The overriding value; null unless overridden.
		/// </summary>
		public double? Value { get; }

		/// <summary>
		/// The factor to apply: the override, 1 when ignored, the calculated value otherwise.
		/// </summary>
		public double Apply(double calculated) => UseOption == CFactorOption.Override ? Value ?? 1.0 : UseOption == CFactorOption.Ignore ? 1.0 : calculated;
	}
}
