/*
 * A preference holding a double value together with its unit kind.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Preferences
{
	public interface IPhysicalPreference : IPreferenceItem
	{
		double DoubleValue { get; }
		ETUnit UnitType { get; }
	}
}
