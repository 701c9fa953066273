/*
 * Exercises project files and exports through the shared controller. Each test opens a new project
 * under a UserUI scope, answers file dialogs by assigning delegates to ProjectFile.SaveFileDialog
 * and OpenFileDialog, and sets ui.Choice to answer save prompts, where null cancels. The
 * assertions then read the recent-files list, the current file name, the reopened model, or the
 * exported files parsed back with File, XDocument or DXFSupport. The base-plate test reaches a
 * nonpublic static writer by reflection and reads its result's fields by name. NoDialog and
 * CadExport answer the DXF import and export dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VisualFoundation;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The File tab: new, open, open recent, open example, save, save as, close, exit, and the
	/// exports, as the ribbon's handlers call the controller (the dialogs answered as a user
	/// would).
	/// </summary>
	public class FilesTests
	{
		/// <summary>
		/// Rounds to six decimals so converted or exported coordinates compare with literal tuples.
		/// </summary>
		static IEnumerable<(double, double)> Corners(IEnumerable<IPoint3D> points) => points.Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6)));

		[Fact]
		public void SaveCloseAndReopenAsRecentFile()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddPier(new Point3D(30, 10, 0));
			// Cleared so the count at the end covers only this test's close prompts.
			ui.Questions.Clear();
			var path = UserUI.File("Reopen.vfp");
			string offered = null;
			// Records the file name the dialog is offered.
			ProjectFile.SaveFileDialog = (title, filter, folder, name) => { offered = name; return path; };

			// An untitled project's Save asks where, as Save As does.
			Assert.True(vf.SaveProject());
			Assert.Equal("Untitled.vfp", offered);
			Assert.Equal("Reopen.vfp", vf.CurrentFileName);
			Assert.Equal(path, vf.RecentFiles.Files[0]);
			Assert.True(vf.CloseProject(ProjectFile.CloseOption.AskToSave));
			// Nothing changed since the save, so closing asked nothing.
			Assert.Empty(ui.Questions);

			Assert.True(vf.OpenProject(vf.RecentFiles.Files[0], false, true, true));
			var area = Assert.Single(vf.Project.Areas);
			Assert.Equal(new[] { (-60.0, -30.0), (60.0, -30.0), (60.0, 30.0), (-60.0, 30.0) }, Corners(area.Vertices));
			var pier = Assert.Single(vf.Project.Piers);
			Assert.Equal((30.0, 10.0), (pier.X, pier.Y));
			// A reopened project starts with an empty undo list.
			Assert.False(vf.CanUndo);

			// A changed project asks: cancel keeps it open, Save writes it to its own file.
			vf.AddPile(new Point3D(-30, 0, 0));
			// With the hook cleared, the save chosen from the prompt must go to the project's own
			// file, which the reopen below confirms by finding the pile.
			ProjectFile.SaveFileDialog = null;
			ui.Choice = null;
			Assert.False(vf.CloseProject(ProjectFile.CloseOption.AskToSave));
			Assert.True(vf.IsProjectOpen);
			ui.Choice = 0;
			Assert.True(vf.CloseProject(ProjectFile.CloseOption.AskToSave));
			// One question for each close attempt, the cancelled one and the saved one.
			Assert.Equal(2, ui.Questions.Count);
			Assert.True(vf.OpenProject(path, false, true, true));
			Assert.Single(vf.Project.Piles);
		}

		[Fact]
		public void OpenFailsForOldMissingOrUnchosenFiles()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();

			// A dialog that returns null is a cancelled open; the current project stays open.
			ProjectFile.OpenFileDialog = (title, filter, folder) => null;
			Assert.False(vf.OpenProject(null, false, true, true));
			Assert.True(vf.IsProjectOpen);

			var missing = UserUI.File("Missing.vfp");
			vf.RecentFiles.Add(missing);
			Assert.False(vf.OpenProject(missing, false, true, true));
			// A recent file that can't be found is dropped from the list.
			Assert.DoesNotContain(missing, vf.RecentFiles.Files);
			Assert.True(vf.IsProjectOpen);

			var old = UserUI.File("Old.vfp");
			using (var writer = new BinaryWriter(File.Create(old)))
			{
				writer.Write("VisualFoundation 6 Project");
				// A header string and a zero integer are enough for the open to reject the file as
				// an older project.
				writer.Write(0);
			}
			Assert.False(vf.OpenProject(old, false, true, true));
			Assert.Equal("Unable to read in VF6.0 projects or older.", ui.Failures.Last());
			// Unlike the missing file, this failed open leaves no project open, and the file is
			// not added to the recent list.
			Assert.False(vf.IsProjectOpen);
			Assert.DoesNotContain(old, vf.RecentFiles.Files);
		}

		[Fact]
		public void AnExampleOpensUntitledAndNewAndExitAskToSave()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddCircleBoundary(new Point3D(0, 0, 0), 48);
			var example = UserUI.File("Example.vfp");
			ProjectFile.SaveFileDialog = (title, filter, folder, name) => example;
			Assert.True(vf.SaveProjectAs());
			var recent = vf.RecentFiles.Files.ToList();

			string folderShown = null;
			ProjectFile.OpenFileDialog = (title, filter, folder) => { folderShown = folder; return example; };
			// Opening as an example starts the dialog in the Examples folder, opens the project
			// untitled, and leaves the recent list untouched.
			Assert.True(vf.OpenProject(null, true, true, true));
			Assert.Equal(Path.Combine(AppContext.BaseDirectory, "Examples"), folderShown);
			Assert.Equal(Area.AreaType.Circle, Assert.Single(vf.Project.Areas).Type);
			Assert.Null(vf.CurrentFileName);
			Assert.Equal(recent, vf.RecentFiles.Files);

			// Changed, the untitled example makes New and Exit ask; cancelling keeps it.
			vf.AddPier(new Point3D(12, 0, 0));
			ui.Questions.Clear();
			ui.Choice = null;
			var before = vf.Project;
			vf.NewProject();
			Assert.Same(before, vf.Project);
			Assert.False(vf.Exit());
			Assert.True(vf.IsProjectOpen);
			ui.Choice = 1;
			Assert.True(vf.Exit());
			Assert.False(vf.IsProjectOpen);
			// Three questions: New, the cancelled Exit, and the Exit answered with choice 1.
			Assert.Equal(3, ui.Questions.Count);

			// The shipped examples, as the start screen lists them; one opened has its model.
			var shipped = IXRARIX.UI.Utilities.RecentFileExtensions.SetupExampleFiles(".vfp").Select(f => f.FilePath).ToList();
			Assert.Equal(new[] { "Pile Cap.vfp", "Slab on Two Piers.vfp" }, shipped.Select(Path.GetFileName));
			Assert.True(vf.OpenProject(shipped[0], true, true, true));
			// Pile Cap.vfp has 4 piles, 1 pier and 3 service cases with loads.
			Assert.Equal((4, 1, 3), (vf.Project.Piles.Count(), vf.Project.Piers.Count(), vf.Project.ServiceCases.Count(s => !s.IsEmpty)));
			Assert.Null(vf.CurrentFileName);
			// Discard closes without asking.
			vf.CloseProject(ProjectFile.CloseOption.Discard);
		}

		[Fact]
		public void ExportsForTheAnalysisProgramAndCad()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddCircleBoundary(new Point3D(60, 0, 0), 24);
			vf.AddPier(new Point3D(36, 12, 0));
			vf.AddWall(new Point3D(-60, -30, 0), new Point3D(60, -30, 0));

			var vap = UserUI.File("Export.vap");
			// The export is possible only after the analysis model is ready.
			UserUI.WaitFor(() => vf.Project.CanExportToVA);
			vf.ExportVAProject(vap);
			var lines = File.ReadAllLines(vap);
			Assert.Equal("VisualFoundation analysis model\t1\tkip\tinch", lines[0]);
			Assert.Empty(ui.Failures);
			// Finds the header line that starts with the block's name and a tab, takes the row
			// count from its second field, and splits that many following lines on tabs; a header
			// "Nodes\t25" yields 25 rows.
			string[][] Block(string name)
			{
				var at = Array.FindIndex(lines, l => l.StartsWith(name + "\t"));
				return lines.Skip(at + 1).Take(int.Parse(lines[at].Split('\t')[1])).Select(l => l.Split('\t')).ToArray();
			}
			var nodes = Block("Nodes").ToDictionary(f => f[0], f => (double.Parse(f[1]), double.Parse(f[2]), double.Parse(f[3])));
			var plates = Block("Plates");
			Assert.Equal(vf.Project.Model.Plates.Count, plates.Length);
			// 12 in thick slabs; where the circle overlaps the rectangle the thicknesses add.
			Assert.Equal(new[] { "12", "24" }, plates.Select(f => f[1]).Distinct().OrderBy(t => t));
			// The pier stands on a node of the slab's mesh.
			Assert.Equal((36.0, 12.0, 0.0), nodes[Block("Members").Single(f => f[0] == "C001-1")[1]]);

			// In feet: the file's units are 12 inches.
			var dxf = UserUI.File("Export.dxf");
			// A UnitFactor of 12 turns inches into feet: X 60 becomes 5.
			Assert.True(vf.ExportDxf(dxf, new CadExport()));
			DXFSupport.Instance.GetCadFileCounts(dxf, out var layers, out var min, out var max);
			Assert.Equal(new[] { ("Piers", 1, 0, 0, 0), ("Walls", 0, 1, 0, 0), ("Slabs", 0, 0, 1, 1) },
				layers.Select(l => (l.Layer, l.Points, l.Lines, l.Polylines, l.Circles)));
			// The extents run from the rectangle's corner (-5, -2.5) to the circle's far edge:
			// centre 5 plus radius 2 gives 7.
			Assert.Equal((-5.0, -2.5, 7.0, 2.5), (Math.Round(min.X, 6), Math.Round(min.Y, 6), Math.Round(max.X, 6), Math.Round(max.Y, 6)));
			// The boolean flags pick which object kinds are returned; only piers, walls, circles
			// and polylines are read.
			DXFSupport.Instance.GetCadObjects(dxf, true, out var piers, false, out _, false, out _, true, out var walls, false, out _, false, out _, false, out _,
				true, out var circles, false, out _, true, out var polylines, false, out _, null, 4);
			Assert.Equal((3.0, 1.0), Corners(new[] { piers.Single().Item1 }).Single());
			Assert.Equal(new[] { (-5.0, -2.5), (5.0, -2.5) }, Corners(new[] { walls.Single().Item1.StartPoint, walls.Single().Item1.EndPoint }));
			Assert.Equal(new[] { (-5.0, -2.5), (5.0, -2.5), (5.0, 2.5), (-5.0, 2.5) }, Corners(polylines.Single().Item1.CornerPoints));
			// The circle's points lie at 0, 90, 180 and 270 degrees about (5, 0) with radius 2.
			Assert.Equal(new[] { (7.0, 0.0), (5.0, 2.0), (3.0, 0.0), (5.0, -2.0) }, Corners(circles.Single().Item1.CornerPoints));
		}

		/// <summary>
		/// A file that isn't ASCII DXF (the dialog offers *.dwg; a binary DXF) is refused before the
		/// import dialog shows, as a failed command: the model stays as it was.
		/// </summary>
		[Fact]
		public void ImportRefusesAFileThatIsNotAsciiDxf()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			var file = UserUI.File("Binary.dxf");
			File.WriteAllText(file, "AutoCAD Binary DXF\r\n\u001a\0");
			// NoDialog throws on any call, so the refusal must happen before the import dialog is
			// used.
			Assert.False(vf.ImportDxf(file, DispatchProxy.Create<IDXFImportControl, NoDialog>()));
			Assert.Equal("Binary DXF files cannot be read. Save the drawing as an ASCII DXF file.", Assert.Single(ui.Failures));
			Assert.Single(vf.Project.Areas);
			// The failed import leaves no undo step.
			Assert.Equal(new[] { "Add Rectangle Boundary" }, vf.UndoItems);
		}

		/// <summary>
		/// Export to the base-plate program shows a WPF window that writes the selected piers'
		/// factored reactions (BasePlateLink.TryWriteDataFile) and starts the program with the
		/// file; the writing is run here.
		/// </summary>
		[Fact]
		public void PiersGoToTheBasePlateProgramWithTheirFactoredReactions()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddPier(new Point3D(30, 0, 0));
			var pier = vf.Project.Piers[0];
			Assert.True(vf.ModifyPiers(ModificationSet.Create(pier, new Pier(pier) { Theta = Math.PI / 2 })));
			UserUI.ForgetLastPier();
			Assert.True(vf.AddLoad(new PierLoad(pier) { Fz = -10, Fx = 2 }, vf.Project.ServiceCases.Single(c => c.Name == "D")));
			Assert.True(vf.AddLoad(new PierLoad(pier) { Fz = -5 }, vf.Project.ServiceCases.Single(c => c.Name == "L")));
			// The writer is private and static, so it is called by reflection with the project as
			// its only argument.
			var write = typeof(BasePlateLink).GetMethod("TryWriteDataFile", BindingFlags.NonPublic | BindingFlags.Static);
			// Reads a public field by name from the writer's result object.
			string Field(object result, string name) => (string)result.GetType().GetField(name).GetValue(result);

			vf.UnselectAll();
			Assert.Equal("Please select columns for base plate design.", Field(write.Invoke(null, new object[] { vf.Project }), "Error"));
			vf.ChangeSelection(pier);
			// Once a pier is selected, the result's Path field names the XML file that was
			// written.
			var file = XDocument.Load(Field(write.Invoke(null, new object[] { vf.Project }), "Path")).Root;
			Assert.Equal("1 VisualFoundation Column(s)", file.Element("Connection").Element("Name").Value);
			var reactions = file.Descendants("ColumnReactions").ToDictionary(r => r.Element("FactoredCaseName").Value, r => r.Element("Loads"));
			// One ColumnReactions entry for each strength combination, in the same order.
			Assert.Equal(vf.Project.LoadManager.FactoredCombinations.Where(c => c.CombinationType == CombinationType.Strength).Select(c => c.Name), reactions.Keys);
			// 1.2 D + 1.6 L, turned into the pier's axes (a quarter turn takes global X to local -Y).
			var loads = reactions["1.2D+1.6L"];
			// With 1.2 D + 1.6 L, Fz is 1.2 x -10 + 1.6 x -5 = -20, and the global Fx of 1.2 x 2 =
			// 2.4 becomes a local Fy of -2.4.
			Assert.Equal((0.0, -2.4, -20.0), (Math.Round((double)loads.Element("Fx"), 9), Math.Round((double)loads.Element("Fy"), 9), Math.Round((double)loads.Element("Fz"), 9)));
		}

		/// <summary>
		/// An import dialog that must not be asked anything.
		/// </summary>
		public class NoDialog : DispatchProxy
		{
			/// <summary>
			/// Any dialog call fails the test, naming the method that was asked.
			/// </summary>
			protected override object Invoke(MethodInfo method, object[] args) => throw new InvalidOperationException("The import asked " + method.Name);
		}

		/// <summary>
		/// The export dialog's answers: every kind of object on its own layer, in feet.
		/// </summary>
		class CadExport : IDXFExportControl
		{
			/// <summary>
			/// The counts are ignored.
			/// </summary>
			public void SetInitialCounts(int piers, int piles, int vertices, int gradeBeams, int walls, int areas, int selColumns, int selPiles, int selVertices, int selGradeBeams, int selWalls, int selAreas) { }
			/// <summary>
			/// Returning true accepts the dialog with the settings below.
			/// </summary>
			public bool CollectInput() => true;
			public bool UseSelectedItems => false;
			public bool ExportPiers => true;
			public bool ExportPiles => true;
			public bool ExportVertices => false;
			public bool ExportGradeBeams => true;
			public bool ExportWalls => true;
			public bool ExportAreas => true;
			public string PierLayer => "Piers";
			public string PileLayer => "Piles";
			public string VertexLayer => "Vertices";
			public string GradeBeamLayer => "Beams";
			public string WallLayer => "Walls";
			public string AreaLayer => "Slabs";
			/// <summary>
			/// Coordinates are divided by 12, so the exported file is in feet.
			/// </summary>
			public double UnitFactor => 12;
			public bool SwapYandZ => false;
		}
	}
}
