/*
 * Tests what the program does when it starts: reading the command line, importing a binary
 * hand-off file and writing it back on exit, recovering a project after a crash, and making a new
 * project from the startup screen's shapes. Each test drives the shared ProgramStart.Controller
 * through a UserUI, which records the questions asked and answers them as the test sets.
 * CommandLine calls the controller's private command-line step through reflection, so a test can
 * check the LaunchAction it returns and the project it leaves open.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Load;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// What the program does at its start once the licence and the data are in place: the
	/// command line (VF.ProcessCommandLine, which Startup runs after InitializeData), crash
	/// recovery, and the startup screen's buttons.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// Finds the non-public instance method ProcessCommandLine on VF by reflection and invokes
		/// it on the shared controller, casting its result to LaunchAction.
		/// </summary>
		static LaunchAction CommandLine(string[] args) =>
			(LaunchAction)typeof(VF).GetMethod("ProcessCommandLine", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ProgramStart.Controller, new object[] { args });

		/// <summary>
		/// Rounds to four decimals so vertices computed with trigonometry compare exactly: 30·cos
		/// 18° = 28.53169… becomes 28.5317.
		/// </summary>
		static (double, double) At(IPoint3D p) => (Math.Round(p.X, 4), Math.Round(p.Y, 4));

		[Fact]
		public void ACommandLineProjectOpensAndOtherArgumentsStartAsUsual()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 60, 60);
			var path = UserUI.File("CommandLine.vfp");
			// Replaces the save dialog with one that returns path, so SaveProjectAs writes there
			// without a prompt.
			ProjectFile.SaveFileDialog = (title, filter, folder, name) => path;
			vf.SaveProjectAs();
			vf.CloseProject(ProjectFile.CloseOption.Discard);

			Assert.Equal(LaunchAction.Normal, CommandLine(new[] { path }));
			Assert.Equal(path, vf.FullFileNameAndPath);
			Assert.Single(vf.Project.Areas);

			// Anything else starts as usual: on the startup screen no project is made, without it
			// an empty one.
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			// With the startup screen on, a path to a file that does not exist leaves no project
			// open.
			Assert.Equal(LaunchAction.Normal, CommandLine(new[] { UserUI.File("Missing.vfp") }));
			Assert.False(vf.IsProjectOpen);
			// The finally block sets the preference back to true so tests run after this one see
			// the usual startup screen.
			Preferences.ShowStartupScreen.BoolValue = false;
			try
			{
				Assert.Equal(LaunchAction.Normal, CommandLine(new[] { "-x", path, "y" }));
				Assert.Empty(vf.Project.Areas);
			}
			finally
			{
				Preferences.ShowStartupScreen.BoolValue = true;
			}

			// Only the pair "-validate" plus a file counts; the flag alone or a project path does
			// not.
			Assert.True(Validator.Process.WantValidationMode(new[] { "-validate", "checks.txt" }));
			Assert.False(Validator.Process.WantValidationMode(new[] { path }));
			Assert.False(Validator.Process.WantValidationMode(new[] { "-validate" }));
		}

		[Fact]
		public void TheAnalysisProgramsHandOffIsImportedAndWrittenBackOnExit()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			var file = UserUI.File("HandOff.bin");
			// Writes the hand-off in the layout the import reads; the assertions below pin what it
			// holds: four corners, an 18 in thickness, the title, pier C1 at (60, 60) sized 12 by
			// 16, a DL load of -50, OmegaX 2.5, "Job 7", and 1.4D with factor 1.4.
			using (var w = new BinaryWriter(File.Create(file)))
			{
				w.Write(8);
				w.Write(4);
				foreach (var (x, y) in new[] { (0.0, 0.0), (240.0, 0.0), (240.0, 120.0), (0.0, 120.0) })
				{
					w.Write(x);
					w.Write(y);
				}
				w.Write(18.0);
				w.Write("Hand-off");
				w.Write(1);
				w.Write("C1"); w.Write(60.0); w.Write(60.0); w.Write(0.0); w.Write(false); w.Write(12.0); w.Write(16.0);
				w.Write(0);
				w.Write(1); w.Write(1);
				w.Write("DL"); w.Write((uint)LoadSource.Dead_Loads); w.Write(0);
				w.Write(60.0); w.Write(60.0); w.Write(-50.0); w.Write(0.0); w.Write(0.0); w.Write(0.0); w.Write(0.0);
				w.Write(2.5); w.Write(2.0); w.Write(2); w.Write(0.5); w.Write(false); w.Write(1.3); w.Write(1.0);
				w.Write((short)3); w.Write(1.0); w.Write(1.0); w.Write("Job 7"); w.Write("");
				w.Write(1);
				w.Write("1.4D"); w.Write(1); w.Write(1); w.Write(0); w.Write("DL"); w.Write(1.4);
				w.Write(0);
			}

			Assert.Equal(LaunchAction.Normal, CommandLine(new[] { "-VA", file }));
			// The imported pier sets the last pier's shape and size, so they go back to the
			// defaults for later tests.
			UserUI.ForgetLastPier();
			Assert.True(vf.WasLaunchedFromVA);
			var p = vf.Project;
			Assert.Equal(new[] { (0.0, 0.0), (240.0, 0.0), (240.0, 120.0), (0.0, 120.0) }, Assert.Single(p.Areas).Vertices.Select(At));
			Assert.Equal(18, p.Areas[0].Mesh.Thickness);
			var pier = Assert.Single(p.Piers);
			Assert.Equal(("C1", 60.0, 60.0, 12.0, 16.0), (pier.Name, pier.X, pier.Y, pier.Width, pier.Height));
			var dead = Assert.Single(p.ServiceCases, c => c.Name == "DL");
			Assert.Equal(-50, Assert.Single(dead.PierLoads).Fz);
			Assert.Equal(("Hand-off", "Job 7", 2.5), (p.Criteria.ProjectTitle, p.Criteria.BillingInformation, p.Criteria.OmegaX));
			Assert.Equal(1.4, Assert.Single(p.LoadManager.FactoredCombinations, c => c.Name == "1.4D").CasesAndFactors[dead]);

			// The slab grows to 300 in; on exit the file holds the new outline and thickness.
			var corner = p.Vertices.Single(v => v.X == 240 && v.Y == 120);
			// Moves the (240, 120) corner to x = 300, so the slab widens to 300 in along that
			// edge.
			var moved = new Vertex(corner) { X = 300 };
			Assert.True(vf.ModifyVertex(corner, moved));
			// Undo and redo make the project anew from a snapshot: the hand-off file stays.
			vf.Undo();
			vf.Redo();
			// The exit asks a multiple-choice question, and option 1 is the answer given.
			ui.Choice = 1;
			Assert.True(vf.Exit());
			// The read-back expects the leading 8, the corner count with its pairs, and the
			// thickness, and nothing after them. The corners are sorted so the comparison does not
			// depend on the order of the vertices.
			using (var r = new BinaryReader(File.OpenRead(file)))
			{
				Assert.Equal(8, r.ReadInt32());
				var corners = Enumerable.Range(0, r.ReadInt32()).Select(i => (r.ReadDouble(), r.ReadDouble())).OrderBy(c => c).ToList();
				Assert.Equal(new[] { (0.0, 0.0), (0.0, 120.0), (240.0, 0.0), (300.0, 120.0) }, corners);
				Assert.Equal(18, r.ReadDouble());
				Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
			}
		}

		[Fact]
		public void ACrashedProjectIsOfferedAtTheNextStart()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddCircleBoundary(new Point3D(0, 0, 0), 60);
			vf.ReportCrash(new InvalidOperationException("boom"));
			Assert.Contains("Your project was saved", ui.Failures.Last());
			vf.CloseProject(ProjectFile.CloseOption.Discard);

			// Declined, the start carries on with its arguments; accepted, the project opens untitled.
			ui.Answer = false;
			ui.Questions.Clear();
			// A null argument list is accepted; declining the recovery offer leaves no project
			// open.
			Assert.Equal(LaunchAction.Normal, CommandLine(null));
			Assert.Single(ui.Questions);
			Assert.False(vf.IsProjectOpen);
			vf.NewProject();
			vf.AddCircleBoundary(new Point3D(0, 0, 0), 60);
			vf.ReportCrash(null);
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			ui.Answer = true;
			// Accepting the offer opens the recovered circle slab even though a missing file was
			// passed, and leaves it with no file name.
			Assert.Equal(LaunchAction.Normal, CommandLine(new[] { UserUI.File("Missing.vfp") }));
			Assert.Equal(2, ui.Questions.Count);
			Assert.Equal(Area.AreaType.Circle, Assert.Single(vf.Project.Areas).Type);
			Assert.Null(vf.CurrentFileName);

			// It is offered once.
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			// A third start asks no question, so the count stays at 2.
			CommandLine(null);
			Assert.Equal(2, ui.Questions.Count);
		}

		[Fact]
		public void TheStartupScreensShapesMakeANewProject()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			// Blank, rectangle, circle and polygon, as the buttons call them.
			vf.NewProject();
			Assert.Empty(vf.Project.AllSelectableModelObjects);
			vf.NewProject();
			Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 60, 60));
			// A 60 by 60 rectangle has a net area of 3600.
			Assert.Equal(3600, Assert.Single(vf.Project.Areas).NetArea, 6);
			vf.NewProject();
			Assert.True(vf.AddCircleBoundary(new Point3D(0, 0, 0), 60));
			// The circle is stored as four vertices on the axes at radius 60, yet its gross area
			// is the true π·60² ≈ 11309.73.
			Assert.Equal(new[] { (60.0, 0.0), (0.0, 60.0), (-60.0, 0.0), (0.0, -60.0) }, Assert.Single(vf.Project.Areas).Vertices.Select(At));
			Assert.Equal(Math.PI * 3600, vf.Project.Areas[0].GrossArea, 6);
			vf.NewProject();
			// A pentagon of radius 30 turned by 18° puts its first vertex at (30·cos 18°, 30·sin
			// 18°) = (28.5317, 9.2705), and the next one 72° on, at (0, 30).
			Assert.True(vf.AddEqualSidePolygon(new Point3D(0, 0, 0), 30d, 5, DoubleUtility.ToRadians(18)));
			var area = Assert.Single(vf.Project.Areas);
			Assert.Equal(new[] { (28.5317, 9.2705), (0.0, 30.0), (-28.5317, 9.2705), (-17.6336, -24.2705), (17.6336, -24.2705) }, area.Vertices.Select(At));
			vf.ChangeSelection(area);
			Assert.Equal(new BaseData[] { area }, vf.Project.SelectedItems);
		}
	}
}
