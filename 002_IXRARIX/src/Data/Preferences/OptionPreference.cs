using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// One of a fixed list of texts, kept as its index; it is stored and set by its text.
	/// </summary>
	public class OptionPreference : PreferenceItem, IOptionPreference
	{
		readonly int mDefault;

		public OptionPreference( string name, int defaultOption, IEnumerable<string> options )
			: base( name )
		{
			Options = options.ToList();
			mDefault = defaultOption;
			CurrentOption = defaultOption;
		}

		public int CurrentOption { get; private set; }
		public string CurrentText => Options[CurrentOption];
		public List<string> Options { get; }

		public override void ResetDefault() => CurrentOption = mDefault;

		public override string ValueText => CurrentText;

		public override bool SetValue( string text )
		{
			int index = Options.FindIndex( o => string.Equals( o, text?.Trim(), StringComparison.OrdinalIgnoreCase ) );
			if( index < 0 )
				return false;
			CurrentOption = index;
			return true;
		}
	}
}
