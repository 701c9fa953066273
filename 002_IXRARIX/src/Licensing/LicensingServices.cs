using System;
using System.Windows;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Licensing
{
    /// <summary>
    /// The program's licence check at start-up and its licence menu. Without a licence or an
    /// unlocked free trial the program ends at CommercialStartup.
    /// </summary>
    public static class LicensingServices
    {
        private static LicenseManager sManager;

        /// <summary>
        /// Looks for the licence (asking the user to activate one or start a trial when none is
        /// found) and records who the program is licensed to; without one the program ends.
        /// </summary>
        public static void CommercialStartup(bool betaTest)
        {
            var product = Product.Information;
            sManager = new LicenseManager(product.ID, product.Major, product.ReleaseDate);
            if (!sManager.Startup(betaTest))
            {
                string reason = string.IsNullOrEmpty(sManager.LastLicenseError) ? "" : "\n\n" + sManager.LastLicenseError;
                MessageBox.Show($"No valid license for {sManager.ProductNameAndVersion} was found, so the program will close.{reason}",
                                product.Name, MessageBoxButton.OK, MessageBoxImage.Stop);
                Environment.Exit(-1);
            }
            var result = sManager.Result;
            LicenseeInformation.Set(result.License, result.Company, result.Engineer, result.Email, result.IsFreeTrial);
        }

        /// <summary>
        /// Once the main window shows: how long a free trial still runs, or that the licence is
        /// for an earlier version.
        /// </summary>
        public static void ShowStartupUI(Window owner)
        {
            if (sManager?.Result == null)
                return;
            if (sManager.Result.IsFreeTrial)
                MessageBox.Show(owner, $"Your free trial of {sManager.ProductNameAndVersion} ends in {sManager.FreeTrialDaysRemaining} days.",
                                sManager.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
            else if (sManager.NeedToUpgrade)
                MessageBox.Show(owner, $"Your license is for an earlier version. Please upgrade it to use {sManager.ProductNameAndVersion} beyond the trial.",
                                sManager.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void OnExit() => sManager?.OnExit();

        /// <summary>
        /// The licence menu: shows the licence and what can be done with it.
        /// </summary>
        public static void ShowLicensingInformation()
        {
            if (sManager == null || !sManager.ShowLicenseInformationDialog())
                MessageBox.Show("No license information is available.", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
