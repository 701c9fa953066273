/*
 * Keeps a font that starts at and resets to its default. SetValue reads text through
 * IXRARIXFont.Parse and returns false, keeping the current font, when that gives null.
 */
using IXRARIX.Data.Annotations;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// With FixedSize a new font keeps the current size; only family and style change.
	/// </summary>
	public class FontPreference : PreferenceItem, IFontPreference
	{
		readonly IXRARIXFont mDefault;

		public FontPreference( string name, IXRARIXFont defaultValue, bool fixedSize )
			: base( name )
		{
			mDefault = defaultValue;
			FixedSize = fixedSize;
			FontValue = defaultValue;
		}

		public IXRARIXFont FontValue { get; private set; }
		public bool FixedSize { get; }

		public override void ResetDefault() => FontValue = mDefault;

		public override string ValueText => FontValue.ToString();

		public override bool SetValue( string text )
		{
			var font = IXRARIXFont.Parse( text );
			if( font == null )
				return false;
			// FontValue here is still the old font, so a FixedSize preference at 9 pt given a 14
			// pt font stays at 9 pt.
			FontValue = FixedSize ? new IXRARIXFont( font.Name, FontValue.Size, font.Style ) : font;
			return true;
		}
	}
}
