/*
 * Command handlers that build the addresses of help pages and open them in the browser. The help
 * and training addresses put the product name into the path.
 */
using System.Diagnostics;
using System.Windows.Input;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The help menu's web pages, opened in the user's browser.
    /// </summary>
    public static class WebUtilities
    {
        private const string cHelpSite = "https://software-help.example/";

        public static void OnFAQ(object sender, ExecutedRoutedEventArgs e) => Open("https://www.vendor.example/faq");

        public static void OnHelp(object sender, ExecutedRoutedEventArgs e, string product) => Open(cHelpSite + product + "/help");

        public static void OnViewTraining(object sender, ExecutedRoutedEventArgs e, string product) => Open(cHelpSite + product + "/training");

        public static void OnTechnicalSupport(object sender, ExecutedRoutedEventArgs e) => Open(cHelpSite + "support");

        private static void Open(string url)
        {
            // UseShellExecute = true lets the shell open the address with the default browser;
            // Process.Start cannot run a web address as a program without it.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
