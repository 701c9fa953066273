// Stand-in for the licence server client's date source for licence expiry.
using System;

namespace IXRARIX.UI.Licensing
{
	public static class SecureDate
	{
		public static DateTime Today
		{
			get { return DateTime.Today; }
		}
	}
}
