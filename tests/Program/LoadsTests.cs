using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management.ViewModels;
using Xunit;

namespace IXRARIX.Tests.Program
{
	public class LoadsTests
	{
		static List<string> Equations(Project p) => p.LoadManager.FactoredCombinations.Select(c => c.EffectiveEquation).ToList();

		/// <summary>
		/// The load case and combination manager: the default service cases carry no self weight,
		/// so until a case holds something no building-code combination exists; load patterns get
		/// combinations of their own; codes switch off; custom combinations come from the dialog,
		/// from a code combination and from the clipboard, and follow a removed service case.
		/// </summary>
		[Fact]
		public void ServiceCasesAndCombinations()
		{
			var vf = Slab.New();
			var p = vf.Project();
			Assert.Equal(20, p.ServiceCases.Count);
			Assert.All(p.ServiceCases, sc => Assert.True(sc.IsEmpty));
			Assert.Empty(p.LoadManager.FactoredCombinations);

			vf.SelfWeight("D");
			Assert.Equal(new[] { "D", "0.6D", "1.4D", "1.2D", "0.9D" }, Equations(p));

			var gen = p.Model.AreaLoadGeometryGenerator;
			Assert.True(vf.AddServiceCase(new ServiceCase("L #1", LoadSource.Live_Loads, false, true, true) { LoadPattern = 1 }));
			Assert.True(vf.AddServiceCase(new ServiceCase("L #2", LoadSource.Live_Loads, false, true, true) { LoadPattern = 2 }));
			Assert.True(vf.AddLoad(new AreaLoad(new Point3D(-60, 0, 0), 120, 240, gen), vf.Case("L #1")));
			Assert.True(vf.AddLoad(new AreaLoad(new Point3D(60, 0, 0), 120, 240, gen), vf.Case("L #2")));
			Assert.Contains("1.2D + 1.6L #1", Equations(p));
			Assert.Contains("1.2D + 1.6L #2", Equations(p));
			Assert.DoesNotContain(Equations(p), e => e.Contains("L #1") && e.Contains("L #2"));

			Assert.True(vf.ModifyActiveBldgCodes(new string[0], new[] { "ASCE 7-16 ASD" }));
			Assert.All(p.LoadManager.FactoredCombinations, c => Assert.Equal(CombinationType.Strength, c.CombinationType));

			var custom = new FactoredCombination(p.NextCaseName<FactoredCombination>(), "Custom", CombinationType.NoDesign, false, true);
			custom.AddServiceCase(vf.Case("D"), 1.1);
			custom.AddServiceCase(vf.Case("L #1"), 0.7);
			Assert.True(vf.AddCustomCombination(custom));
			Assert.True(vf.ConvertCasesToCustom(p.LoadManager.FactoredCombinations.Where(c => c.EffectiveEquation == "1.4D").ToList()));
			Assert.Equal("Custom", p.LoadManager.FactoredCombinations.Single(c => c.Name == "1.4D (custom)").CodeName);

			var parse = typeof(CombosFromClip).GetMethod("ParseClipboard", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(typeof(ServiceCase));
			List<List<Tuple<string, ServiceCase, double>>> Paste(string text, int failures)
			{
				var args = new object[] { text, p.ServiceCases, p.LoadManager.FactoredCombinations, 0 };
				var parsed = (List<List<Tuple<string, ServiceCase, double>>>)parse.Invoke(null, args);
				Assert.Equal(failures, args[3]);
				return parsed;
			}
			Paste("Up\t0.9\tD\t0\tL #2\nOdd\t1\tNone", 2);
			var combos = Paste("# pasted from a sheet\nC1\t1.0\tD\t1.6\tL #2\n\nC2\t1\tL #2\nshort\t1", 0);
			Assert.True(vf.AddCustomCombinations(combos));
			Assert.Contains("D + 1.6L #2", Equations(p));

			Assert.True(vf.RemoveServiceCase(vf.Case("L #2")));
			Assert.Equal("1.1D + 0.7L #1", p.LoadManager.FactoredCombinations.Single(c => c.Name == custom.Name).EffectiveEquation);
			Assert.Equal("D", p.LoadManager.FactoredCombinations.Single(c => c.Name == "C1").EffectiveEquation);
			Assert.DoesNotContain(p.LoadManager.FactoredCombinations, c => c.Name == "C2");

			var result = p.Results.Single(r => r.Parent.Name == custom.Name);
			var weight = 240 * 240 * 12 * p.Model.Concrete.Gamma;
			Assert.Equal(-(1.1 * weight + 0.7 * 120 * 240 * -AreaLoad.DefaultPressure), result.StaticsCheck.Applied(GlobalDOF.DZ), 6);
		}

		/// <summary>
		/// Load Combinations > Customize, as the editor's OK runs it: an equation LoadDatabase would
		/// refuse is refused and nothing is saved; a changed factor is saved to the customer's copy,
		/// the project's code combinations are made again with it, and the codes read again keep it
		/// while the shipped file stays as it was.
		/// </summary>
		[Fact]
		public void CombinationEditorSavesTheCodesToTheCustomerFolder()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			const string code = "ASCE 7-16 LRFD";
			var equations = BuildingCodes.Combos.BuildingCode(code).EquationTexts.ToArray();
			string edited = null, error = null;
			BuildingCodes.ShowCombinationEditorCallback = () => (error = BuildingCodes.SaveEquations(new Dictionary<string, string[]>
				{ [code] = equations.Select(e => e == "1.4D + 1.4F" ? edited : e).ToArray() })) == null;
			try
			{
				edited = "1.5D + 1.4X";
				Assert.True(vf.ShowCombinationEditor());
				Assert.Contains("'1.4X'", error);
				Assert.False(File.Exists(BuildingCodes.CustomerFileName));
				Assert.Contains("1.4D", Equations(p));

				edited = "1.5D + 1.4F";
				Assert.True(vf.ShowCombinationEditor());
				Assert.Null(error);
				Assert.Equal(new[] { "D", "0.6D", "1.5D", "1.2D", "0.9D" }, Equations(p));
				Assert.Empty(BuildingCodes.LoadDatabase());
				Assert.Contains("1.5D + 1.4F", BuildingCodes.Combos.BuildingCode(code).EquationTexts);
				Assert.Contains("\"1.4D + 1.4F\"", File.ReadAllText(BuildingCodes.FileName));
			}
			finally
			{
				BuildingCodes.ShowCombinationEditorCallback = null;
				File.Delete(BuildingCodes.CustomerFileName);
				Assert.Empty(BuildingCodes.LoadDatabase());
			}
		}


		/// <summary>
		/// Area loads of each shape the model view draws, a load on the selected slab and the
		/// full-boundary load: each one's resultant is its pressure times its shape's area, and
		/// the plate loads generated from it add up to that (within the 1% load generation allows
		/// where a hole's edge crosses the plates).
		/// </summary>
		[Fact]
		public void AreaLoadsOfEveryShape()
		{
			var vf = Slab.New();
			var p = vf.Project();
			var gen = p.Model.AreaLoadGeometryGenerator;
			var polygon = 7.5 * Math.Sin(Math.PI * 24 / 180);
			var loads = new (AreaLoad Load, double Area)[]
			{
				(new AreaLoad(new Point3D(10, 5, 0), 60, 40, gen), 60 * 40),
				(new AreaLoad(new Point3D(-50, 50, 0), 30, gen), polygon * 30 * 30),
				(new AreaLoad(new Point3D(50, -50, 0), 60, 50, 10, gen), 60 * 50 - 40 * 30),
				(new AreaLoad(new Point3D(-50, -50, 0), Tuple.Create(30.0, 10.0), gen), polygon * (30 * 30 - 20 * 20)),
				(new AreaLoad(p.Areas.Single(), gen), 240 * 240),
			};
			foreach (var (load, _) in loads)
			{
				Assert.Null(load.IsValid());
				Assert.True(vf.AddLoad(load, vf.Case("D")));
			}
			Assert.True(vf.SetFullBoundaryLoad(vf.Case("L"), true, -0.001, 0, 0));
			Assert.Null(p.LoadGenerationInfo.Error);

			foreach (var (load, area) in loads.Append((vf.Case("L").AreaLoads.Single(), 240 * 240)))
			{
				var resultant = load.StartPressure * area;
				Assert.Equal(resultant, load.CalculateResultant(), 9);
				var generated = load.GeneratePlateLoads.Sum(g => g.Resultant(GlobalDOF.DZ));
				var tolerance = load.Type == AreaLoad.AreaLoadType.Tube || load.Type == AreaLoad.AreaLoadType.Ring ? 0.01 : 1e-9;
				Assert.InRange(generated / resultant, 1 - tolerance, 1 + tolerance);
			}
		}

		/// <summary>
		/// The copy dialog as the user fills it: the load multiplier, then the list editor of one
		/// property (the cases or the piers) where the named items are chosen.
		/// </summary>
		class CopyDialog : IGenerateCopiesControl
		{
			readonly double mMultiplier;
			readonly string mList;
			readonly string[] mChosen;

			public CopyDialog(double multiplier, string list, params string[] chosen)
			{
				mMultiplier = multiplier;
				mList = list;
				mChosen = chosen;
			}

			public CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<IXRARIX.VisualFoundation.Data.Loads.Load> loads, bool loadsToOtherObjects)
			{
				var project = ProgramStart.Controller.Project;
				var data = new CopyInformation(this, model, loads, project.Piers, project.GradeBeams, project.Walls, project.Areas, project.ServiceCases, project.GetNamedPoints(), loadsToOtherObjects);
				data.LoadMultiplier = mMultiplier;
				data.ShowDialog(mList);
				return data;
			}

			public bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName)
			{
				selectionList.Clear();
				selectionList.AddRange(mChosen);
				return true;
			}

			public void ReportNothingToCopy() => throw new InvalidOperationException();

			public LoadCase ActiveLoadCase => null;
		}

		/// <summary>
		/// A pier load made on the selected pier (Fz = -1, as loads on the selection start) and
		/// edited in its inspector. Copying it (Project.CopySelectedLoadsToOther... ask about
		/// superposition in a WPF message box, so their load manager part runs here on what the
		/// copy dialog collects): to another pier twice the size, and to the live case, where it
		/// adds to the load that pier has there.
		/// </summary>
		[Fact]
		public void LoadsAreMadeEditedAndCopied()
		{
			var vf = Slab.New();
			var p = vf.Project();
			Assert.True(vf.AddPier(new Point3D(-60, 0, 0)));
			Assert.True(vf.AddPier(new Point3D(60, 0, 0)));
			var (from, to) = (p.Piers[0], p.Piers[1]);
			Assert.True(vf.AddLoad(new PierLoad(from) { Fz = -1 }, vf.Case("D")));
			Assert.True(vf.AddLoad(new PierLoad(from) { Fz = -1 }, vf.Case("L")));

			var edit = new UIPierLoad(vf.Case("D").PierLoads.Single()) { Axial = -10 };
			Assert.True(vf.ModifyLoads(ModificationSet.Create(edit.WrappedLoad, edit.Template)));
			var load = vf.Case("D").PierLoads.Single();
			Assert.Equal(-10, load.Fz);
			var combination = p.Results.Single(r => r.Parent.EffectiveEquation == "1.2D + 1.6L");
			Assert.Equal(-(1.2 * 10 + 1.6 * 1), combination.StaticsCheck.Applied(GlobalDOF.DZ), 6);

			var manager = (LoadManager)p.LoadManager;
			var change = new Change(ChangeType.Data);
			var toPiers = new CopyDialog(2, "Piers", to.Name).CollectCopyInformation(Enumerable.Empty<StructureObject>(), new[] { load }, true);
			var copy = new PierLoad(load);
			copy.Scale(toPiers.LoadMultiplier);
			var copier = new LoadToObjectCopier();
			copier.PierCopySets.Add(Tuple.Create(copy, toPiers.CopyToPiers()));
			manager.CopyLoadsToOtherObjects(copier, change, out var superimposed);
			Assert.False(superimposed);
			Assert.Equal(-20, vf.Case("D").PierLoads.Single(l => l.Element == to).Fz);

			var toCases = new CopyDialog(1, "ServiceCases", "L").CollectCopyInformation(Enumerable.Empty<StructureObject>(), new[] { load }, false);
			manager.CopyLoadsToOtherCases(new[] { load }, toCases.CopyToCases(), change, out superimposed);
			Assert.True(superimposed);
			Assert.Null(change.ErrorMsg);
			Assert.Equal(-11, change.Added.Concat(change.Modified).OfType<PierLoad>().Single(l => l.Parent.Name == "L").Fz);
		}
	}
}
