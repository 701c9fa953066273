/*
 * Drives the shared program controller the way the Model tab's drawing modes and inspectors do,
 * then checks the resulting project geometry, supports, column lines, grids, settings and undo
 * list. Most tests start with NewProject and hold a UserUI scope for the whole test, so each works
 * on a fresh project and can check that no failure was reported. Inspector edits follow a fixed
 * order: Select the object, call TryConstruct, change the UI object, then call OnObjectsModified
 * to apply the edit. The grid test works on the static GridManager.Manager instead and resets it
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Inspectors;
using IXRARIX.VisualFoundation.Management.ViewModels;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The Model tab: drawing slabs, holes and supports, slab edits, column lines, and the
	/// inspectors' and project settings' edits, as the drawing modes and inspectors call the
	/// controller.
	/// </summary>
	public class ModelTests
	{
		/// <summary>
		/// Rounds to 4 decimals so small floating-point error in computed coordinates does not
		/// break tuple equality in the assertions.
		/// </summary>
		static (double, double) At(IPoint3D p) => (Math.Round(p.X, 4), Math.Round(p.Y, 4));

		/// <summary>
		/// Replaces the controller's selection; every inspector below is constructed only after
		/// this call.
		/// </summary>
		static void Select(params BaseData[] items) => ProgramStart.Controller.ChangeSelection(items);

		[Fact]
		public void SlabsOfAnyShapeHoldHolesAndTheSupportsOnThem()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			// An L shape: a 120 x 60 strip along the bottom and a 60 x 60 square on its left above
			// it, giving 7200 + 3600 = 10800 square inches.
			var outline = new[] { (0.0, 0.0), (120.0, 0.0), (120.0, 60.0), (60.0, 60.0), (60.0, 120.0), (0.0, 120.0) };
			Assert.True(vf.AddArea(outline.Select(c => new Point3D(c.Item1, c.Item2, 0))));
			var slab = Assert.Single(vf.Project.Areas);
			// The vertices must come back in the order they were drawn.
			Assert.Equal(outline, slab.Vertices.Select(At));
			Assert.Equal(120 * 60 + 60 * 60, slab.NetArea, 6);

			// A slab drawn inside another is a hole; its inspector turns it back into a slab.
			Assert.True(vf.AddRectangleBoundary(new Point3D(30, 30, 0), 20, 20));
			// The 20 x 20 rectangle centred at (30, 30) spans 20 to 40 on both axes, so it lies
			// wholly inside the L.
			var inner = vf.Project.Areas[1];
			Assert.True(inner.IsHole);
			Assert.True(vf.Project.Model.InAHole(new Point3D(30, 30, 0)));
			Select(inner);
			var inspector = AreaInspector.TryConstruct();
			inspector.UIObjects.Single().IsHole = false;
			inspector.OnObjectsModified();
			Assert.False(vf.Project.Areas[1].IsHole);

			// Supports stay on the slab, its edges and corners included; off it they go.
			Assert.True(vf.AddPier(new Point3D(90, 30, 0)));
			// (120, 60) is the L's inner corner, and (100, 0) lies on its bottom edge; both are
			// kept. (100, 100) is above the strip and right of the square, so that pile is
			// dropped.
			Assert.True(vf.AddPier(new Point3D(120, 60, 0)));
			Assert.True(vf.AddPile(new Point3D(100, 0, 0)));
			Assert.True(vf.AddPile(new Point3D(100, 100, 0)));
			Assert.True(vf.AddGradeBeam(new Point3D(0, 0, 0), new Point3D(0, 120, 0)));
			// Runs along the inner edge from (60, 60) to (120, 60), so its length is 60.
			Assert.True(vf.AddWall(new Point3D(60, 60, 0), new Point3D(120, 60, 0)));
			Assert.True(vf.AddCompoundWall(new Point3D(30, 90, 0), 12));
			Assert.True(vf.AddCompoundWall(new Point3D(90, 20, 0), 24, 12));
			var p = vf.Project;
			Assert.Equal(new[] { (90.0, 30.0), (120.0, 60.0) }, p.Piers.Select(At));
			Assert.Equal(new[] { (100.0, 0.0) }, p.Piles.Select(At));
			Assert.Equal(120, Assert.Single(p.GradeBeams).Length, 6);
			Assert.Equal(60, Assert.Single(p.Walls).Length, 6);
			// A circular compound wall is compared by its radius and a rectangular one by its
			// width.
			Assert.Equal(new[] { (CompoundWall.Shape.Circular, 12.0), (CompoundWall.Shape.Rectangular, 24.0) }, p.CompoundWalls.Select(w => (w.Type, w.Type == CompoundWall.Shape.Circular ? w.ShapeRadius : w.ShapeWidth)));
			// Dropping the pile at (100, 100) is not reported as a failure.
			Assert.Empty(ui.Failures);
		}

		[Fact]
		public void VerticesAreInsertedAndSlabsMerged()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 60, 60);
			// The 60 x 60 rectangle centred at the origin has its corners at plus or minus 30, so
			// its bottom edge is at y = -30.
			var bottom = vf.Project.Vertices.Where(v => v.Y == -30).ToArray();
			Select(bottom);
			// The new vertex lands midway at (0, -30). The outline gains a point but keeps its
			// 3600 area.
			Assert.True(vf.InsertVertex(bottom[0], bottom[1]));
			var slab = Assert.Single(vf.Project.Areas);
			Assert.Equal(new[] { (-30.0, -30.0), (0.0, -30.0), (30.0, -30.0), (30.0, 30.0), (-30.0, 30.0) }, slab.Vertices.Select(At));
			Assert.Equal(3600, slab.NetArea, 6);

			// An overlapping slab merges into one L-shaped outline.
			vf.AddRectangleBoundary(new Point3D(30, 30, 0), 60, 60);
			// The second square spans 0 to 60 on both axes and overlaps the first over 30 x 30 =
			// 900, so the merged area is 6300.
			Select(vf.Project.Areas.ToArray());
			Assert.True(vf.MergeSelectedAreas());
			var merged = Assert.Single(vf.Project.Areas);
			Assert.Equal(3600 + 3600 - 900, merged.NetArea, 6);
			// The vertices are sorted and the inserted point (0, -30) is filtered out, so the
			// check does not depend on where the outline starts or whether that point survives.
			Assert.Equal(new[] { (-30.0, -30.0), (-30.0, 30.0), (0.0, 30.0), (0.0, 60.0), (30.0, -30.0), (30.0, 0.0), (60.0, 0.0), (60.0, 60.0) },
				merged.Vertices.Select(At).Where(c => c != (0.0, -30.0)).OrderBy(c => c));
		}

		[Fact]
		public void ColumnLinesAreAddedAndMovedWithTheirPiers()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			// The slab spans x from -60 to 60, and the pier at (24, 0) lies inside it.
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddPier(new Point3D(24, 0, 0));
			var lines = vf.Project.ColumnLines;
			// This line runs in the Y direction, so its Position is its X, 24, which puts it
			// through the pier. The X-direction lines A and B are placed by their Y.
			var line = new ColumnLineXY(new Point3D(24, 0, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, "new line", lines) { UserModified = true };
			Assert.True(vf.AddColumnLine(line));
			Assert.True(vf.AddColumnLines(new[] { new ColumnLineXY(new Point3D(0, -12, 0), 120, ColumnLineXY.ETGridLineXYDir.X, "A", lines), new ColumnLineXY(new Point3D(0, 12, 0), 120, ColumnLineXY.ETGridLineXYDir.X, "B", lines) }));
			Assert.Equal(new[] { ("new line", 24.0), ("A", -12.0), ("B", 12.0) }, vf.Project.ColumnLines.GridLines.Select(l => (l.Label, l.Position)));
			// Two lines may not share a position.
			Assert.False(vf.AddColumnLine(new ColumnLineXY(new Point3D(0, 12, 0), 120, ColumnLineXY.ETGridLineXYDir.X, "C", lines)));

			// Edited in its inspector, the line takes the pier on it along.
			vf.Project.ColumnLines.SelectGridLine(vf.Project.ColumnLines.GridLines[0]);
			// The collection is selected after its first line is marked, so the inspector edits
			// that line.
			Select(vf.Project.ColumnLines);
			var inspector = ColumnLineInspector.TryConstruct();
			var edit = inspector.UIObjects.Single();
			// Moving the line from 24 to 36 must drag the pier from (24, 0) to (36, 0).
			edit.X = 36;
			edit.Name = "1";
			inspector.OnObjectsModified();
			Assert.Equal(("1", 36.0), (vf.Project.ColumnLines.GridLines[0].Label, vf.Project.ColumnLines.GridLines[0].Position));
			Assert.Equal((36.0, 0.0), At(Assert.Single(vf.Project.Piers)));
		}

		/// <summary>
		/// The grid manager's dialog is WPF; the grids it adds are kept with the window layout.
		/// </summary>
		[Fact]
		public void GridsAreAddedAndKeptWithTheLayout()
		{
			var grids = GridManager.Manager;
			// After a reset only "Grid 1" is left, with spacing 12 and origin 0; the grid added
			// next is numbered "Grid 2".
			grids.Reset();
			var added = grids.Add();
			Assert.Equal(("Grid 2", 12.0, 12.0), (added.Name, added.XSpacing, added.YSpacing));
			added.XSpacing = 24;
			added.YOrigin = 6;
			var layout = new MemoryStream();
			grids.Write(new BinaryWriter(layout));
			grids.Reset();
			Assert.Single(grids.Grids);
			// The stream must be rewound before reading, or Read would start at its end.
			layout.Position = 0;
			grids.Read(new BinaryReader(layout));
			Assert.Equal(new[] { ("Grid 1", 12.0, 0.0), ("Grid 2", 24.0, 6.0) }, grids.Grids.Select(g => (g.Name, g.XSpacing, g.YOrigin)));
			grids.Remove(grids.Grids[1]);
			Assert.Equal("Grid 1", Assert.Single(grids.Grids).Name);
		}

		[Fact]
		public void InspectorsAndProjectSettingsEditTheModel()
		{
			var vf = ProgramStart.Controller;
			using var ui = UserUI.Use();
			vf.NewProject();
			// The first slab spans x from -60 to 60 and the second from 30 to 90, so they overlap
			// between x = 30 and 60, which includes the point (45, 0) checked below.
			vf.AddRectangleBoundary(new Point3D(0, 0, 0), 120, 60);
			vf.AddRectangleBoundary(new Point3D(60, 0, 0), 60, 60);
			vf.AddPier(new Point3D(-30, 0, 0));
			vf.AddGradeBeam(new Point3D(-60, 0, 0), new Point3D(0, 0, 0));
			vf.AddWall(new Point3D(0, -30, 0), new Point3D(0, 30, 0));
			vf.AddCompoundWall(new Point3D(-45, 15, 0), 12);
			vf.AddPile(new Point3D(-45, -20, 0));

			Select(vf.Project.Areas[1]);
			var areas = AreaInspector.TryConstruct();
			areas.UIObjects.Single().MeshSettings.MeshThickness = 18;
			areas.OnObjectsModified();
			Select(vf.Project.Piers[0]);
			var piers = PierInspector.TryConstruct();
			piers.UIObjects.Single().Length = 36;
			piers.OnObjectsModified();
			Select(vf.Project.GradeBeams[0]);
			var beams = GradeBeamInspector.TryConstruct();
			beams.UIObjects.Single().Width = 16;
			beams.OnObjectsModified();
			Select(vf.Project.Walls[0]);
			var walls = WallInspector.TryConstruct();
			walls.UIObjects.Single().Dimension2 = 10;
			walls.OnObjectsModified();
			Select(vf.Project.CompoundWalls[0]);
			var compound = CompoundWallInspector.TryConstruct();
			compound.UIObjects.Single().Radius = 10;
			compound.OnObjectsModified();
			Select(vf.Project.Piles.Single());
			var piles = PileInspector.TryConstruct();
			piles.UIObjects.Single().Length = 240;
			piles.OnObjectsModified();
			// The vertex is found by its rounded coordinates, since it has no name yet.
			Select(vf.Project.Vertices.Single(v => At(v) == (-60.0, -30.0)));
			var vertices = VertexInspector.TryConstruct();
			vertices.UIObjects.Single().Location.X = -72;
			vertices.OnObjectsModified();
			var p = vf.Project;
			// The wall's Dimension2 edit is checked as Width.
			Assert.Equal((18.0, 36.0, 16.0, 10.0, 10.0, 240.0), (p.Areas[1].Mesh.Thickness, p.Piers[0].Length, p.GradeBeams[0].Width, p.Walls[0].Width, p.CompoundWalls[0].ShapeRadius, p.Piles.Single().Length));
			// A rectangle keeps its shape: moving a corner 12 in out moves it whole.
			Assert.Equal(new[] { (-72.0, -30.0), (48.0, -30.0), (48.0, 30.0), (-72.0, 30.0) }, p.Areas[0].Vertices.Select(At));

			// Where slabs overlap their thicknesses add, or the larger counts when the project says so.
			Assert.Equal(30, vf.Project.Model.Thickness(new Point3D(45, 0, 0)), 6);
			// A new settings wrapper is built over the criteria for each edit, and each edit adds
			// its own "Modify Criteria" undo item.
			var settings = new UIProjectSettings(vf.Project.Criteria);
			settings.OverlapThickness = FoundationBoundary.OverlapThickness.UseLargest;
			settings = new UIProjectSettings(vf.Project.Criteria);
			settings.Title = "Warehouse";
			// With UseLargest, the 18 in slab wins over the 12 in one, where before their sum was
			// 30.
			Assert.Equal(18, vf.Project.Model.Thickness(new Point3D(45, 0, 0)), 6);
			Assert.Equal("Warehouse", vf.Project.Criteria.ProjectTitle);
			// The Type 5 irregularity is asked in seismic design categories C to F (ASCE 7-16 12.5.4).
			Assert.True(new UIProjectSettings(new VisualFoundation.Data.Criteria(vf.Project.Criteria) { SeismicDesignCategory = IXRARIX.Data.Load.SeismicDesignCategory.D }).Visible("Type5Irreg", null));
			// The undo list is newest first, so its items are the edits above in reverse order.
			Assert.Equal(new[] { "Modify Criteria", "Modify Criteria", "Modify 1 Vertices", "Modify 1 Piles", "Modify 1 Compound Walls", "Modify 1 Walls", "Modify 1 Grade Beams", "Modify 1 piers", "Modify 1 Areas" }, vf.UndoItems.Take(9));
			// A corner renamed in place leaves the rectangle where it is.
			Select(p.Vertices.Single(v => At(v) == (48.0, 30.0)));
			vertices = VertexInspector.TryConstruct();
			vertices.UIObjects.Single().Name = "NE";
			vertices.OnObjectsModified();
			// The corner is found again at (48, 30) under its new name, so renaming it did not
			// move it.
			Assert.Equal("NE", p.Vertices.Single(v => At(v) == (48.0, 30.0)).Name);
			Assert.Empty(ui.Failures);
		}
	}
}
