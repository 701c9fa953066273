namespace IXRARIX.Core.Units.Support
{
	/// <summary>The limits of the number of decimal places values are displayed with.</summary>
	public static class DisplayPrecision
	{
		public const int MaxDecimals = 6;

		public static readonly string PrecisionTooltip =
			$"Change the number of decimal places used to display values (0 to {MaxDecimals}).";
	}
}
