/*
 * Keeps a colour that starts at and resets to its default; its text is the #AARRGGBB form, which
 * SetValue reads back.
 */
namespace IXRARIX.Data.Preferences
{
	public class ColorPreference : PreferenceItem, IColorPreference
	{
		readonly IXRARIXColor mDefault;

		public ColorPreference( string name, IXRARIXColor defaultValue )
			: base( name )
		{
			mDefault = defaultValue;
			ColorValue = defaultValue;
		}

		public IXRARIXColor ColorValue { get; set; }

		public override void ResetDefault() => ColorValue = mDefault;

		public override string ValueText => ColorValue.ToString();

		public override bool SetValue( string text )
		{
			// Null text stays null through the trim, and TryParse rejects it, leaving the colour
			// unchanged.
			if( !IXRARIXColor.TryParse( text?.Trim(), out var color ) )
				return false;
			ColorValue = color;
			return true;
		}
	}
}
