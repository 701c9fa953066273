using System.Drawing.Printing;
using System.Windows.Forms;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The installed printers and the page settings that printing uses.
    /// </summary>
    public static class Printers
    {
        private static PageSettings sPageSettings;
        private static PageSettings sEdited;

        public static bool HavePrinters => PrinterSettings.InstalledPrinters.Count > 0;

        /// <summary>
        /// The page settings of the default printer until the user sets up the page.
        /// </summary>
        public static PageSettings PageSettings => sPageSettings ??= new PageSettings();

        /// <summary>
        /// Lets the user edit a copy of the page settings; UpdatePrinterSettings takes it.
        /// </summary>
        public static DialogResult ShowPageSetupDialog()
        {
            sEdited = (PageSettings)PageSettings.Clone();
            using var dialog = new PageSetupDialog { PageSettings = sEdited, PrinterSettings = sEdited.PrinterSettings };
            return dialog.ShowDialog();
        }

        public static void UpdatePrinterSettings()
        {
            if (sEdited != null)
                sPageSettings = sEdited;
            sEdited = null;
        }
    }
}
