// Stand-in for the licence server client's licence manager; it finds no licence and every request to the server fails.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
	/// <summary>
	/// No licence server answers the stand-in: each request fails and leaves its reason in
	/// LastError, so the status stays NoLicense and there is never a result.
	/// </summary>
	public class SoloManager
	{
		private readonly IXRARIXProduct mProduct;
		private readonly int mMajorVersion;

		public SoloManager(IXRARIXProduct product, int majorVersion, DateTime releaseDate)
		{
			mProduct = product;
			mMajorVersion = majorVersion;
			Status = SoloStatus.NoLicense;
			NetworkShare = "";
			LastError = "";
		}

		public SoloStatus Status { get; private set; }
		public LicenseeResult Result { get; private set; }
		public string LastError { get; private set; }

		/// <summary>
		/// The share of the connected network licence; empty while none is connected.
		/// </summary>
		public string NetworkShare { get; private set; }

		/// <summary>
		/// Only a licence found for an earlier version calls for an upgrade.
		/// </summary>
		public bool NeedToUpgrade { get; private set; }

		public bool IsSubscriptionLicense { get; private set; }

		/// <summary>
		/// The connected cloud licence; null while none is connected.
		/// </summary>
		public CCNFLService.DisplayInfo CCNFLDisplay { get; private set; }

		/// <summary>
		/// Identifies this computer to the licence server: the first 8 bytes of a SHA-256 of the
		/// machine name, in hex.
		/// </summary>
		public string InsstallationID
		{
			get
			{
				byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash, 0, 8);
			}
		}

		public string DefaultNetworkShareFolder()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXRARIX", "Network License");
		}

		private string ProductText
		{
			get { return $"{SoloProducts.Name(mProduct)} {mMajorVersion}.0"; }
		}

		private bool Refuse(string reason)
		{
			LastError = reason;
			return false;
		}

		public bool LoadLicense()
		{
			Status = SoloStatus.NoLicense;
			Result = null;
			NeedToUpgrade = false;
			IsSubscriptionLicense = false;
			return Refuse($"No licence for {ProductText} was found on this computer.");
		}

		public bool ActivateSingleUserLicense(int licenseID, string password)
		{
			return Refuse($"Licence {licenseID} could not be activated: the licence server cannot be reached.");
		}

		public bool ConnectToNetworkLicense(string shareFolder, string engineer)
		{
			return Refuse($"No network licence for {ProductText} was found in '{shareFolder}'.");
		}

		public bool ActivateNetworkLicense(string shareFolder, int licenseID, string password)
		{
			return Refuse($"Network licence {licenseID} could not be activated in '{shareFolder}': the licence server cannot be reached.");
		}

		public bool ForcedLicenseRefreshFromSoloServer()
		{
			return Refuse("The licence could not be refreshed: the licence server cannot be reached.");
		}

		public bool DeactivateLicenseAtSoloServer()
		{
			return Refuse("There is no licence on this computer to deactivate.");
		}

		public bool ConnectToCCNFLFromWelcome(int licenseID, string password, string engineer)
		{
			return Refuse($"Cloud licence {licenseID} could not be connected: the licence server cannot be reached.");
		}

		public string CheckoutCCNFL(decimal duration)
		{
			Refuse($"No cloud licence is connected, so none can be checked out (asked for {duration}).");
			return LastError;
		}

		public string CheckinCCNFL()
		{
			Refuse("No cloud licence is checked out, so none can be checked in.");
			return LastError;
		}

		public bool WriteNetworkEngineerToRegistry(string engineer)
		{
			return Refuse($"The engineer name '{engineer}' was not stored: no network licence is connected.");
		}

		/// <summary>
		/// Lets go of the network licence, leaving none connected.
		/// </summary>
		public void DisconnectNetwork()
		{
			NetworkShare = "";
		}

		/// <summary>
		/// Gives back what the session held: the network licence.
		/// </summary>
		public void OnExit()
		{
			DisconnectNetwork();
		}
	}
}
