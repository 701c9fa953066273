/*
 * Preference store, opened to read or write, that holds named string values within pushed and
 * popped category scopes.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IPreferenceStorage
	{
		bool Open( bool readData );
		void PushCategory( string categoryName );
		void PopCategory();
		void SavePreference( string name, string value );
		string LoadPreference( string name );
		void Close();
	}
}
