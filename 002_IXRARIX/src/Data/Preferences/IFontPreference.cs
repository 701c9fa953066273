/*
 * A read-only font preference, plus a FixedSize flag.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Annotations;

namespace IXRARIX.Data.Preferences
{
	public interface IFontPreference : IPreferenceItem
	{
		IXRARIXFont FontValue { get; }
		bool FixedSize { get; }
	}
}
