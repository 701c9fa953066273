using System;

namespace IXRARIX.Data.Preferences
{
	public class BoolPreference : PreferenceItem, IBoolPreference
	{
		/// <summary>
		/// The words the value is shown and stored with.
		/// </summary>
		public enum Display
		{
			TrueFalse,
			YesNo
		}

		readonly bool mDefault;
		readonly Display mDisplay;

		public BoolPreference( string name, bool defaultValue, Display display )
			: base( name )
		{
			mDefault = defaultValue;
			mDisplay = display;
			BoolValue = defaultValue;
		}

		/// <summary>
		/// legacyIndex is the number the preference had in older preference files; it is not used.
		/// </summary>
		public BoolPreference( string name, int legacyIndex, bool defaultValue )
			: this( name, defaultValue, Display.TrueFalse )
		{
		}

		public bool BoolValue { get; set; }

		public override void ResetDefault() => BoolValue = mDefault;

		public override string ValueText => mDisplay == Display.YesNo ? (BoolValue ? "Yes" : "No") : (BoolValue ? "True" : "False");

		/// <summary>
		/// Takes either pair of words, in any case.
		/// </summary>
		public override bool SetValue( string text )
		{
			var t = text?.Trim();
			if( string.Equals( t, "Yes", StringComparison.OrdinalIgnoreCase ) || string.Equals( t, "True", StringComparison.OrdinalIgnoreCase ) )
				BoolValue = true;
			else if( string.Equals( t, "No", StringComparison.OrdinalIgnoreCase ) || string.Equals( t, "False", StringComparison.OrdinalIgnoreCase ) )
				BoolValue = false;
			else
				return false;
			return true;
		}
	}
}
