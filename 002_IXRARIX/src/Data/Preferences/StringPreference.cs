namespace IXRARIX.Data.Preferences
{
	public class StringPreference : PreferenceItem, IStringPreference
	{
		readonly string mDefault;

		public StringPreference( string name, string defaultValue )
			: base( name )
		{
			mDefault = defaultValue;
			Text = defaultValue;
		}

		/// <summary>
		/// legacyIndex is the number the preference had in older preference files; it is not used.
		/// </summary>
		public StringPreference( string name, int legacyIndex, string defaultValue )
			: this( name, defaultValue )
		{
		}

		public string Text { get; private set; }

		public bool IsFile => false;
		public string FileExtensions => null;

		public override void ResetDefault() => Text = mDefault;

		public override string ValueText => Text;

		public override bool SetValue( string text )
		{
			if( text == null )
				return false;
			Text = text;
			return true;
		}
	}
}
