using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Settings every design shares: the unity up to which a check passes.
	/// </summary>
	public static class DesignParameters
	{
		/// <summary>
		/// The program replaces this with its own preference at start.
		/// </summary>
		public static PhysicalPreference DefaultUnitySuccessLimit { get; set; } = new PhysicalPreference("Unity Success Limit", 1.0, ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE, 2);

		public static double GetPreferedSuccessLimit() => DefaultUnitySuccessLimit.DoubleValue;
	}
}
