/*
 * A preference item whose value is a settable Action delegate.
 */
using System;

namespace IXRARIX.Data.Preferences
{
	public interface IDialogPreference : IPreferenceItem
	{
		Action DialogValue { get; set; }
	}
}
