using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// One preference, read and written as text.
	/// </summary>
	public interface IPreferenceItem
	{
		string Name { get; }
		void ResetDefault();
		/// <summary>
		/// Returns false when the text cannot be parsed, and the value then stays as it was.
		/// </summary>
		bool SetValue( string text );

		/// <summary>
		/// Returns a string that represents the value of this preference.
		/// Returns null if the value could not be determined
		/// (For example: preference contains a search string whose
		/// validity depends upon the state of the system)
		/// </summary>
		string ValueText { get; }
      string ToolTip { get; set; }
   }
}
