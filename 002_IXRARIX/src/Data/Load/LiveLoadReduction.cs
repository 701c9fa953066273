using System;
using System.Globalization;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
	/// <summary>
	/// Names of the live load reduction factors that building-code combinations are also made
	/// for; a factor of 1 (the full live load) is "None".
	/// </summary>
	public static class LiveLoadReduction
	{
		public const string NoneName = "None";

		public static string Name(double factor)
		{
			return DoubleUtility.Equals(factor, 1.0) ? NoneName : factor.ToString("0.###", CultureInfo.InvariantCulture);
		}

		public static double Parse(string name)
		{
			if (string.Equals(name?.Trim(), NoneName, StringComparison.OrdinalIgnoreCase))
				return 1.0;
			return double.Parse(name, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
