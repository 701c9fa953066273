using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Plates.Concrete.Database;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Validation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The start as App.OnStartup runs it, from behind the licence check and behind
	/// VF.InitializeData's printer check: the same calls, in the same order, then ValidationUI as
	/// the controller's UI. The preferences and settings it loads become the controller's own, as
	/// InitializeData makes them (its Exit, open and save use them). User files go to a folder of
	/// the test run's own.
	/// </summary>
	public static class ProgramStart
	{
		static readonly Lazy<VF> sController = new Lazy<VF>(Start);

		public static VF Controller => sController.Value;

		static VF Start()
		{
			var home = Path.Combine(Path.GetTempPath(), "vf-tests-" + Environment.ProcessId);
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			Environment.SetEnvironmentVariable("HOME", home);

			Product.Construct(IXRARIXProduct.VF, "VisualFoundation", 13, "13.00.0002", new DateTime(2024, 11, 1), "A8AC");
			Check(Unit.InitializeUnitsStystem());
			Check(SlabRebarPatterns.LoadPatterns());
			var preferences = new Preferences(VF.ProductName, VF.MajorVersion);
			preferences.Load();
			var settings = Activator.CreateInstance(typeof(VF).Assembly.GetType("IXRARIX.VisualFoundation.Management.Settings"), VF.ProductName, VF.MajorVersion);
			settings.GetType().GetMethod("Load").Invoke(settings, null);
			SetField("mUserPreferences", preferences);
			SetField("mSettings", settings);
			GraphicSizes.SetupSizes(Preferences.GraphicSizes);
			// The graphic tables hold WPF images, which can't be made here: their path is followed
			// through the code instead.
			TableFactory.InitializeTableFactory(ReportTypeDefinitions.TableTypes.Where(t => !typeof(GraphicTable).IsAssignableFrom(t)).ToArray());
			Check(ReportStyleManager.LoadDatabase(VF.ProductName));
			Check(MaterialDatabase.LoadDatabase());
			Check(BuildingCodes.LoadDatabase());
			ShapeDatabase.LoadDatabaseAsync();

			VF.Controller.SetUI(ValidationUI.Instance);
			return VF.Controller;
		}

		static void SetField(string name, object value) => typeof(VF).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(VF.Controller, value);

		static void Check(IEnumerable<BaseDataError> errors) => Assert.Empty(errors ?? Enumerable.Empty<BaseDataError>());
	}
}
