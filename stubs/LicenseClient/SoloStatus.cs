// Stand-in for the licence server client's licence status.
namespace IXRARIX.UI.Licensing
{
	public enum SoloStatus
	{
		NoLicense,
		HaveResult
	}
}
