/*
 * Builds the application settings store by grouping shared preference objects under named
 * categories as it is constructed. The base class receives the product name, major version and the
 * store name "Settings". The preferences are static fields, mostly on report and plotting classes,
 * so every Settings instance registers the same objects.
 */
using IXRARIX.Data.Preferences;

namespace IXRARIX.VisualFoundation.Management
{
    class Settings : UserPreferences
    {
        /// <summary>
        /// Static, so one preference object is shared by all Settings instances; it starts as an
        /// empty string and is listed under General.
        /// </summary>
        public static readonly StringPreference LastOpenProjectPath = new StringPreference(
                    "Last Open Path", "");

        /// <summary>
        /// The category names passed to AddCategory here are the groups that hold these preferences
        /// in the store.
        /// </summary>
        public Settings(string productName, string majorVersion) : base(productName, majorVersion, "Settings")
        {
            IPreferenceCategory reportCategory = AddCategory("Reports");

            reportCategory.AddPreference(IXRARIX.Data.Report.BaseTextReport.PrintLandscape);
            reportCategory.AddPreference(IXRARIX.Data.Report.BaseTextReport.LeftMargin);
            reportCategory.AddPreference(IXRARIX.Data.Report.BaseTextReport.RightMargin);
            reportCategory.AddPreference(IXRARIX.Data.Report.BaseTextReport.TopMargin);
            reportCategory.AddPreference(IXRARIX.Data.Report.BaseTextReport.BottomMargin);

            IPreferenceCategory general = AddCategory("General");
            general.AddPreference(LastOpenProjectPath);


            // Registers NPlots followed by seven plot slots, Plot1 to Plot7, all under
            // PlateResultGraphs.
            IPreferenceCategory plotCategory = AddCategory("PlateResultGraphs");
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.NPlots);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot1);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot2);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot3);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot4);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot5);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot6);
            plotCategory.AddPreference(UI.Graphics.Plotting.PlateResultGraphFilter.Plot7);
        }
    }
}
