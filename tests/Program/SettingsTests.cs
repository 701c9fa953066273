/*
 * Drives three settings paths through the program's data: preferences written to and read from a
 * file in the customer folder, unit style and decimal places feeding a report table and a vertex
 * inspector, and a licence manager reached by reflection that neither starts nor activates. The
 * first two tests change shared static settings, so each puts them back in a finally block for
 * later tests. After each unit change, UnitsChange must run before the text is read again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The settings jobs. The preferences dialog, the units dialog, the help links and the about
	/// box are WPF windows: what they set or show is driven here through the program's own data.
	/// </summary>
	public class SettingsTests
	{
		[Fact]
		public void PreferencesAreSavedInTheCustomDataFolderAndReadBackByTheProgram()
		{
			var vf = ReportsTests.New();
			var preferences = new Preferences(VF.ProductName, VF.MajorVersion);
			try
			{
				Assert.True(Model.DefaultAreaNamePrefix.SetValue("S"));
				Assert.True(ReportTable.DefaultMemberOffsetsCount.SetValue("3"));
				preferences.Save();
				Assert.True(File.Exists(Path.Combine(DataFolders.CustomerFolder, "Preferences.xml")));
				foreach (var category in preferences.Categories)
					category.ResetDefaults();
				// ResetDefaults sets the offsets count back to 5, so the 3 seen after Load comes
				// from the saved file.
				Assert.Equal(5, ReportTable.DefaultMemberOffsetsCount.IntValue);
				preferences.Load();
				Assert.Equal("S", Model.DefaultAreaNamePrefix.Text);
				Assert.Equal(3, ReportTable.DefaultMemberOffsetsCount.IntValue);

				// A new slab takes the name prefix, a table the wizard adds the result offsets.
				Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 240));
				// The saved prefix "S" and a three-digit counter give S001 for the first area.
				Assert.Equal("S001", vf.Project.Areas[0].Name);
				Assert.True(vf.CreateReport());
				Assert.True(vf.ActiveReportAddTable(ReportsTests.Factory("GradeBeamForcesTable")));
				Assert.Equal(3, vf.ActiveTextReport.IncludedTables[0].MemberResultLocations);
			}
			finally
			{
				// Saving the defaults leaves the preferences file holding them for later runs.
				foreach (var category in preferences.Categories)
					category.ResetDefaults();
				preferences.Save();
			}
		}

		[Fact]
		public void UnitStyleAndDecimalPlacesChangeReportsAndInspectors()
		{
			var vf = ReportsTests.New();
			Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 240));
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(ReportsTests.Factory("VertexTable")));
			var report = vf.ActiveTextReport;
			var location = new UIVertex(vf.Project.Vertices[0]).Location;
			string[] Text() => report.AsDelimitedText('\t').Split(Environment.NewLine);
			// The 240 in square centred on the origin puts its first vertex at -120 in, which is
			// -10.00 ft at two decimals.
			Assert.Equal(new[] { "Vertices", "Name\tX (ft)\tY (ft)", "V001\t-10.00\t-10.00" }, Text().Take(3));
			Assert.Equal("-10.00 ft", location.DisplayValue("X", true));

			string style = Unit.UnitStyle;
			int decimals = Unit.DisplayDecimalPlaces;
			try
			{
				// This adds one decimal place, and UnitsChange then redraws the report that Text
				// reads.
				UIUtilities.IncrementDecimals();
				vf.UnitsChange();
				Assert.Equal("V001\t-10.000\t-10.000", Text()[2]);
				Assert.Equal("-10.000 ft", location.DisplayValue("X", true));

				Unit.UnitStyle = "Metric";
				vf.UnitsChange();
				// -10 ft × 0.3048 gives -3.048 m, shown with the three places set above.
				Assert.Equal(new[] { "Name\tX (m)\tY (m)", "V001\t-3.048\t-3.048" }, Text().Skip(1).Take(2));
				Assert.Equal("-3.048 m", location.DisplayValue("X", true));
			}
			finally
			{
				// Unit style and decimal places are static, so they are restored here for other
				// tests.
				Unit.UnitStyle = style;
				Unit.DisplayDecimalPlaces = decimals;
			}
		}

		[Fact]
		public void TheRefusingLicenceLeavesNoLicensee()
		{
			// CommercialStartup closes the program when the licence manager finds no licence; asked
			// as for a beta test it skips the welcome window. The product is made before, as at the
			// start.
			Assert.NotNull(ProgramStart.Controller);
			var type = typeof(VF).Assembly.GetType("IXRARIX.Licensing.LicenseManager");
			const BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
			// The constructor is non-public and takes the product, 13 and a date; the 13 appears
			// as "13.0" in the error below.
			var manager = Activator.CreateInstance(type, own, null, new object[] { IXRARIXProduct.VF, 13, new DateTime(2024, 11, 1) }, null);
			object Get(string name) => type.GetProperty(name, own).GetValue(manager);

			// With no licence found, Startup(true) returns false and Result stays null.
			Assert.False((bool)type.GetMethod("Startup", own).Invoke(manager, new object[] { true }));
			Assert.Null(Get("Result"));
			Assert.Equal("No licence for VisualFoundation 13.0 was found on this computer.", Get("LastLicenseError"));
			// Activation fails because the licence server cannot be reached, and no licensee
			// company or engineer is set.
			Assert.False((bool)type.GetMethod("ActivateSingleUserLicense", own).Invoke(manager, new object[] { 1234, "secret" }));
			Assert.Equal("Licence 1234 could not be activated: the licence server cannot be reached.", Get("LastLicenseError"));
			Assert.Null(Get("Result"));
			Assert.Null(LicenseeInformation.Company);
			Assert.Null(LicenseeInformation.Engineer);
		}
	}
}
