using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Licensing;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design.Beams;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The report jobs as the report wizard, the report menu, the selected-table inspector and the
	/// report view drive them. Most use a 20 ft square slab (12 in, 100 pci) with piers C001 at
	/// (-5 ft, 0) loaded 50 kip down and C002 at (5 ft, 0) loaded 20 kip down in service case D,
	/// which takes no self weight: the soil then carries 70 kip over 400 ft², 175 psf on average
	/// times the combination's factor.
	/// </summary>
	public class ReportsTests
	{
		/// <summary>
		/// Swallows what the pipeline posts back, so the runs the edits start never finish.
		/// </summary>
		class HeldBack : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) { }
		}

		/// <summary>
		/// A new project built by the given edits and then analysed and designed: while the edits
		/// are made their background runs are held back, then RunAnalysis runs the whole pipeline
		/// in the foreground, as it does where no UI thread is current. The project settings ask
		/// for a mesh of about 200 elements unless told otherwise, which keeps the runs short.
		/// </summary>
		internal static VF Analysed(Action<VF, IReadOnlyProject> build, int elements = 200)
		{
			var vf = New();
			var coarse = new Criteria(vf.Project.Criteria) { ApproximateElementCount = elements };
			Assert.True(vf.ModifyCriteria(vf.Project.Criteria, coarse));
			build(vf, vf.Project);
			SynchronizationContext.SetSynchronizationContext(null);
			vf.RunAnalysis();
			Assert.True(vf.Project.IsDesignDone);
			return vf;
		}

		/// <summary>
		/// A new project, the one before discarded, with the pipeline runs of the edits held back.
		/// </summary>
		internal static VF New()
		{
			var vf = ProgramStart.Controller;
			SynchronizationContext.SetSynchronizationContext(new HeldBack());
			vf.CloseProject(ProjectFile.CloseOption.Discard);
			vf.NewProject();
			return vf;
		}

		internal static void TwoPiers(VF vf, IReadOnlyProject p)
		{
			Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 240));
			Assert.True(vf.AddPier(new Point3D(-60, 0, 0)));
			Assert.True(vf.AddPier(new Point3D(60, 0, 0)));
			var d = p.LoadManager.ServiceCases.First();
			Assert.True(vf.AddLoad(new PierLoad(p.Piers[0]) { Fz = -50 }, d));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers[1]) { Fz = -20 }, d));
		}

		/// <summary>
		/// A 12 in slab with one of every kind of object and load, and two column lines. Its pier
		/// is 18 in wide, which the model check warns of.
		/// </summary>
		internal static void EveryKind(VF vf, IReadOnlyProject p)
		{
			Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 144));
			Assert.True(vf.AddPier(new Point3D(-80, 0, 0)));
			Assert.True(vf.ModifyPiers(ModificationSet.Create(p.Piers[0], new Pier(p.Piers[0]) { Width = 18 })));
			UserUI.ForgetLastPier();
			Assert.True(vf.AddPile(new Point3D(80, 0, 0)));
			Assert.True(vf.AddGradeBeam(new Point3D(-100, -50, 0), new Point3D(100, -50, 0)));
			Assert.True(vf.AddWall(new Point3D(-100, 50, 0), new Point3D(100, 50, 0)));
			Assert.True(vf.AddCompoundWall(new Point3D(0, 0, 0), 36, 36));
			Assert.True(vf.AddColumnLine(new ColumnLineXY(new Point3D(-80, 0, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, "A", p.ColumnLines)));
			Assert.True(vf.AddColumnLine(new ColumnLineXY(new Point3D(80, 0, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, "B", p.ColumnLines)));
			var d = p.LoadManager.ServiceCases.First();
			Assert.True(vf.AddLoad(new PierLoad(p.Piers[0]) { Fz = -50 }, d));
			foreach (var member in p.GradeBeams.Concat(p.Walls))
			{
				var load = new MemberLoad(member);
				load.SetDistributed(GlobalDOF.DZ, -1.0 / 12);
				Assert.True(vf.AddLoad(load, d));
			}
			var walls = new MemberLoad(p.CompoundWalls.Single());
			walls.SetResultant(GlobalDOF.DZ, -10);
			Assert.True(vf.AddLoad(walls, d));
			Assert.True(vf.AddLoad(new AreaLoad(p.Areas[0], p.Model.AreaLoadGeometryGenerator) { StartPressure = -100 / 144000.0, EndPressure = -100 / 144000.0 }, d));
			Assert.True(vf.AddLoad(new AreaLoad(new Point3D(-40, 20, 0), 24, 24, p.Model.AreaLoadGeometryGenerator) { PressureLoadType = AreaLoad.PressureType.LinearX, StartPressure = 0, EndPressure = -100 / 144000.0 }, d));
		}

		internal static IReportTable Factory(string typeName) => TableFactory.Instance.Tables.Single(t => t.GetType().Name == typeName);

		static string[] Lines(string text) => text.Split(Environment.NewLine);

		static string[] Column(IReportTable table, int column) => Enumerable.Range(0, table.GeneratedRowCount).Select(r => table.GeneratedCell(r, column).Text).ToArray();

		[Fact]
		public void WizardAndFullReportOfferEveryProgramTableThatHasData()
		{
			var vf = Analysed(EveryKind);
			var tables = TableFactory.Instance.Tables;
			Assert.Equal(ReportTypeDefinitions.TableTypes.Where(t => !typeof(GraphicTable).IsAssignableFrom(t)), tables.Select(t => t.GetType()));
			Assert.All(tables, t => Assert.Equal(t.GetType(), t.CloneDefault().GetType()));

			// The wizard lists a table as having data when it would make rows for the project.
			// This project lacks only a one-layer slab, stirrups and a beam shear above phi sqrt(f'c)
			// bw d, which asks for the minimum stirrups; whether a plate design fails is the
			// design's business.
			var withData = tables.Where(t => t.WouldGenerateRows(new TextReport(vf.Project))).ToList();
			var lacking = new[] { "SlabSingleXFlexureDesignTable", "SlabSingleYFlexureDesignTable", "BeamTransverseMinSteelSpacingTable" };
			Assert.Equal(tables.Select(t => t.GetType().Name).Except(lacking.Append("BeamTransverseMinSteelAreaTable")).Where(n => n != "PlateDesignErrors"),
				withData.Select(t => t.GetType().Name).Where(n => n != "PlateDesignErrors"));

			// The full report, asked for every group, takes every one of them; the warnings table
			// only where the model check fails, not for warnings alone.
			var getTables = typeof(FullReport).GetMethod("GetTables", BindingFlags.NonPublic | BindingFlags.Static);
			var full = (IEnumerable<BaseReportTable>)getTables.Invoke(null, new object[] { vf.Project, (Func<IReportTable, bool>)(t => t.Group != TableGroup.Graphic) });
			Assert.Equal(new[] { typeof(WarningsTable) }, withData.Select(t => t.GetType()).Except(full.Select(t => t.GetType())));

			// Chosen in the wizard, each makes its rows (the pier interaction diagrams are WPF
			// drawings, so that table is followed through the code instead).
			Assert.True(vf.CreateReport());
			foreach (var table in withData.Where(t => t.GetType().Name != "PierAndPileInteraction"))
				Assert.True(vf.ActiveReportAddTable(table));
			var report = vf.ActiveTextReport;
			Assert.Equal(withData.Count - 1, report.IncludedTables.Count);
			report.GetGeneratedReportTables();
			Assert.All(report.IncludedTables, t => Assert.True(t.HaveGeneratedRows, t.Title));

			// A one-layer slab and stirrups in the grade beam bring in the other three.
			var area = vf.Project.Areas[0];
			Assert.True(vf.ModifyReinforcingParameters(ModificationSet.Create(area, new Area(area) { SlabReinforcement = area.SlabReinforcement.WithUseOneLayer(true) })));
			var beam = new UIBeamDesign(vf.Project.Design.DesignMembers.Single()) { StirrupCenterSpacing = 6 };
			Assert.True(vf.ModifyDesignMembers(ModificationSet.Create(beam.Original, beam.Template)));
			var after = new TextReport(vf.Project);
			Assert.All(lacking, n => Assert.True(Factory(n).WouldGenerateRows(after), n));
			Assert.False(Factory("SlabTopXFlexureDesignTable").WouldGenerateRows(after));
		}

		[Fact]
		public void ReportOfTheSelectionHasTheSelectedObjectsTablesAndRowsOnly()
		{
			var vf = Analysed(TwoPiers);
			vf.UnselectAll();
			Assert.False(vf.CreateSelectedModelReport(vf.Project.LoadManager.ServiceCases.First()));

			// A refused command leaves a project restored from before it, so objects are looked
			// up again.
			var d = vf.Project.LoadManager.ServiceCases.First();
			var c002 = vf.Project.Piers[1];
			vf.ChangeSelection(new BaseData[] { c002, d.PierLoads.Single(l => l.DataElement == c002) });
			Assert.True(vf.CreateSelectedModelReport(d));
			var report = vf.ActiveTextReport;
			var tables = report.GetGeneratedReportTables();
			Assert.Equal(new[] { "Piers", "Pier Loads" }, tables.Select(t => t.Title));
			Assert.Equal(new[] { "C002" }, Column(tables[0], 0));
			Assert.Equal(new[] { "-20.00" }, Column(tables[1], 4));

			// In the result view: the selected pier's results in the visible result case only.
			var factored = vf.Project.Results.Single(r => r.FullName == "1.4D");
			var c001 = vf.Project.Piers[0];
			vf.ChangeSelection(new BaseData[] { factored.PierResults.Single(r => r.DataObject == c001) });
			Assert.True(vf.CreateSelectedResultReport(factored));
			tables = vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.Equal(new[] { "Pier Results" }, tables.Select(t => t.Title));
			Assert.Equal(Enumerable.Repeat("C001", 5), Column(tables[0], 0));
			Assert.Equal(Enumerable.Repeat("1.4D", 5), Column(tables[0], 1));
			Assert.Equal(Enumerable.Repeat("70.00", 5), Column(tables[0], 3));
		}

		/// <summary>
		/// A selected grade beam in each view: the model report takes the grade beam table, the
		/// result report its forces and displacements, the design report its beam design; each
		/// with that beam's rows only (the wall beside it is a member too). A selected wall takes
		/// the walls table.
		/// </summary>
		[Fact]
		public void ReportOfASelectedGradeBeamOrWallHasItsTables()
		{
			var vf = Analysed(EveryKind);
			var d = vf.Project.LoadManager.ServiceCases.First();
			vf.ChangeSelection(new BaseData[] { vf.Project.Walls.Single() });
			Assert.True(vf.CreateSelectedModelReport(d));
			Assert.Equal(new[] { "Walls" }, vf.ActiveTextReport.GetGeneratedReportTables().Select(t => t.Title));

			var beam = vf.Project.GradeBeams.Single();
			vf.ChangeSelection(new BaseData[] { beam });
			Assert.True(vf.CreateSelectedModelReport(d));
			var tables = vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.Equal(new[] { "Grade Beams" }, tables.Select(t => t.Title));
			Assert.Equal(new[] { beam.Name }, Column(tables[0], 0));

			var factored = vf.Project.Results.Single(r => r.FullName == "1.4D");
			vf.ChangeSelection(new BaseData[] { factored.MemberResults.Single(r => r.DataObject == beam) });
			Assert.True(vf.CreateSelectedResultReport(factored));
			tables = vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.Equal(new[] { "Grade Beam Forces", "Grade Beam Displacements" }, tables.Select(t => t.Title));
			Assert.All(tables, t => Assert.Equal(new[] { (beam.Name, "1.4D") }, Enumerable.Range(0, t.GeneratedRowCount).Select(r => (t.GeneratedCell(r, 0).Text, t.GeneratedCell(r, 1).Text)).Distinct()));

			// Every grade beam design table but the stirrup ones: it has no stirrups, and its shear
			// is below the one that asks for the minimum (phi sqrt(f'c) bw d).
			vf.ChangeSelection(new BaseData[] { beam });
			Assert.True(vf.CreateSelectedDesignReport(DesignViewResult.SteelRequired, ReinforcingPatternBoundary.ByPlates));
			tables = vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.Equal(new[] { "Beam Design Summary", "Beam Limit State Summary", "Beam Design Parameters", "Beam Flexural Strength", "Beam Shear Strength",
				"Beam Torsional Strength", "Beam Flexural Minimum Steel" }, tables.Select(t => t.Title));
			Assert.All(tables, t => Assert.Equal(new[] { beam.Name }, Column(t, 0).Distinct()));
		}

		[Fact]
		public void ReportEditsUndoAtTheReportingLevelAndKeepTheAnalysis()
		{
			var vf = Analysed(TwoPiers);
			var analysis = vf.Project.AnalysisInfo;
			Assert.True(vf.CreateReport());
			Assert.Empty(vf.ActiveTextReport.IncludedTables);
			Assert.True(vf.ActiveReportAddTable(Factory("VertexTable")));
			Assert.True(vf.ActiveReportAddTable(Factory("PierTable"), 0));
			Assert.True(vf.SetActiveReportTable("Piers"));
			var columns = vf.ActiveTextReport.SelectedTable.AvailableColumns;
			Assert.True(vf.ActiveReportColumnsChanged(new[] { columns[0], columns[3] }));
			Assert.True(vf.ActiveReportChangeColumnWidths("Piers", new[] { 0.25, 0.75 }));
			Assert.True(vf.ActiveReportChangePrefix<Pier>("C002"));
			Assert.True(vf.ActiveReportChangeFilter<Pier>(ModelObjectFilter.ShowNameMatch));
			Assert.True(vf.ActiveReportRenameSelectedTable("Pier Input"));
			Assert.False(vf.ActiveReportRenameSelectedTable("Vertices"));

			var report = vf.ActiveTextReport;
			Assert.Equal(new[] { "Pier Input", "Vertices" }, report.IncludedTables.Select(t => t.Title));
			Assert.Equal(new[] { "Pier Input", "Name\tLength (ft)", "C002\t4.00", "" }, Lines(report.SelectedTable.AsDelimitedText(report, '\t')));

			vf.Undo(3);
			report = vf.ActiveTextReport;
			Assert.Equal(new[] { "Piers", "Name\tLength (ft)", "C001\t4.00", "C002\t4.00", "" }, Lines(report.SelectedTable.AsDelimitedText(report, '\t')));
			Assert.Equal(new[] { 0.25, 0.75 }, report.SelectedTable.IncludedColumns.Select(c => c.TableFractionWidth));
			Assert.True(vf.Project.IsDesignDone);
			Assert.Same(analysis, vf.Project.AnalysisInfo);

			vf.Redo(3);
			report = vf.ActiveTextReport;
			Assert.Equal(new[] { "Pier Input", "Name\tLength (ft)", "C002\t4.00", "" }, Lines(report.SelectedTable.AsDelimitedText(report, '\t')));
		}

		[Fact]
		public void BuiltInAndSavedStylesMakeReports()
		{
			var vf = New();
			var styles = ReportStyleManager.Instance;
			Assert.Equal(new[] { "Model Input", "Loads", "Stability", "Analysis Results", "Design Results" }, styles.IXRARIXList.Select(s => s.Name));
			Assert.True(vf.CreateReport(styles.FindStyleByName("Model Input")));
			var input = new[] { "Project Settings", "Model Summary", "Vertices", "Slabs", "Grade Beams", "Walls", "Compound Walls", "Piers", "Piles" };
			Assert.Equal(input, vf.ActiveTextReport.IncludedTables.Select(t => t.Title));

			Assert.True(vf.ActiveReportRemoveTable(vf.ActiveTextReport.IncludedTables[4]));
			Assert.False(vf.SaveActiveReportAsStyle("Loads"));
			Assert.True(vf.SaveActiveReportAsStyle("Slab Input"));
			styles.SaveUserChanges();
			var file = Path.Combine(DataFolders.CustomerFolder, "VisualFoundation Reports", "ReportStyles.xml");
			var saved = XDocument.Load(file).Root.Elements("Report").Single(e => (string)e.Attribute("Name") == "Slab Input");
			Assert.Equal(8, saved.Elements("Table").Count());

			Assert.True(vf.CreateReport());
			Assert.True(vf.CreateReport(styles.FindStyleByName("Slab Input")));
			Assert.Equal(input.Where(t => t != "Grade Beams"), vf.ActiveTextReport.IncludedTables.Select(t => t.Title));
			Assert.True(vf.RemoveStyle(styles.FindStyleByName("Slab Input")));
			styles.SaveUserChanges();
			Assert.Empty(XDocument.Load(file).Root.Elements("Report"));
		}

		[Fact]
		public void ClipboardAndPrintTakeTheGeneratedTables()
		{
			var vf = Analysed(TwoPiers);
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(Factory("PierLoadTable")));
			Assert.True(vf.ActiveReportAddTable(Factory("PileTable")));
			Assert.True(vf.ActiveReportAddTable(Factory("PierDesignTable")));
			var report = vf.ActiveTextReport;
			var loads = new[] { "Pier Loads", "Pier\tService Case\tSliding X (kip)\tSliding Y (kip)\tAxial (kip)\tMoment X (k-ft)\tMoment Y (k-ft)",
				"C001\tD\t0.00\t0.00\t-50.00\t0.00\t0.00", "C002\tD\t0.00\t0.00\t-20.00\t0.00\t0.00", "" };

			// Printing lays out the generated tables: sub-tables in place of their table, and no
			// table without rows.
			var printed = report.GetGeneratedReportTables();
			var design = report.IncludedTables[2];
			Assert.NotEmpty(design.SubTables);
			Assert.Equal(new[] { "Pier Loads" }.Concat(design.SubTables.Select(t => t.Title)), printed.Select(t => t.Title));

			// Nothing selected: the whole report is copied, as the report view shows it.
			var all = Lines(report.AsDelimitedText('\t'));
			Assert.Equal(loads, all.Take(5));
			Assert.Equal(printed[1].Title, all[5]);

			Assert.True(vf.SetActiveReportTable("Pier Loads"));
			Assert.Equal(loads, Lines(report.SelectedTable.AsDelimitedText(report, '\t')));

			// An edit of a load shows in the next copy.
			var c002 = vf.Project.LoadManager.ServiceCases.First().PierLoads.Last();
			Assert.True(vf.ModifyLoads(ModificationSet.Create(c002, new PierLoad(c002) { Fz = -30 })));
			Assert.Equal("C002\tD\t0.00\t0.00\t-30.00\t0.00\t0.00", Lines(report.SelectedTable.AsDelimitedText(report, '\t'))[3]);
		}

		/// <summary>
		/// The report view's clicks: a click in a table selects it, a click on a column header
		/// sorts that table on the column, descending first. A table sorted by name without
		/// being selected shows its sort too.
		/// </summary>
		[Fact]
		public void AClickSelectsATableAndAHeaderClickSortsIt()
		{
			var vf = Analysed(TwoPiers);
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(Factory("PierTable")));
			Assert.True(vf.ActiveReportAddTable(Factory("PierLoadTable")));
			var shown = vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.True(vf.SetActiveReportTable(shown[1].GetFullName()));
			Assert.Equal("Pier Loads", vf.ActiveTextReport.SelectedTable.Title);

			Assert.True(vf.ActiveReportSortTableColumn("Pier Loads", 4));
			Assert.Equal(new[] { "-20.00", "-50.00" }, Column(vf.ActiveTextReport.GetGeneratedReportTables()[1], 4));
			Assert.True(vf.ActiveReportSortTableColumn("Piers", 0));
			Assert.Equal(new[] { "C002", "C001" }, Column(vf.ActiveTextReport.GetGeneratedReportTables()[0], 0));

			// The inspector's sort column is the header chosen, not an earlier one within it.
			Assert.True(vf.ActiveReportAddTable(Factory("PunchingShearDesignTable")));
			var punching = vf.ActiveTextReport.IncludedTables.Last();
			Assert.True(vf.SetActiveReportTable(punching.GetFullName()));
			Assert.True(vf.ActiveReportSortColumn("Combination Name"));
			Assert.Equal("Combination Name", punching.IncludedColumns.ElementAt(punching.SortColumn).Header);
		}

		/// <summary>
		/// A change of the report's filters shows in the next generation of its tables.
		/// </summary>
		[Fact]
		public void ReportFiltersShowInTheRegeneratedTables()
		{
			var vf = Analysed(TwoPiers);
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(Factory("PlateBearingPressuresSummaryTable")));
			Assert.True(vf.ActiveReportAddTable(Factory("PierTable")));
			IReadOnlyList<IReportTable> Shown() => vf.ActiveTextReport.GetGeneratedReportTables();
			Assert.Equal(5, Shown()[0].GeneratedRowCount);

			Assert.True(vf.ActiveReportResultCaseFilter(new[] { "D (1)" }));
			Assert.Equal(new[] { "D (1)" }, Column(Shown()[0], 0));
			Assert.True(vf.ActiveReportChangePrefix<Pier>("C002"));
			Assert.True(vf.ActiveReportChangeFilter<Pier>(ModelObjectFilter.ShowNameMatch));
			Assert.Equal(new[] { "C002" }, Column(Shown()[1], 0));

			Assert.True(vf.ActiveReportClearFilters());
			Assert.Equal(5, Shown()[0].GeneratedRowCount);
			Assert.Equal(new[] { "C001", "C002" }, Column(Shown()[1], 0));
		}

		/// <summary>
		/// Save as PDF (the script console's ExportReport) writes each generated table as the
		/// report view does (ReportView.SaveAsPDF; the view is WPF): every header with its unit
		/// and every cell whole, long and multi-line ones included, with their ², ° and Greek
		/// letters.
		/// </summary>
		[Fact]
		public void PdfOfAReportSaysWhatItsTablesSay()
		{
			var vf = Analysed(TwoPiers);
			Assert.True(vf.CreateReport());
			foreach (var table in TableFactory.Instance.Tables.Where(t => t.WouldGenerateRows(new TextReport(vf.Project)) && t.GetType().Name != "PierAndPileInteraction"))
				Assert.True(vf.ActiveReportAddTable(table));
			var writer = typeof(VF).Assembly.GetType("IXRARIX.VisualFoundation.Graphics.PdfReportWriter");
			var pdf = Activator.CreateInstance(writer, false, 0.5, 0.5, 0.5, 0.5);
			var tables = vf.ActiveTextReport.GetGeneratedReportTables();
			foreach (var table in tables)
			{
				writer.GetMethod("AddTitle").Invoke(pdf, new object[] { table.Title });
				writer.GetMethod("AddTable").Invoke(pdf, new object[] { table });
			}
			var path = Path.Combine(Path.GetTempPath(), "vf-tests-" + Environment.ProcessId, "Report.pdf");
			writer.GetMethod("Save").Invoke(pdf, new object[] { path });

			static string Visible(string text) => string.Concat(text.Where(c => !char.IsWhiteSpace(c)));
			var shown = PdfColumns(path).Select(Visible).ToList();
			var said = tables.SelectMany(t => t.IncludedColumns.Where(_ => t.ShowColumnHeaders).Select(c => string.IsNullOrEmpty(c.SubHeader) ? c.Header : c.Header + " (" + c.SubHeader + ")")
				.Concat(Enumerable.Range(0, t.GeneratedRowCount).SelectMany(r => Enumerable.Range(0, t.IncludedColumns.Count).Select(c => t.GeneratedCell(r, c)?.Text ?? "")))).ToList();
			Assert.Contains("Gross Area (ft²)", said);
			Assert.Contains(said, s => s.Contains('φ') && s.Contains('\n') && s.Length > 100);
			Assert.All(said, s => Assert.Contains(shown, c => c.Contains(Visible(s))));
		}

		/// <summary>
		/// The text a PDF shows, each column's pieces (those starting at one x) joined in order;
		/// the Symbol font's letters are read back as the Greek letters they show.
		/// </summary>
		static IEnumerable<string> PdfColumns(string path)
		{
			const string greek = "ΑΒΧΔΕΦΓΗΙϑΚΛΜΝΟΠΘΡΣΤΥςΩΞΨΖαβχδεφγηιϕκλμνοπθρστυϖωξψζ";
			var columns = new Dictionary<string, StringBuilder>();
			foreach (Match text in Regex.Matches(File.ReadAllText(path, Encoding.Latin1), @"BT ([\d.]+) [\d.]+ Td(.*?) ET"))
			{
				if (!columns.TryGetValue(text.Groups[1].Value, out var column))
					columns[text.Groups[1].Value] = column = new StringBuilder();
				foreach (Match run in Regex.Matches(text.Groups[2].Value, @"/(F\d) [\d.]+ Tf \(((?:\\.|[^\\)])*)\) Tj"))
				{
					var codes = Regex.Replace(run.Groups[2].Value, @"\\([0-7]{3}|.)", m => m.Groups[1].Length == 3 ? ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString() : m.Groups[1].Value);
					column.Append(run.Groups[1].Value == "F3" ? string.Concat(codes.Select(c => char.IsAsciiLetter(c) ? greek[c < 'a' ? c - 'A' : 26 + c - 'a'] : c)) : codes);
				}
			}
			return columns.Values.Select(c => c.ToString());
		}

		[Fact]
		public void StaticsCheckOfASymmetricSlabIsInBalance()
		{
			// A pier in the middle of the slab: the moment sums are nil but for the solve's
			// round-off, which a finer mesh of 600 elements makes larger.
			var vf = Analysed((vf, p) =>
			{
				Assert.True(vf.AddRectangleBoundary(new Point3D(0, 0, 0), 240, 240));
				Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
				Assert.True(vf.AddLoad(new PierLoad(p.Piers[0]) { Fz = -50 }, p.LoadManager.ServiceCases.First()));
			}, 600);
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(Factory("StaticsCheckTable")));
			var table = vf.ActiveTextReport.GetGeneratedReportTables().Single();
			Assert.Equal(new[] { "0.6D", "0.9D", "1.2D", "1.4D", "D (1)" }, Column(table, 0));
			Assert.All(Column(table, 1), status => Assert.Equal("OK", status));
			Assert.Equal(new[] { "-30.00", "-45.00", "-60.00", "-70.00", "-50.00" }, Column(table, 2));
		}

		[Fact]
		public void TableExtremesSortingAndColumnOrderOnAProgramTable()
		{
			var vf = Analysed(TwoPiers);
			const string title = "Bearing Pressure Summary";
			Assert.True(vf.CreateReport());
			Assert.True(vf.ActiveReportAddTable(Factory("PlateBearingPressuresSummaryTable")));
			Assert.True(vf.SetActiveReportTable(title));
			var report = vf.ActiveTextReport;
			string[][] Rows() => Lines(report.SelectedTable.AsDelimitedText(report, '\t')).Skip(1).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToArray();

			// Sorted on the case names at first, digits compared as numbers.
			var rows = Rows();
			Assert.Equal(new[] { "Result Case", "Maximum Pressure (psf)", "Minimum Pressure (psf)", "Average Pressure (psf)" }, rows[0]);
			Assert.Equal(new[] { "0.6D", "0.9D", "1.2D", "1.4D", "D (1)" }, rows.Skip(1).Select(r => r[0]));
			Assert.Equal(new[] { "105.00", "157.50", "210.00", "245.00", "175.00" }, rows.Skip(1).Select(r => r[3]));

			// A click on a header sorts on that column, descending first; moved, the column keeps
			// the sort.
			Assert.True(vf.ActiveReportSortTableColumn(title, 3));
			Assert.True(vf.ActiveReportMoveTableColumn(title, 3, 1));
			rows = Rows();
			Assert.Equal("Average Pressure (psf)", rows[0][1]);
			Assert.Equal(new[] { "1.4D", "1.2D", "D (1)", "0.9D", "0.6D" }, rows.Skip(1).Select(r => r[0]));
			Assert.Equal(new[] { "245.00", "210.00", "175.00", "157.50", "105.00" }, rows.Skip(1).Select(r => r[1]));

			// Extremes only, of the controlling (last) column: its largest and smallest rows.
			var extremes = report.SelectedTable.ExtremeFilter.ToBuilder();
			extremes.ExtremesOnly = true;
			extremes.ShowAllExtremes = false;
			extremes.IncludedRows = Included.MaxAndMin;
			Assert.True(vf.ActiveReportShowExtremes(extremes.ToImmutable()));
			Assert.Equal(new[] { "1.4D", "0.6D" }, Rows().Skip(1).Select(r => r[0]));
			extremes.IncludedRows = Included.Min;
			Assert.True(vf.ActiveReportShowExtremes(extremes.ToImmutable()));
			Assert.Equal(new[] { "0.6D" }, Rows().Skip(1).Select(r => r[0]));
		}
	}
}
