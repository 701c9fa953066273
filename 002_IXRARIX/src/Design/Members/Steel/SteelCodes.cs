using System.Collections.Generic;

namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The steel design specifications: AISC 360 editions, each by LRFD or ASD.
	/// </summary>
	public static class SteelCodes
	{
		/// <summary>
		/// Stored in files by value: append only.
		/// </summary>
		public enum Specification
		{
			AISC2005_LRFD,
			AISC2005_ASD,
			AISC2010_LRFD,
			AISC2010_ASD,
			AISC2016_LRFD,
			AISC2016_ASD,
			AISC2022_LRFD,
			AISC2022_ASD
		}

		public static IReadOnlyList<Specification> Specifications { get; } = (Specification[])System.Enum.GetValues(typeof(Specification));

		public static string Name(Specification spec) => "AISC 360-" + Edition(spec) + (IsLRFD(spec) ? " LRFD" : " ASD");

		/// <summary>
		/// The two digits of the edition year, as AISC names it (360-16).
		/// </summary>
		public static string Edition(Specification spec) =>
			IsAISC2005(spec) ? "05" : IsAISC2010(spec) ? "10" : IsAISC2016(spec) ? "16" : "22";

		public static bool IsLRFD(Specification spec) => ((int)spec % 2) == 0;

		public static bool IsAISC2005(Specification spec) => spec == Specification.AISC2005_LRFD || spec == Specification.AISC2005_ASD;
		public static bool IsAISC2010(Specification spec) => spec == Specification.AISC2010_LRFD || spec == Specification.AISC2010_ASD;
		public static bool IsAISC2016(Specification spec) => spec == Specification.AISC2016_LRFD || spec == Specification.AISC2016_ASD;
		public static bool IsAISC2022(Specification spec) => spec == Specification.AISC2022_LRFD || spec == Specification.AISC2022_ASD;
	}
}
