/*
 * Drives the shared controller through edit commands and checks the project after each one. Every
 * test starts a new project inside a UserUI scope, whose Changes, Failures and Questions record
 * what the controller reported, then asserts on the undo and redo lists, selections, and pier
 * positions read through Piers and At. The copy test calls the model's GenerateCopies directly:
 * CopyDialog builds a CopyInformation from the project, lets a callback fill in one pattern, and
 * asserts that it is valid before handing it back. Coordinates are rounded before comparing, so
 * copied, mirrored and moved positions can match literal tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The Edit commands: undo and redo, delete, copy and paste, the copy patterns, move, rotate,
	/// rename, selection and sticky notes, as the ribbon and the graphics call the controller.
	/// </summary>
	public class EditTests
	{
		/// <summary>
		/// Rounding to four decimals lets a result like 29.99999999997 from a rotated copy equal
		/// the literal 30.0; only X and Y are kept.
		/// </summary>
		static (double, double) At(IPoint3D p) => (Math.Round(p.X, 4), Math.Round(p.Y, 4));

		/// <summary>
		/// Reads the controller's current project each time it is enumerated, so it reflects the
		/// last command; tuple ordering sorts by X, then Y, which fixes the order of the expected
		/// arrays.
		/// </summary>
		static IEnumerable<(double, double)> Piers => ProgramStart.Controller.Project.Piers.Select(At).OrderBy(c => c);

		static void Select(params BaseData[] items) => ProgramStart.Controller.ChangeSelection(items);

		[Fact]
		public void UndoAndRedoKeepTheResultsTheirLevelAllows()
		{
			var vf = ProgramStart.Controller;
			// The scope collects the change notifications, failure messages and questions that the
			// assertions below read.
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddPier(new Point3D(30, 0, 0));
			// Analysis and design finish asynchronously, so the test waits for them before
			// changing the concrete parameters, and again after.
			UserUI.WaitFor(() => vf.Project.IsDesignDone);
			var slab = new UISlabParameters(vf.Project.Criteria.ConcreteCriteria, vf.Project.Model.Concrete);
			slab.HighSeismic = true;
			Assert.True(vf.ModifyConcreteParameters(slab.Template));
			UserUI.WaitFor(() => vf.Project.IsDesignDone);
			Assert.True(vf.SaveActiveReportInProject("Slab report"));
			Assert.Single(vf.ProjectReports);
			// The undo list is newest first.
			Assert.Equal(new[] { "Save Report", "Modify Concrete Parameters", "Add Pier", "Add Rectangle Boundary" }, vf.UndoItems);

			// Undoing a report keeps analysis and design, a design step keeps the analysis and
			// designs again, a model step runs everything again.
			ui.Changes.Clear();
			vf.Undo();
			Assert.Empty(vf.ProjectReports);
			Assert.True(vf.Project.IsDesignDone);
			vf.Undo();
			Assert.False(vf.Project.Criteria.ConcreteCriteria.HighSeismic);
			UserUI.WaitFor(() => ui.Changes.Contains(ChangeType.DesignDone));
			// A design parameter's undo raises DesignDone but not MeshingDone, so the mesh and
			// analysis were kept.
			Assert.DoesNotContain(ChangeType.MeshingDone, ui.Changes);
			vf.Undo();
			Assert.Empty(vf.Project.Piers);
			UserUI.WaitFor(() => ui.Changes.Contains(ChangeType.MeshingDone));

			Assert.Equal(new[] { "Add Pier", "Modify Concrete Parameters", "Save Report" }, vf.RedoItems);
			// Redo(2) replays the two oldest undone steps, Add Pier and then Modify Concrete
			// Parameters, and leaves Save Report on the redo list.
			vf.Redo(2);
			Assert.Single(vf.Project.Piers);
			Assert.True(vf.Project.Criteria.ConcreteCriteria.HighSeismic);
			Assert.Equal(new[] { "Save Report" }, vf.RedoItems);

			// A new command cuts the redo list.
			Assert.True(vf.AddPile(new Point3D(-30, 0, 0)));
			Assert.False(vf.CanRedo);
			// Add Pile takes the place of Save Report at the top of the undo list.
			Assert.Equal(new[] { "Add Pile", "Modify Concrete Parameters", "Add Pier", "Add Rectangle Boundary" }, vf.UndoItems);

			// A command that fails is taken back, tells why, and leaves no step.
			Assert.False(vf.AddCircleBoundary(new Point3D(0, 0, 0), 0));
			Assert.Equal("Circle radius is not greater than zero", ui.Failures.Single());
			Assert.Single(vf.Project.Areas);
			// Still four steps: the failed circle added none.
			Assert.Equal(4, vf.UndoItems.Count());
		}

		[Fact]
		public void SelectionAndDelete()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 120);
			vf.AddPier(new Point3D(-90, -30, 0));
			vf.AddPier(new Point3D(90, -30, 0));
			vf.AddPile(new Point3D(0, 0, 0));
			var p = vf.Project;
			var pier1 = p.Piers[0];
			var pier2 = p.Piers[1];
			var pile = p.Piles.Single();

			vf.UnselectAll();
			vf.ChangeSelection(pier1);
			Assert.Equal(new StructureObject[] { pier1 }, p.SelectedModelObjects);
			// Toggling flips each item: pier1 goes out and pier2 comes in.
			vf.ToggleSelection(new BaseData[] { pier1, pier2 });
			Assert.Equal(new StructureObject[] { pier2 }, p.SelectedModelObjects);
			// Inverting selects everything that was unselected; only the piers and the pile are
			// checked here.
			vf.InvertSelection();
			Assert.Contains(pier1, p.SelectedModelObjects);
			Assert.Contains(pile, p.SelectedModelObjects);
			Assert.DoesNotContain(pier2, p.SelectedModelObjects);

			Select(pier1, pier2);
			Assert.True(vf.DeleteSelected());
			Assert.Empty(vf.Project.Piers);
			Assert.True(vf.Delete(vf.Project.Piles.ToArray()));
			Assert.Empty(vf.Project.Piles);
			// Newest first: the pile's Delete, then the piers' Delete Selected.
			Assert.Equal(new[] { "Delete", "Delete Selected" }, vf.UndoItems.Take(2));
			Assert.Empty(ui.Failures);
		}

		/// <summary>
		/// Generate Copies and Paste (the clipboard's objects copied with the dialog's settings)
		/// end in Project.CopyModelAndLoads, which needs WPF for its load messages; the model's
		/// copying, which it calls first, is run here with the dialog's settings.
		/// </summary>
		[Fact]
		public void CopyPatternsPlaceTheCopies()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 480, 480);
			vf.AddPier(new Point3D(60, 30, 0));
			// The cast reaches GenerateCopies, which the copy commands call on the model.
			var model = (Model)vf.Project.Model;
			// Each call uses a fresh Change and CopyMap; a null ErrorMsg afterwards means the copy
			// went through.
			void Copy(Action<CopyInformation> fill, params StructureObject[] items)
			{
				var change = new Change(ChangeType.Data);
				var map = new CopyMap();
				model.GenerateCopies(items, new CopyDialog(fill).CollectCopyInformation(items, Enumerable.Empty<VisualFoundation.Data.Loads.Load>(), false), change, ref map);
				Assert.Null(change.ErrorMsg);
			}

			Copy(c =>
			{
				c.Method = CopyInformation.CopyMethod.RectangularPattern;
				c.RectangularPattern.CopiesX = 1;
				c.RectangularPattern.SpacingX = -24;
				c.RectangularPattern.CopiesY = 1;
				// One copy in each direction from (60, 30) adds (36, 30), (60, 42) and (36, 42),
				// so there are four piers.
				c.RectangularPattern.SpacingY = 12;
			}, model.Piers[0]);
			Assert.Equal(new[] { (36.0, 30.0), (36.0, 42.0), (60.0, 30.0), (60.0, 42.0) }, Piers);

			// Three copies 90 degrees apart about the origin.
			Copy(c =>
			{
				c.Method = CopyInformation.CopyMethod.CircularPattern;
				c.CircularPattern.Copies = 3;
				c.CircularPattern.TypeOfAngle = CircularPattern.AngleType.SpacingBetweenCopies;
				// Turning (60, 30) about the origin by 90, 180 and 270 degrees gives (-30, 60),
				// (-60, -30) and (30, -60); the filter X < 36 keeps only these three.
				c.CircularPattern.Angle = Math.PI / 2;
			}, model.Piers[0]);
			Assert.Equal(new[] { (-60.0, -30.0), (-30.0, 60.0), (30.0, -60.0) }, Piers.Where(c => c.Item1 < 36));

			// Mirrored about the line y = -60, then repeated twice 100 in to the left.
			Copy(c =>
			{
				c.Method = CopyInformation.CopyMethod.MirrorCopy;
				c.MirrorPattern.NormalDirection = "X-Axis";
				// A normal along X with the axis point at Y -60 maps y to -120 - y, so y 30
				// becomes -150 and y 42 becomes -162; X >= 36 selects the four rectangular-pattern
				// piers.
				c.MirrorPattern.AxisPoint.Y = -60;
			}, model.Piers.Where(x => x.X >= 36).ToArray());
			Assert.Equal(new[] { (36.0, -162.0), (36.0, -150.0), (60.0, -162.0), (60.0, -150.0) }, Piers.Where(c => c.Item2 < -60));
			Copy(c =>
			{
				c.Method = CopyInformation.CopyMethod.LinearPattern;
				c.LinearPattern.Copies = 2;
				// Model.Piers[0] is still the pier at (60, 30), so steps of -100 put copies at X
				// -40 and -140; Y == 30 leaves out the circular copy at (-60, -30).
				c.LinearPattern.SpacingX = -100;
			}, model.Piers[0]);
			Assert.Equal(new[] { (-140.0, 30.0), (-40.0, 30.0) }, Piers.Where(c => c.Item2 == 30 && c.Item1 < 0));
		}

		[Fact]
		public void MoveAndRename()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddPier(new Point3D(30, 0, 0));
			vf.AddPier(new Point3D(-30, 0, 0));
			vf.AddCompoundWall(new Point3D(0, 0, 0), 12);

			// Moving the entire model by (60, 30) moves the 120 x 60 boundary from (-60,
			// -30)..(60, 30) to (0, 0)..(120, 60), the piers from X ±30 to 30 and 90 at Y 30, and
			// the wall's centre to (60, 30).
			Assert.True(vf.MoveModel(60, 30, StructureObject.MoveMethod.EntireModel));
			Assert.Equal(new[] { (0.0, 0.0), (120.0, 0.0), (120.0, 60.0), (0.0, 60.0) }, vf.Project.Areas[0].Vertices.Select(At));
			Assert.Equal(new[] { (30.0, 30.0), (90.0, 30.0) }, Piers);
			Assert.Equal((60.0, 30.0), At(vf.Project.CompoundWalls.Single().Center));

			Select(vf.Project.Piers.Single(x => x.X == 90));
			// Only the selected pier at X 90 moves 12 in up.
			Assert.True(vf.MoveModel(0, 12, StructureObject.MoveMethod.Selected));
			Assert.Equal(new[] { (30.0, 30.0), (90.0, 42.0) }, Piers);

			// Rotate (Model.RotateModel) turns the points with WPF's Media3D transforms.
			Assert.True(vf.RenameModel(new RenameData(new[] { "Piers" }, "P", 1)));
			// Renaming gives the pier at X 30 the name P1 and the one at X 90 the name P2.
			Assert.Equal(new[] { ("P1", 30.0), ("P2", 90.0) }, vf.Project.Piers.Select(x => (x.Name, x.X)).OrderBy(x => x.Name));
			Assert.Empty(ui.Failures);
		}

		[Fact]
		public void StickyNotesAreMovedAndEdited()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			Assert.True(vf.AddNote(new StickeyNote("N1", "Check the soil report", new Point3D(10, 20, 0), null, StickeyNote.NoteType.Absolute2D, StickeyNote.NoteView.ModelViewNote)));
			var note = vf.Project.Notes.Single();

			var moved = new StickeyNote(note) { Location = new Point3D(40, 50, 0) };
			// Building the copy leaves the project's note where it was.
			Assert.Equal((10.0, 20.0), At(note.Location));
			Assert.True(vf.ModifyNote(note, moved));
			var edited = new StickeyNote(note) { Text = "Soil report: 3 ksf", ViewType = StickeyNote.NoteView.AllViewsNote };
			Assert.True(vf.ModifyNote(note, edited));
			note = vf.Project.Notes.Single();
			Assert.Equal(("Soil report: 3 ksf", (40.0, 50.0), StickeyNote.NoteView.AllViewsNote), (note.Text, At(note.Location), note.ViewType));
			// Undo takes back only the text edit: the text reverts, while the location keeps the
			// earlier move.
			vf.Undo();
			Assert.Equal(("Check the soil report", (40.0, 50.0)), (vf.Project.Notes.Single().Text, At(vf.Project.Notes.Single().Location)));
		}

		/// <summary>
		/// Add Sticky Note, twice: each new note placed at the model view's centre (in screen
		/// pixels, as the handler places it) goes in under its own name and reopens with the project.
		/// </summary>
		[Fact]
		public void StickyNotesFromTheRibbonSaveWithTheProject()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			// Notes given only a location are named SN001 and SN002 in order, with the text "A
			// Note", as the reopened project shows.
			Assert.True(vf.AddNote(new StickeyNote { Location = new Point3D(400, 300, 0) }));
			Assert.True(vf.AddNote(new StickeyNote { Location = new Point3D(410, 310, 0) }));
			var path = UserUI.File("Notes.vfp");
			ProjectFile.SaveFileDialog = (title, filter, folder, name) => path;
			Assert.True(vf.SaveProject());
			// The hook is cleared right after the save so it isn't left set for the other tests.
			ProjectFile.SaveFileDialog = null;
			// The project was just saved, so closing it with AskToSave needs no answer.
			Assert.True(vf.CloseProject(ProjectFile.CloseOption.AskToSave));

			Assert.True(vf.OpenProject(path, false, true, true));
			Assert.Equal(new[] { ("SN001", "A Note", (400.0, 300.0)), ("SN002", "A Note", (410.0, 310.0)) },
			             vf.Project.Notes.Select(n => (n.Name, n.Text, At(n.Location))).OrderBy(n => n.Name));
			Assert.Empty(ui.Failures);
		}

		/// <summary>
		/// The copy dialog: its settings made as CopyObjectsDialog makes them, filled in, and
		/// accepted only when valid, as its OK button does.
		/// </summary>
		sealed class CopyDialog : IGenerateCopiesControl
		{
			/// <summary>
			/// Filled into every CopyInformation this dialog builds.
			/// </summary>
			readonly Action<CopyInformation> mFill;

			public CopyDialog(Action<CopyInformation> fill) => mFill = fill;

			/// <summary>
			/// Copied loads go to the project's first service case.
			/// </summary>
			public LoadCase ActiveLoadCase => VF.Controller.Project.ServiceCases[0];

			public CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<VisualFoundation.Data.Loads.Load> loads, bool loadsToOtherObjects)
			{
				var p = VF.Controller.Project;
				var data = new CopyInformation(this, model, loads, p.Piers, p.GradeBeams, p.Walls, p.Areas, p.ServiceCases, p.GetNamedPoints(), loadsToOtherObjects);
				mFill(data);
				// IsValid returns null for valid settings, so a bad pattern fails the test here
				// instead of producing copies.
				Assert.Null(data.IsValid());
				return data;
			}

			/// <summary>
			/// Throws, so a copy with nothing to copy fails the test.
			/// </summary>
			public void ReportNothingToCopy() => throw new InvalidOperationException("nothing to copy");

			/// <summary>
			/// Accepts every list as offered and leaves selectionList unchanged.
			/// </summary>
			public bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName) => true;
		}
	}
}
