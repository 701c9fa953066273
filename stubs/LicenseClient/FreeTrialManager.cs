// Stand-in for the licence server client's free trial manager; no trial is registered and registering or unlocking one fails.
using System;
using System.Windows;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
	/// <summary>
	/// Trials are registered and unlocked through the licence server, which the stand-in never
	/// reaches: each attempt tells the user so, and the trial stays unregistered.
	/// </summary>
	public class FreeTrialManager
	{
		private readonly IXRARIXProduct mProduct;
		private readonly int mMajorVersion;

		public FreeTrialManager(IXRARIXProduct product, int majorVersion, DateTime releaseDate)
		{
			mProduct = product;
			mMajorVersion = majorVersion;
			CustomerEmail = "";
		}

		public FreeTrialState State { get; private set; }
		public LicenseeResult Result { get; private set; }
		public int DaysRemaining { get; private set; }

		/// <summary>
		/// The e-mail address the trial is registered to; empty while none is registered.
		/// </summary>
		public string CustomerEmail { get; private set; }

		/// <summary>
		/// Looks for this computer's trial of the product; the stand-in has none on record.
		/// </summary>
		public void OnStartup()
		{
			ClearTrial();
		}

		public void RegisterTrial(string email)
		{
			Refuse($"The free trial of {SoloProducts.Name(mProduct)} {mMajorVersion}.0 could not be registered for {email}: the licence server cannot be reached.");
		}

		public void UnlockTrial(string unlockCode)
		{
			Refuse($"The unlock code '{unlockCode}' was not accepted: the licence server cannot be reached.");
		}

		/// <summary>
		/// Drops a trial record that was tampered with, leaving no trial.
		/// </summary>
		public void RemoveHackedFreeTrial()
		{
			ClearTrial();
		}

		private void ClearTrial()
		{
			State = FreeTrialState.NotRegistered;
			Result = null;
			DaysRemaining = 0;
			CustomerEmail = "";
		}

		private void Refuse(string message)
		{
			ClearTrial();
			MessageBox.Show(message, "Free trial", MessageBoxButton.OK, MessageBoxImage.Warning);
		}
	}
}
