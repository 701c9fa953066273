namespace IXRARIX.Core.Licensing
{
	/// <summary>The kinds of licence.</summary>
	public enum LicenseType
	{
		SingleUser,
		Network,
		Educational,
		BetaTest,
	}

	/// <summary>
	/// Who the running copy is licensed to. The licensing start-up sets it once the licence check
	/// has passed; reports, project files and the about box read it.
	/// </summary>
	public static class LicenseeInformation
	{
		public static LicenseType License { get; private set; }

		public static string Company { get; private set; }

		public static string Engineer { get; private set; }

		public static string Email { get; private set; }

		public static bool IsFreeTrial { get; private set; }

		public static void Set(LicenseType license, string company, string engineer, string email, bool isFreeTrial)
		{
			License = license;
			Company = company;
			Engineer = engineer;
			Email = email;
			IsFreeTrial = isFreeTrial;
		}

		public static string LicenseText(LicenseType license)
		{
			switch (license)
			{
				case LicenseType.SingleUser:
					return "Single User License";
				case LicenseType.Network:
					return "Network License";
				case LicenseType.Educational:
					return "Educational License";
				case LicenseType.BetaTest:
					return "Beta Test License";
				default:
					return license.ToString();
			}
		}
	}
}
