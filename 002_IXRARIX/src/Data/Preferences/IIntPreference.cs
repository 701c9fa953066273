/*
 * A preference item that exposes a read-only integer value.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	public interface IIntPreference : IPreferenceItem
	{
		int IntValue { get; }
	}
}
