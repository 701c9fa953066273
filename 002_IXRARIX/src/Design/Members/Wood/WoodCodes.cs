using System.Collections.Generic;

namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The wood design specifications: NDS editions, each by ASD or LRFD.
	/// </summary>
	public static class WoodCodes
	{
		/// <summary>
		/// Stored in files by value: append only.
		/// </summary>
		public enum Specification
		{
			NDS2015_ASD,
			NDS2015_LRFD,
			NDS2018_ASD,
			NDS2018_LRFD,
			NDS2024_ASD,
			NDS2024_LRFD
		}

		public static IReadOnlyList<Specification> Specifications { get; } = (Specification[])System.Enum.GetValues(typeof(Specification));

		public static bool IsLRFD(Specification spec) => ((int)spec % 2) == 1;

		public static string Edition(Specification spec) => spec <= Specification.NDS2015_LRFD ? "2015" : spec <= Specification.NDS2018_LRFD ? "2018" : "2024";

		public static string Name(Specification spec) => "NDS " + Edition(spec) + (IsLRFD(spec) ? " LRFD" : " ASD");
	}
}
