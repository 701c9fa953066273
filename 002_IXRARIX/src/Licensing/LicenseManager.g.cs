using System;
using IXRARIX.Core.Licensing;
using IXRARIX.UI.Licensing;

namespace IXRARIX.Licensing
{
	class LicenseManager
    {
		#region private fields
         private readonly int mMajorVersion; 
		 private readonly SoloManager mSoloManager;
         private readonly FreeTrialManager mFreeTrialManager;
         #endregion

         #region Constructors
         internal LicenseManager(IXRARIXProduct product, int majorVersion, DateTime releaseDate)
         {
             mSoloManager = new SoloManager(product, majorVersion, releaseDate);
             mFreeTrialManager = new FreeTrialManager(product, majorVersion, releaseDate);

			 Product = product; 
             mMajorVersion = majorVersion;
		}
		#endregion
        #region methods
        internal void Test(string company, string engineer, string email, DateTime betaExpires)
        {
            Result = new LicenseeResult(LicenseType.BetaTest, company, engineer, email, 0, betaExpires, false,ProductLevel.Advanced);
        }

        internal LicenseeResult Result { get; private set; }
		internal bool NeedToUpgrade { get; private set; }

        internal bool Startup(bool betaTest)
        {
            if (!mSoloManager.LoadLicense())
            {
                if (betaTest)
                    return false;

                mFreeTrialManager.OnStartup();
                NeedToUpgrade = mSoloManager.NeedToUpgrade;
                ShowWelcomeDialog();
            }

            if (SoloStatus.HaveResult == mSoloManager.Status)
			{
				Result = mSoloManager.Result;
				ShowExpiredMessage();
			}
			else if (FreeTrialState.Unlocked == mFreeTrialManager.State)
			{
                Result = mFreeTrialManager.Result;
			}
			return (Result != null);
        }

        internal void OnExit()
        {
            mSoloManager.OnExit();

            UpdateManager.CheckForUpdates();
        }

        internal bool ShowLicenseInformationDialog()
        {
            if (Result != null)
            {
                LicenseInformationDialog dlg = new LicenseInformationDialog(this);
                dlg.ShowDialog();
                return true;
            }
            return false;
        }
        #endregion

        #region Properties
        internal IXRARIXProduct Product { get; }
        internal string ProductName { get { return SoloProducts.Name(Product); } }
        internal string ProductNameAndVersion { get { return $"{ProductName} {mMajorVersion}.0";  } }
		internal int ProductID { get { return SoloProducts.ProductID(Product); } }

		internal FreeTrialState FreeTrialState { get { return mFreeTrialManager.State; } }
		internal int FreeTrialDaysRemaining { get { return mFreeTrialManager.DaysRemaining; } }

		internal SoloStatus LicenseStatus { get { return mSoloManager.Status; } }
		internal string NetworkShareFolder { get { return mSoloManager.NetworkShare; } }
		internal string InstallationID { get { return mSoloManager.InsstallationID; } }
		internal string DefaultNetworkShareFolder { get { return mSoloManager.DefaultNetworkShareFolder(); } }
		internal string LastLicenseError { get { return mSoloManager.LastError; } }

        internal bool IsSubscription { get { return mSoloManager?.IsSubscriptionLicense ?? false; } }
        internal CCNFLService.DisplayInfo CCNFLDisplay { get { return mSoloManager.CCNFLDisplay; } }

		internal double FreeTrialPercentRemaining { get { return FreeTrialDaysRemaining >= 5 ? 100.0 : 100.0 * FreeTrialDaysRemaining/(double)5; } }
		internal string FreeTrialEmail { get { return mFreeTrialManager.CustomerEmail; } }
        #endregion
        #region CCNFL & Network Licensing

        internal void RegisterFreeTrial(string email)
        {
            mFreeTrialManager.RegisterTrial(email);
        }

        internal void UnlockFreeTrial(string unlockCode)
        {
            mFreeTrialManager.UnlockTrial(unlockCode);
        }

        internal void RemoveHackedFreeTrial()
        {
            mFreeTrialManager.RemoveHackedFreeTrial();
        }

        internal bool ConnectToNetwork(string shareFolder, string engineer)
        {
            return mSoloManager.ConnectToNetworkLicense(shareFolder, engineer);
        }

        internal bool ActivateNetworkLicense(string shareFolder, int licenseID, string password)
        {
            return mSoloManager.ActivateNetworkLicense(shareFolder, licenseID, password);
        }

        internal bool ActivateSingleUserLicense(int licenseID, string password)
        {
            return mSoloManager.ActivateSingleUserLicense(licenseID, password);
        }

        internal void RefreshLicense()
        {
            if (!mSoloManager.ForcedLicenseRefreshFromSoloServer())
            {
                mSoloManager.OnExit();
                System.Environment.Exit(-1);
            }
            Result = mSoloManager.Result;
        }

        internal bool DeactivateLicense()
        {
            if(mSoloManager.DeactivateLicenseAtSoloServer())
            {
                mSoloManager.OnExit();
                System.Environment.Exit(-1);
            }
			return false;
        }

        internal void DisconnectNetworkLicense()
        {
            mSoloManager.DisconnectNetwork();
        }

        internal bool ConnectToCCNFL(int licenseID, string password, string engineer)
        {
            return mSoloManager.ConnectToCCNFLFromWelcome(licenseID, password, engineer);
        }

        internal string CheckOutCCNFLCertificate(decimal duration)
        {
            return mSoloManager.CheckoutCCNFL(duration);
        }

        internal string CheckInCCNFLCertificate()
        {
            return mSoloManager.CheckinCCNFL();
        }

        internal bool UpdateNetworkEngineerName(string engineer)
        {
            return mSoloManager.WriteNetworkEngineerToRegistry(engineer);
        }
        #endregion

        #region License Validation UI
        private void ShowWelcomeDialog()
        {
            var WelcomeDialog = new WelcomeDialog(this);
            bool? success = WelcomeDialog.ShowDialog();

            if (success.HasValue && (success.Value == false))
            {
                System.Environment.Exit(-1);
            }
        }

		private void ShowExpiredMessage()
		{
			if (Result.MaintenanceExpires <= SecureDate.Today)
			{
				var ExpiredLicenseDialog = new ExpiredLicenseDialog();
				ExpiredLicenseDialog.ShowDialog();
			}
		}
        #endregion
    }
}
