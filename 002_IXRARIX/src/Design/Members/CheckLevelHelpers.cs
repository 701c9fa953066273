/*
 * Lists the three check levels in enum order and gives each its menu text. Any value outside the
 * first two named cases reads as "All".
 */
using System.Collections.Generic;

namespace IXRARIX.Design.Members
{
	public static class CheckLevelHelpers
	{
		public static IReadOnlyList<CheckLevel> Levels { get; } = new[] { CheckLevel.ToFailure, CheckLevel.EachLimitState, CheckLevel.All };

		public static string DisplayName(this CheckLevel level)
		{
			switch (level)
			{
				case CheckLevel.ToFailure:
					return "To Failure";
				case CheckLevel.EachLimitState:
					return "Each Limit State";
				default:
					return "All";
			}
		}
	}
}
