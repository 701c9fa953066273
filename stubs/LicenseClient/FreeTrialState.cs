// Stand-in for the licence server client's free trial state.
namespace IXRARIX.UI.Licensing
{
	public enum FreeTrialState
	{
		NotRegistered,
		Unlocked
	}
}
