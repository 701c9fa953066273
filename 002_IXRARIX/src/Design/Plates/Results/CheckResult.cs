using IXRARIX.Core.Utility;
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
	/// <summary>
	/// One plate check: where and for which case (null for checks of the plate as a whole) and
	/// its unity.
	/// </summary>
	public class CheckResult
	{
		public CheckResult(string title, CheckPoint point, CheckUnity unity)
		{
			Debugging.AssertObject(unity, "unity sent to CheckResult");
			Title = title;
			Point = point;
			Unity = unity;
		}

		public string Title { get; }

		public CheckPoint Point { get; }

		public CheckUnity Unity { get; }
	}
}
