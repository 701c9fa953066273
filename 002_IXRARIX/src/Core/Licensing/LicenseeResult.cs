using System;

namespace IXRARIX.Core.Licensing
{
	/// <summary>The feature levels a licence grants.</summary>
	public enum ProductLevel
	{
		Advanced,
	}

	/// <summary>
	/// The outcome of a passed licence check: what kind of licence, to whom, until when its
	/// maintenance runs and at which product level.
	/// </summary>
	public class LicenseeResult
	{
		public LicenseeResult(LicenseType license, string company, string engineer, string email, int licenseID,
			DateTime maintenanceExpires, bool isFreeTrial, ProductLevel level)
		{
			License = license;
			Company = company;
			Engineer = engineer;
			Email = email;
			LicenseID = licenseID;
			MaintenanceExpires = maintenanceExpires;
			IsFreeTrial = isFreeTrial;
			Level = level;
		}

		public LicenseType License { get; }

		public string Company { get; }

		public string Engineer { get; }

		public string Email { get; }

		public int LicenseID { get; }

		public DateTime MaintenanceExpires { get; }

		public bool IsFreeTrial { get; }

		public ProductLevel Level { get; }
	}
}
