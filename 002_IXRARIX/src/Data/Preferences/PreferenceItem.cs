namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// Shared part of the preference kinds: the name that keys it in storage and its tool tip.
	/// </summary>
	public abstract class PreferenceItem : IPreferenceItem
	{
		protected PreferenceItem( string name )
		{
			Name = name;
		}

		public string Name { get; }
		public string ToolTip { get; set; }

		public abstract void ResetDefault();
		public abstract bool SetValue( string text );
		public abstract string ValueText { get; }

		public override string ToString() => Name + " = " + ValueText;
	}
}
