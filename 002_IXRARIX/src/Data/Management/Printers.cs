using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// The system's printers and the report page setup. Built into the program, not the framework
	/// library, as it needs Windows Forms. The page orientation and margins are the report
	/// preferences of BaseTextReport.
	/// </summary>
	public static class Printers
	{
		static PageSettings sAccepted;

		/// <summary>
		/// True when a printer is installed; false where the system cannot tell.
		/// </summary>
		public static bool HavePrinters
		{
			get
			{
				if (!OperatingSystem.IsWindows())
					return false;
				try
				{
					return PrinterSettings.InstalledPrinters.Count > 0;
				}
				catch (Win32Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Shows the page setup with the report's orientation and margins; OK keeps the choice for
		/// UpdatePrinterSettings.
		/// </summary>
		public static DialogResult ShowPageSetupDialog()
		{
			var page = new PageSettings
			{
				Landscape = BaseTextReport.PrintLandscape.BoolValue,
				Margins = new Margins(Hundredths(BaseTextReport.LeftMargin), Hundredths(BaseTextReport.RightMargin),
					Hundredths(BaseTextReport.TopMargin), Hundredths(BaseTextReport.BottomMargin))
			};
			using (var dialog = new PageSetupDialog { PageSettings = page, EnableMetric = true })
			{
				var result = dialog.ShowDialog();
				if (result == DialogResult.OK)
					sAccepted = dialog.PageSettings;
				return result;
			}
		}

		/// <summary>
		/// Makes the accepted page setup the report's orientation and margins.
		/// </summary>
		public static void UpdatePrinterSettings()
		{
			if (sAccepted == null)
				return;
			BaseTextReport.PrintLandscape.BoolValue = sAccepted.Landscape;
			Set(BaseTextReport.LeftMargin, sAccepted.Margins.Left);
			Set(BaseTextReport.RightMargin, sAccepted.Margins.Right);
			Set(BaseTextReport.TopMargin, sAccepted.Margins.Top);
			Set(BaseTextReport.BottomMargin, sAccepted.Margins.Bottom);
			sAccepted = null;
		}

		// Page margins are in hundredths of an inch, the preferences in inches.
		static int Hundredths(Data.Preferences.PhysicalPreference margin) => (int)Math.Round(margin.DoubleValue * 100.0);

		static void Set(Data.Preferences.PhysicalPreference margin, int hundredths)
		{
			margin.SetValue(Unit.ConvertToCurrent(hundredths / 100.0, margin.UnitType).ToString("R", CultureInfo.InvariantCulture));
		}
	}
}
