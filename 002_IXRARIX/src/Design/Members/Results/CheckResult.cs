using IXRARIX.Core.Utility;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Results
{
	/// <summary>
	/// One member check: its limit state, where and for which case it was made (null for checks
	/// of the section alone) and its unity.
	/// </summary>
	public class CheckResult
	{
		public CheckResult(CheckType type, CheckPoint point, CheckUnity unity)
			: this(type, point, unity, type.Title())
		{
		}

		private CheckResult(CheckType type, CheckPoint point, CheckUnity unity, string title)
		{
			Debugging.AssertObject(unity, "unity sent to CheckResult");
			Type = type;
			Point = point;
			Unity = unity;
			CheckTitle = title;
		}

		public CheckType Type { get; }

		public CheckPoint Point { get; }

		public CheckUnity Unity { get; }

		public string CheckTitle { get; }

		public CheckResult WithTitle(string title) => new CheckResult(Type, Point, Unity, title);
	}
}
