/*
 * A preference item holding an IXRARIXColor that can be read and written.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	public interface IColorPreference : IPreferenceItem
	{
		IXRARIXColor ColorValue { get; set; }
	}
}
