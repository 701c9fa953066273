using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Data.Management;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	public class ScriptTests
	{
		/// <summary>
		/// The main window's side of the console: only the visible case is asked for here.
		/// </summary>
		class Window : IScriptUI
		{
			public void ZoomToObject(IXRARIX.Data.BaseData data) { }
			public string PickConcrete() => null;
			public string PickMaterial() => null;
			public string PickDatabaseSection() => null;
			public string PickParametricSection() => null;
			public LoadCase VisibleCase() => ProgramStart.Controller.Project.ServiceCases[0];
			public int GetStatus(string itemTitle) => 404;
			public string ExportReport(string path) => null;
			public GraphicTable GetCurrentGraphic(string title) => null;
			public Task SetVisRC(ResultCase rc) => Task.CompletedTask;
		}

		/// <summary>
		/// Lines typed into the script console, in display units (ft, psf, in): criteria, a 20 ft
		/// slab, self weight and a 144 psf load in D, a custom combination twice D, the pipeline,
		/// and results read back: 144 psf + 150 psf for 12 in of concrete bears on the soil and
		/// settles it by that over the subgrade modulus, on the slab's own plates too; a report
		/// table added.
		/// </summary>
		[Fact]
		public async Task ConsoleLinesBuildAnalyseAndReadBack()
		{
			SynchronizationContext.SetSynchronizationContext(null);
			var vf = ProgramStart.Controller;
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			vf.NewProject();
			using var ui = UserUI.Use();
			var script = new VFScript(new Window());
			Task<string> Run(string line) => script.Evaluate(line);

			Assert.Null(await Run("SetMeshCustom(100); SetFriction(0.4); SetBearingPressure(2000)"));
			Assert.Equal(0.4, vf.Project.Criteria.SlidingCoefficientOfFriction);
			Assert.Equal(2000.0 / 144000, vf.Project.Criteria.AllowableBearingPressure, 12);
			Assert.Equal("A001", await Run("AddRectangleSlab(0, 0, 20, 20)"));
			// A name that matches nothing deletes nothing, whatever is selected.
			Assert.True(vf.AddNote(new StickeyNote()));
			await Run("Select(\"SN001\"); Delete(\"SN002\")");
			Assert.Single(vf.Project.Notes);
			Assert.Equal("Self weight set to vertical.", await Run("VerticalSelfWeight(\"D\")"));
			Assert.Equal("Loaded", await Run("LoadFullBoundary(\"D\", -144, 0, 0)"));
			Assert.Equal("Unrecognized combination type 'Service'. Please enter one of the following: Strength, Allowable, No Design.",
				await Run("AddCustomCombo(\"Twice\", \"Service\", (2.0, \"D\"))"));
			await Run("AddCustomCombo(\"Twice\", \"Allowable\", (2.0, \"D\"))");
			Assert.Equal("Successful", await Run("await Analysis()"));
			Assert.Equal("Successful", await Run("await Stability()"));
			Assert.Equal("Successful", await Run("await Design()"));

			Assert.Equal("0.6D, 0.9D, 1.2D, 1.4D, D (1), Twice", await Run("string.Join(\", \", Results().OrderBy(r => r))"));
			double Number(string answer) => double.Parse(answer, System.Globalization.CultureInfo.InvariantCulture);
			var bearing = 144 + 12 * vf.Project.Model.Concrete.Gamma * 144000;
			Assert.Equal(bearing, Number(await Run("Bearing(\"D (1)\", true).ToString(\"R\")")), 6);
			Assert.Equal(2 * bearing, Number(await Run("Bearing(\"Twice\", false).ToString(\"R\")")), 6);
			Assert.Equal(bearing, Number(await Run("SlabBearing(\"A001\", \"D (1)\", true).ToString(\"R\")")), 6);
			Assert.Equal(-bearing / 144000 / 0.1, Number(await Run("Displacement(\"D (1)\", true).ToString(\"R\")")), 9);

			Assert.True(vf.CreateReport());
			Assert.Equal("Bearing Pressures and Displacements added to report.", await Run("AddTable(\"Bearing Pressures and Displacements\")"));
			Assert.Contains(vf.ActiveTextReport.IncludedTables, t => t.Title == "Bearing Pressures and Displacements");

			// The area loads take their centres in ft as their sizes: (5 ft, 5 ft) is (60 in, 60 in).
			foreach (var line in new[] { "RectangularLoad(\"D\", 5, 5, 4, 4, -500, 0, 0)", "CircularLoad(\"D\", 5, 5, 2, -500, 0, 0)",
				"TubeLoad(\"D\", 5, 5, 4, 4, 1, -500, 0, 0)", "RingLoad(\"D\", 5, 5, 2, 1, -500, 0, 0)" })
				Assert.Equal("Loaded", await Run(line));
			Assert.Equal(Enumerable.Repeat((60.0, 60.0), 4), vf.Project.ServiceCases.Single(c => c.Name == "D").AreaLoads
				.Where(l => l.Type != AreaLoad.AreaLoadType.AllBoundariesLoad).Select(l => (l.Center.X, l.Center.Y)));
		}

		/// <summary>
		/// A triangular slab of three points, 20 ft on its legs (200 ft2), meshes and bears its
		/// 12 in of concrete (150 psf) under self weight.
		/// </summary>
		[Fact]
		public async Task TriangularSlabMeshesAndBearsItsWeight()
		{
			SynchronizationContext.SetSynchronizationContext(null);
			var vf = ProgramStart.Controller;
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			vf.NewProject();
			var script = new VFScript(new Window());
			Assert.Equal("A001", await script.Evaluate("AddSlab(new List<double> { 0, 20, 0 }, new List<double> { 0, 0, 20 })"));
			await script.Evaluate("VerticalSelfWeight(\"D\")");
			Assert.Equal("Successful", await script.Evaluate("await Analysis()"));
			Assert.Equal(200 * 144, vf.Project.Model.Plates.Sum(p => p.Area), 6);
			var bearing = double.Parse(await script.Evaluate("SlabBearing(\"A001\", \"D (1)\", false).ToString(\"R\")"), System.Globalization.CultureInfo.InvariantCulture);
			Assert.Equal(12 * vf.Project.Model.Concrete.Gamma * 144000, bearing, 6);
		}
	}
}
