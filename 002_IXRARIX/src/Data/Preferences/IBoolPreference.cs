/*
 * A preference item holding a boolean that can be read and written.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IBoolPreference : IPreferenceItem
	{
		bool BoolValue { get; set; }
	}
}
