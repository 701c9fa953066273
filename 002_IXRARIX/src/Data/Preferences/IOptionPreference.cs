/*
 * A preference chosen from a string list, reporting the current choice as a number and as text.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
	public interface IOptionPreference : IPreferenceItem
	{
		int CurrentOption { get; }
		string CurrentText { get; }
		List<string> Options { get; }
	}
}
