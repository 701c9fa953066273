/*
 * A preference item that may name a file, with its allowed file extensions.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IStringPreference : IPreferenceItem
	{
		bool IsFile { get; }
		string FileExtensions { get; }
	}
}
