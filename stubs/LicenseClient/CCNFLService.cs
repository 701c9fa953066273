// Stand-in for the licence server client's cloud licence service.
namespace IXRARIX.UI.Licensing
{
	public static class CCNFLService
	{
		/// <summary>
		/// What a connected cloud licence shows; the stand-in never connects one.
		/// </summary>
		public class DisplayInfo
		{
		}
	}
}
