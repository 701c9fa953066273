/*
 * The singleton application controller behind the foundation program. It starts the program,
 * checking printers, units, rebar patterns, preferences, report styles, materials and building
 * codes, and at launch it chooses between a crash-recovery project, a file from the command line,
 * data handed over with -VA, or the normal startup. It reads and writes the project file format: a
 * header, the project, a layout flag, then the optional UI layout. Most public edits hand a
 * labelled call on the current project to the inherited Command helper, with reporting and design
 * edits passing their own UndoRedoLevel. The current project is the shared state nearly every
 * member acts on, so most of them need a project to be open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Data.UI;
using IXRARIX.Design.Plates.Concrete.Database;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management

{
  /// <summary>
  /// The generic arguments let the base controller build projects through MakeProject and build
  /// change messages through the three Make*Change overrides below.
  /// </summary>
  public class VF : Controller<Project, Change>
  {

    #region Fields

    /// <summary>
    /// Assigned only in InitializeData, after the printer, unit and rebar-pattern checks have
    /// passed. It is saved in Exit and handed to the preferences dialog.
    /// </summary>
    private Preferences mUserPreferences;
    /// <summary>
    /// Created and loaded with the preferences. LoadSettings, SaveSettings and Exit save or reload
    /// it, and it holds the last opened project path.
    /// </summary>
    private Settings mSettings;
    /// <summary>
    /// Set only on the -VA launch path in ProcessCommandLine and read through WasLaunchedFromVA.
    /// </summary>
    private bool mLaunchedFromVA;
    /// <summary>
    /// The first read of Controller builds the single instance. Lazy&lt;T&gt; in its default mode
    /// builds it once, even when several threads read it at the same time.
    /// </summary>
    static readonly Lazy<VF> mInstance = new Lazy<VF>(() => new VF());

    #endregion

    #region Controller Overridden Methods

    // A restore (undo, redo, a refused edit) makes its project while the one it replaces is still
    // current, and the -VA hand-off file goes on to it; a new or opened project follows a closed one.
    protected override Project MakeProject()
    {
      // With no current project the null-conditional leaves VADataFile null, so a fresh session
      // starts without a hand-off file.
      return new Project(ThreadDone) { VADataFile = mCurrentProject?.VADataFile };
    }

    // Invoked by the Progress Bar when a long running task is completed
    void ThreadDone(Change change)
    {
      // MakeProject hands this method to every new Project, so the change a finished background
      // task reports reaches the views as an ordinary change message.
      mUI.BroadcastChangeMessage(change);
    }

    /// <summary>
    /// These three factories give the base controller changes tagged by kind, project, data or
    /// save, so listeners can tell a whole-project swap from an edit or a save.
    /// </summary>
    protected override Change MakeProjectChange() => new Change(ChangeType.Project);
    protected override Change MakeDataChange() => new Change(ChangeType.Data);
    protected override Change MakeSaveChange() => new Change(ChangeType.Save);

    // Controller is accessed Singleton style
    public static VF Controller => mInstance.Value;

    // This is called at every new model to handle crash protection and opening of VA models
    protected override LaunchAction ProcessCommandLine(string[] args)
    {

      // See if a previous session reported a crashed session and we can present it to the user
      var possiblePath = RecoveryFile.Instance.FindCrashProtectionProject(FileExtension);
      // The crash-recovery check runs before the arguments are looked at. If the user accepts and
      // the open succeeds, the arguments are ignored. If the user declines or the open fails, the
      // arguments are processed as usual.
      if (!string.IsNullOrWhiteSpace(possiblePath))
      {
        if (mUI.AskQuestion("We found a crash-recovery project. Would you like to open it?"))
        {
          if (OpenProject(possiblePath, false, false, true))
            return LaunchAction.Normal;
        }
      }

      // A null argument array still goes through the crash check above before the normal startup.
      if (args == null)
        return NormalStartup();

      // handle going to VF from VA
      if (args.Length == 2 && args[0] == "-VA")
      {
        // NewProject must come first, because AddFromVA runs a command on mCurrentProject. The
        // flag is set whatever AddFromVA returns.
        NewProject();
        AddFromVA(args[1]);
        mLaunchedFromVA = true;
        return LaunchAction.Normal;
      }

      // handle going to VF from something else
      if (args.Length == 1)
      {
        var file = args[0];
        // The extension test is a case-insensitive substring match, so "Plant.VFP" qualifies, and
        // the file must also exist. One argument that fails this test, two arguments without -VA,
        // or any other count fall through to NormalStartup.
        if (!string.IsNullOrEmpty(file) && file.ToLower().Contains(FileExtension.ToLower()) && File.Exists(file))
        {
          // If the open fails, control falls through to NormalStartup at the end.
          if (OpenProject(file, false, true, true))
            return LaunchAction.Normal;
        }
      }

      return NormalStartup();
    }

    LaunchAction NormalStartup()
    {
      // When the start screen is turned off a blank project is made at once; otherwise no project
      // is open until the user picks one. Both paths report a normal launch.
      if (!Preferences.ShowStartupScreen.BoolValue)
        NewProject();
      return LaunchAction.Normal;
    }

    public bool WasLaunchedFromVA => mLaunchedFromVA;

    // App is closing, perform application-specific wrap-up
    public bool Exit()
    {
      // The VA data is written before the close is attempted, so it is already on disk even when
      // the user then cancels. A cancel returns false before anything below runs, so preferences,
      // settings, metrics and report styles are not saved.
      if (IsProjectOpen)
      {
        if (mCurrentProject.HaveVAData)
          mCurrentProject.WriteOutVAData();
        if (!CloseProject(ProjectFile.CloseOption.AskToSave)) // User has canceled the close
          return false;
      }

      // These saves are reached only when no project was open or the close went through.
      mUserPreferences.Save();
      mSettings.Save();

      mUserMetrics?.SendReport();
      ReportStyleManager.Instance.SaveUserChanges();

      return true;
    }

    protected override bool InitializeData()
    {
      // Each check returns false as soon as one fails, so everything after it stays unloaded. The
      // printer check comes first, and its error is built by hand because nothing returns a list
      // for it.
      if (!Printers.HavePrinters)
      {
        var printerError = new BaseDataError("No printers are currently installed", "Install at least one printer", "Control Panel", "", true, null);
        CheckErrors(new List<BaseDataError> { printerError });
        return false;
      }

      // Internal units:
      var unitsOk = Unit.InitializeUnitsStystem();
      if (!CheckErrors(unitsOk))
        return false;

      var material = SlabRebarPatterns.LoadPatterns();
      if (!CheckErrors(material))
        return false;

      // Preferences and settings are loaded only after units and rebar patterns succeed. Graphic
      // sizes and program colors are applied after both have loaded.
      mUserPreferences = new Preferences(ProductName, MajorVersion);
      mUserPreferences.Load();

      mSettings = new Settings(ProductName, MajorVersion);
      mSettings.Load();

      GraphicSizes.SetupSizes(Preferences.GraphicSizes);

      ProgramColors.UpdateProgramColors();

      TableFactory.InitializeTableFactory(ReportTypeDefinitions.TableTypes);

      // Report styles are loaded after the table factory has been given the report table types.
      var styleOk = ReportStyleManager.LoadDatabase(ProductName);
      if (!CheckErrors(styleOk))
        return false;

      var mats = MaterialDatabase.LoadDatabase();
      if (!CheckErrors(mats))
        return false;

      // The building-code result is checked last, after shape loading has started, so shapes start
      // loading even when the building codes fail.
      var bcs = BuildingCodes.LoadDatabase();

      // shape loading not necessary until first use
      LoadShapesAsync();

      return CheckErrors(bcs);
    }

    #endregion

    #region ProjectFile Overridden Methods

    // Generic messages
    public static string FileExtension => ".vfp";

    // This is triggered by the IXRARIXApplication, which handles the open and save dialogs, and then calls
    // this function passing the appropriate BinaryWriter reference
    protected override void Write(BinaryWriter stream, bool writeLayout, int filter)
    {
      // Writing needs a current project; the assert documents that precondition before the work is
      // handed to the overload below.
      Debugging.AssertObject(mCurrentProject, "project not defined?");
      Write(mCurrentProject, stream, writeLayout);
    }

    protected override void Write(Project proj, BinaryWriter stream, bool writeLayout)
    {
      // Layout: a header string, then the project body, then a boolean saying whether the UI
      // layout follows, then that layout. With a major version of 12 the header ends in " 12
      // Project". Read consumes the same pieces in the same order, so the two must change
      // together.
      stream.Write(ProductName + " " + MajorVersion + " Project");
      proj.Write(stream);
      stream.Write(writeLayout);
      if (writeLayout)
        mUI.WriteUI(stream);
    }

    protected override string Read(BinaryReader stream)
    {
      // Reading fills the already current project rather than returning a new one, so the base
      // must have made the project before calling this.
      Debugging.AssertObject(mCurrentProject, "project not defined in read");
      var version = IXRARIX.Core.Interfaces.ReadFile.ReadHeaderVersion(stream);
      // Files whose header version is below 7 are rejected with this message before any project
      // data is read.
      if (!(version >= 7))
        return "Unable to read in VF6.0 projects or older.";
      Log.Information("Reading a " + ProductName + " project");
      // A non-empty message from the project is logged as a warning and shown, but reading goes
      // on. Only the old-version case returns a message to the caller; every other path returns
      // null.
      var msg = mCurrentProject.Read(stream);
      if (!string.IsNullOrEmpty(msg))
      {
        Log.Warning(msg);
        mUI.BroadcastMessage(msg);
      }
      // This flag mirrors the writeLayout value that Write stored; the layout is read only when it
      // was written.
      if (stream.ReadBoolean())
        mUI.ReadUI(stream);

      return null;
    }

    /// <summary>
    /// The last open location is kept in Settings, so it lasts across sessions once settings are
    /// saved.
    /// </summary>
    protected override string GetLastOpenPath() => Settings.LastOpenProjectPath.ValueText; // the location of the last opened project

    protected override void SetLastOpenPath(string defaultPath)
    {
      Settings.LastOpenProjectPath.SetValue(defaultPath);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// The criteria title is used when NullIfWhiteSpace returns it. Otherwise the current file name
    /// is used, and with neither, "Untitled". With no project the title step is skipped.
    /// </summary>
    public string SmartProjectTitle => mCurrentProject?.Criteria.ProjectTitle.NullIfWhiteSpace() ?? CurrentFileName ?? "Untitled";

    /// <summary>
    /// Hands out the current project as IReadOnlyProject; edits are meant to go through the
    /// commands below.
    /// </summary>
    public IReadOnlyProject Project => mCurrentProject.TeeAssertObject("Current project is undefined");

    /// <summary>
    /// The view's IsVisibleForDelete check is passed to the project's delete, so deciding what the
    /// selection covers depends on the UI.
    /// </summary>
    public bool DeleteSelected() => Command("Delete Selected", () => mCurrentProject.DeleteSelected(mUI.IsVisibleForDelete), false);

    public bool Delete(IEnumerable<BaseData> data) => Command("Delete", mCurrentProject.Delete, data, false);

    /// <summary>
    /// Runs directly rather than through Command, bracketed by a busy broadcast and a ready
    /// broadcast, and returns the project's own result.
    /// </summary>
    public bool ExportDxf(string filePath, IDXFExportControl control)
    {
      Log.Information("ExportDxf called");
      Debugging.AssertObject(mCurrentProject, "project not defined?");

      BroadcastBusy(true);
      var ret = mCurrentProject.ExportDxf(filePath, control);
      BroadcastReady();

      return ret;
    }

    public bool ImportDxf(string filePath, IDXFImportControl control)
    {
      // Unlike the export, the import changes the model, so it runs as a labelled command.
      return Command("Import DXF/DWG", mCurrentProject.ImportDxf, filePath, control, true);
    }

    public void ExportVAProject(string path)
    {
      Log.Information("ExportVAProject");
      Debugging.AssertString(path, "Bad file path sent to ExportVAProject");
      // Without an open project nothing happens. A non-null problems string from the cancellable
      // export is logged and shown as a failure; null means success.
      if (mCurrentProject != null)
      {
        StartProgress("Export", true);
        CurrentProgress.CanCancel = true;
        var problems = mCurrentProject.ExportToVA(path, CurrentProgress);
        EndProgress();
        if (problems != null)
        {
          Log.Error($"Export to VAP failed. Details: {problems}");
          mUI.BroadcastFailure(problems);
        }
      }
    }

    /// <summary>
    /// Used only by the -VA launch path. The lambda returns the project's problem result to
    /// Command, and an informational message is shown only when there is no error and a message was
    /// produced.
    /// </summary>
    bool AddFromVA(string filePath)
    {
      return Command("Importing Data From VA", () =>
      {
        // read in the vap file, matching up vertex names, IDs and dimensions, and return any error in string
        var problems = mCurrentProject.ReadInVAData(filePath, out var msg);
        if (!problems.HasError && msg != null)
          mUI.BroadcastMessage(msg);
        return problems;
      }, true);
    }

    #endregion

    #region Structural

    /// <summary>
    /// The copy helpers all run as commands that pass true. Copying to the clipboard below calls
    /// the project directly, without Command.
    /// </summary>
    public bool GenerateCopiesFromSelected(IGenerateCopiesControl copyControl) => Command("Generate Copies", mCurrentProject.GenerateCopiesFromSelected, copyControl, true);
    public bool GenerateCopiesFromClipBoard(IGenerateCopiesControl copyControl) => Command("Generate Copies", mCurrentProject.GenerateCopiesFromClipBoard, copyControl, true);
    public bool CopySelectedLoadsToOtherObjects(IGenerateCopiesControl copyControl) => Command("Copy Loads to Objects", mCurrentProject.CopySelectedLoadsToOtherObjects, copyControl, true);
    public bool CopySelectedLoadsToOtherCases(IGenerateCopiesControl copyControl) => Command("Copy Loads to Cases", mCurrentProject.CopySelectedLoadsToOtherCases, copyControl, true);
    public void CopySelectedToClipBoard() => mCurrentProject.CopySelectedToClipBoard();

    #region Project Control

    public bool ModifyCriteria(Criteria original, Criteria template) => Command("Modify Criteria", mCurrentProject.ModifyCriteria, original, template, false);

    /// <summary>
    /// The label carries the item count; three moves give "Moving 3 items".
    /// </summary>
    public bool MoveMembers(IReadOnlyList<MemberMove> moves) => Command($"Moving {moves?.Count} items", mCurrentProject.MoveMembers, moves, false);

    #endregion

    #region Grade Beams

    /// <summary>
    /// Grade beams and walls are both built from two points and changed through
    /// ModificationSet&lt;Member&gt;, each under its own label.
    /// </summary>
    public bool AddGradeBeam(IPoint3D p1, IPoint3D p2) => Command("Add Grade Beam", mCurrentProject.AddGradeBeam, p1, p2, false);

    public bool ModifyGradeBeams(ModificationSet<Member> beams) => Command($"Modify {beams?.Count} Grade Beams", mCurrentProject.ModifyGradeBeams, beams, false);

    #endregion

    #region Walls

    public bool AddWall(IPoint3D p1, IPoint3D p2) => Command("Add Wall", mCurrentProject.AddWall, p1, p2, false);

    public bool ModifyWalls(ModificationSet<Member> walls) => Command($"Modify {walls?.Count} Walls", mCurrentProject.ModifyWalls, walls, false);

    #endregion

    #region Compound Walls

    public bool AddCompoundWall(IPoint3D p1, double radius) => Command("Add Circular Compound Wall", mCurrentProject.AddCompoundWall, p1, radius, false);

    /// <summary>
    /// Two AddCompoundWall overloads select the shape: a radius makes a circular wall, a width and
    /// height a rectangular one, each with its own undo label.
    /// </summary>
    public bool AddCompoundWall(IPoint3D p1, double width, double height) => Command("Add Rectangular Compound Wall", () => mCurrentProject.AddCompoundWall(p1, width, height), false);

    public bool ModifyCompoundWalls(ModificationSet<CompoundWall> walls) => Command($"Modify {walls?.Count} Compound Walls", mCurrentProject.ModifyCompoundWalls, walls, false);

    #endregion

    #region Piles and Piers

    public bool AddPile(IPoint3D p) => Command("Add Pile", mCurrentProject.AddPile, p, false);

    public bool ModifyPiles(ModificationSet<Pile> piles) => Command($"Modify {piles.Count} Piles", mCurrentProject.ModifyPiles, piles, false);

    public bool AddPier(IPoint3D p) => Command("Add Pier", mCurrentProject.AddPier, p, false);

    public bool ModifyPiers(ModificationSet<Pier> piers) => Command($"Modify {piers?.Count} piers", mCurrentProject.ModifyPiers, piers, false);

    #endregion

    #region Areas and Vertices

    public bool AddArea(IEnumerable<IPoint3D> vertices) => Command("Add Area", mCurrentProject.AddArea, vertices, false);

    /// <summary>
    /// Takes no argument; the project's MergeAreas works on the current selection.
    /// </summary>
    public bool MergeSelectedAreas() => Command("Merge Areas", mCurrentProject.MergeAreas, true);

    public bool ModifyArea(Area original, Area template) => Command("Modify Area " + original?.Name, mCurrentProject.ModifyArea, original, template, false);

    public bool ModifyAreas(ModificationSet<Area> areas) => Command($"Modify {areas?.Count} Areas", mCurrentProject.ModifyAreas, areas, false);

    /// <summary>
    /// The rectangle and polygon boundaries wrap their arguments in lambdas, while the circle
    /// passes the method group and its arguments to Command.
    /// </summary>
    public bool AddRectangleBoundary(IPoint3D center, double width, double height) => Command("Add Rectangle Boundary", () => mCurrentProject.AddRectangleBoundary(center, width, height), false);

    public bool AddCircleBoundary(IPoint3D center, double radius) => Command("Add Circle Boundary", mCurrentProject.AddCircleBoundary, center, radius, false);

    public bool AddEqualSidePolygon(IPoint3D center, double radius, int sides, double angle) => Command("Add Polygon Boundary", () => mCurrentProject.AddEqualSidePolygonBoundary(center, radius, sides, angle), false);

    /// <summary>
    /// A single vertex edit is wrapped in a one-item ModificationSet and sent through the same
    /// ModifyVertices path as bulk edits.
    /// </summary>
    public bool ModifyVertex(Vertex original, Vertex template) => Command("Modify Vertex " + original?.Name, mCurrentProject.ModifyVertices, ModificationSet.Create(original, template), false);

    public bool ModifyVertices(ModificationSet<Vertex> verts) => Command($"Modify {verts?.Count} Vertices", mCurrentProject.ModifyVertices, verts, false);

    #endregion

    // renames the model objects as described by the rename data
    public bool RenameModel(RenameData renamer) => Command("Rename", mCurrentProject.RenameModel, renamer, true);

    // adjusts the coordinates of the model by a given amount
    public bool MoveModel(double x, double y, StructureObject.MoveMethod method) => Command("Move", () => mCurrentProject.MoveModel(x, y, method), true);

    public bool RotateModel(IPoint3D aboutPoint, double angle, bool onlySelected) => Command("Rotate", () => mCurrentProject.RotateModel(aboutPoint, angle, onlySelected), true); // angle is in degrees

    /// <summary>
    /// The label includes the new material's short name; a null material leaves the name empty.
    /// </summary>
    public bool ChangeMaterial(Concrete newMaterial) => Command("Change material to " + newMaterial?.ShortName, mCurrentProject.ChangeMaterial, newMaterial, false);

    /// <summary>
    /// Dragging and the dialog both end up as commands, so either way of moving a column line gives
    /// one labelled step.
    /// </summary>
    public bool MoveColumnLine(ColumnLineXY columnLine, IPoint3D toPoint) => Command("Moving Column Line", mCurrentProject.MoveColumnLine, columnLine, toPoint, false); // called as a result of dragging a column line
    public bool ModifyColumnLine(ColumnLineXY columnLine, ColumnLineXY template) => Command("Modifying Column Line", mCurrentProject.ModifyColumnLine, columnLine, template, false); // called to change all the values of a column line via a dialog box
    public bool AddColumnLine(ColumnLineXY columnLine) => Command("Adding Column Line", mCurrentProject.AddColumnLine, columnLine, false); // called to add a single column line via a dialog
    public bool AddColumnLines(IEnumerable<ColumnLineXY> columnLines) => Command("Adding Column Lines", mCurrentProject.AddColumnLines, columnLines, false);

    public bool AddNote(StickeyNote note) => Command("Add Note", mCurrentProject.AddNote, note, false);

    public bool ModifyNote(StickeyNote original, StickeyNote template) => Command("Modify Note " + original?.Name, mCurrentProject.ModifyNote, original, template, false);

    /// <summary>
    /// The label names both ends, for example "Insert Vertex A-&gt; B" for vertices named A and B.
    /// </summary>
    public bool InsertVertex(Vertex v1, Vertex v2) => Command("Insert Vertex " + v1?.Name + "-> " + v2?.Name, mCurrentProject.InsertVertex, v1, v2, false);


    #region Loads

    /// <summary>
    /// Load edits are generic over the load type, which must derive from Load and have a
    /// parameterless constructor.
    /// </summary>
    public bool AddLoad<T>(T load, LoadCase sc) where T : Load, new() => Command("Add Load", mCurrentProject.AddLoad, load, sc, false);
    public bool AddLoads<T>(IReadOnlyList<T> loads, LoadCase sc) where T : Load, new() => Command($"Add {loads?.Count} Loads", mCurrentProject.AddLoads, loads, sc, false);
    /// <summary>
    /// The full boundary load is set through a lambda that carries its five arguments to the
    /// project.
    /// </summary>
    public bool SetFullBoundaryLoad(ServiceCase serviceCase, bool hasFullLoad, double pressure, double mx, double my) => Command("Set Full Boundary Load", () => mCurrentProject.SetFullBoundaryLoad(serviceCase, hasFullLoad, pressure, mx, my), true);
    public bool ModifyLoads<T>(ModificationSet<T> loads) where T : Load, new() => Command($"Modify {loads?.Count} Loads", mCurrentProject.ModifyLoads, loads, false);

    #endregion

    #region CoupledCases

    // The user has toggled the enabled state of combinations in the LoadCombinationControl
    public bool ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable) => Command("Modify Code Combinations", mCurrentProject.ModifyActiveBldgCodes, toEnable, toDisable, false);

    // Converts any number of cases into custom cases
    public bool ConvertCasesToCustom(IEnumerable<FactoredCombination> cases) => Command("Convert to Custom", mCurrentProject.ConvertCasesToCustom, cases, false);

    // Deletes any number of coupled cases
    public bool DeleteCustomCombinations(IEnumerable<FactoredCombination> cases) => Command("Delete Combinations", mCurrentProject.DeleteCustomCombinations, cases, false);

    // Modify any number of coupled cases
    public bool ModifyCustomCombinations(ModificationSet<FactoredCombination> cases) => Command("Modify Combinations", mCurrentProject.ModifyCustomCombinations, cases, false);

    // Add any number of combinations
    public bool AddCustomCombinations(List<List<Tuple<string, ServiceCase, double>>> combinations) => Command("Add Custom Combinations", mCurrentProject.AddCustomCombinations, combinations, false);

    // Add a combination
    public bool AddCustomCombination(FactoredCombination toAdd) => Command("Add Custom Combination", mCurrentProject.AddCustomCombination, toAdd, false);

    /// <summary>
    /// Inside the command, ready is broadcast first and then the editor opens; the command's result
    /// is what the editor returns.
    /// </summary>
    public bool ShowCombinationEditor() => Command("Modify Code Combinations", () => { BroadcastReady(); return mCurrentProject.ShowCombinationEditor(); }, false);

    #endregion

    #region Service Cases

    // Some service cases are added automatically when code combinations are selected, but the user can also add and remove cases as needed
    public bool AddServiceCase(ServiceCase toAdd) => Command("Adding service case " + toAdd?.Name, mCurrentProject.AddServiceCase, toAdd, false);

    // Modifies a service case
    public bool ModifyServiceCase(ServiceCase original, ServiceCase template) => Command("Modifying service case " + original?.Name, mCurrentProject.ModifyServiceCase, original, template, false);

    // removes one service case from the model
    public bool RemoveServiceCase(ServiceCase toRemove) => Command("Removing service case " + toRemove?.Name, mCurrentProject.RemoveServiceCase, toRemove, false);

    // removes a collection of service cases from the model
    public bool RemoveServiceCases(IEnumerable<ServiceCase> toRemove) => Command($"Removing {toRemove?.Count()} service cases", mCurrentProject.RemoveServiceCases, toRemove, false);

    #endregion
    #endregion

    #region Reporting

    /// <summary>
    /// Both report properties read straight from mCurrentProject, so they need an open project.
    /// </summary>
    public IProgramTextReport ActiveTextReport => mCurrentProject.ActiveTextReport;

    public IEnumerable<ITextReport> ProjectReports => mCurrentProject.ProjectReports;

    /// <summary>
    /// Reporting commands pass UndoRedoLevel.Reporting instead of the default level used by model
    /// edits. Design commands below use UndoRedoLevel.Design the same way.
    /// </summary>
    /// <summary>
    /// Without a report (the report wizard) an empty report is made for the user to fill.
    /// </summary>
    public bool CreateReport(ITextReport report = null) => Command(UndoRedoLevel.Reporting, "Create Report", () => mCurrentProject.CreateReport(report), true);

    /// <summary>
    /// Images are grouped by type, and the project receives them together with the table groups to
    /// build one report.
    /// </summary>
    public bool CreateFullProjectReport(Dictionary<Type, IEnumerable<System.Windows.Media.Imaging.BitmapSource>> images, IEnumerable<TableGroup> groups) => Command(UndoRedoLevel.Reporting, "Create Full Project Report", mCurrentProject.CreateFullProjectReport, images, groups, true);

    public bool CreateSelectedModelReport(LoadCase loadCase) => Command(UndoRedoLevel.Reporting, "Report Selected Model", mCurrentProject.CreateSelectedModelReport, loadCase, false);
    public bool CreateSelectedResultReport(ResultCase resultCase) => Command(UndoRedoLevel.Reporting, "Report Selected Results", mCurrentProject.CreateSelectedResultReport, resultCase, false);

    public bool CreateSelectedDesignReport(DesignViewResult type, ReinforcingPatternBoundary pattern) => Command(UndoRedoLevel.Reporting, "Report Selected Design", mCurrentProject.CreateSelectedDesignReport, type, pattern, false);
    public bool SetActiveReportTable(string tableName) => Command(UndoRedoLevel.Reporting, "Set Active Table", mCurrentProject.ActiveReportSelectTable, tableName, false);
    public bool ActiveReportSortTableColumn(string tableName, int columnIndex) => Command(UndoRedoLevel.Reporting, "Set Table Sort Column", mCurrentProject.ActiveReportSortTableColumn, tableName, columnIndex, false);
    public bool ActiveReportSetColumnJustification(ITableColumn column, Justification j) => Command(UndoRedoLevel.Reporting, "Set Table Column Justification", mCurrentProject.ActiveReportSetColumnJustification, column, j, false);
    public bool SaveActiveReportInProject(string name) => Command(UndoRedoLevel.Reporting, "Save Report", mCurrentProject.SaveActiveReportInProject, name, true);
    public bool SaveActiveReportAsStyle(string newName) => Command(UndoRedoLevel.Reporting, "Save as Style", mCurrentProject.SaveActiveReportAsStyle, newName, true);
    public bool ActiveReportRename(string name) => Command(UndoRedoLevel.Reporting, "Rename Report", mCurrentProject.ActiveReportRename, name, false);

    /// <summary>
    /// The project receives only the report's name, so the report passed in must not be null.
    /// </summary>
    public bool RemoveProjectReport(ITextReport report) => Command(UndoRedoLevel.Reporting, "Remove Report", mCurrentProject.RemoveProjectReport, report.Name, true);
    /// <summary>
    /// One style is wrapped as a one-item sequence and sent through RemoveStyles, so single and
    /// bulk removals share one path and the label "Remove Styles".
    /// </summary>
    public bool RemoveStyle(ITextReport style) => RemoveStyles(style.SequenceOne());
    public bool RemoveStyles(IEnumerable<ITextReport> styles) => Command(UndoRedoLevel.Reporting, "Remove Styles", mCurrentProject.RemoveStyles, styles, true);

    #region Active Report Table Manipulation
    public bool ActiveReportRenameSelectedTable(string tableName) => Command(UndoRedoLevel.Reporting, "Rename Table", mCurrentProject.ActiveReportRenameSelectedTable, tableName, false);
    public bool ActiveReportMoveTableColumn(string tableName, int iColumnFrom, int iColumnTo) => Command(UndoRedoLevel.Reporting, "Move Table Column", mCurrentProject.ActiveReportMoveTableColumn, tableName, iColumnFrom, iColumnTo, false);
    public bool ActiveReportChangeColumnWidths(string tableName, double[] fractions) => Command(UndoRedoLevel.Reporting, "Change Table Column Width", mCurrentProject.ActiveReportChangeColumnWidths, tableName, fractions, false);
    public bool ActiveReportRearrangeTables(IReadOnlyList<IReportTable> includedTables) => Command(UndoRedoLevel.Reporting, "Re-order Tables", mCurrentProject.ActiveReportRearrangeTables, includedTables, false);

    // to keep with the current Control->Project->Report pattern and to continue to use bytes for the undo tracking, the tables have 
    // to exist in the Report object in Data/Report/TextReports/ModifiableTextReports.cs, but also in Data/Report/ReportTables.cs

    public bool ActiveReportAddTable(IReportTable table, int beforeTable = -1) => Command(UndoRedoLevel.Reporting, "Add Report Table", mCurrentProject.ActiveReportAddTable, table, beforeTable, true);
    public bool ActiveReportRemoveTable(IReportTable table) => Command(UndoRedoLevel.Reporting, "Remove Report Table", mCurrentProject.ActiveReportRemoveTable, table, false);
    public bool ActiveReportChangeFilter<T>(ModelObjectFilter filter) => Command(UndoRedoLevel.Reporting, "Change Report Filter", mCurrentProject.ActiveReportChangeFilter<T>, filter, false);
    public bool ActiveReportChangePrefix<T>(string prefix) => Command(UndoRedoLevel.Reporting, "Change Report Prefix", mCurrentProject.ActiveReportChangePrefix<T>, prefix, false);
    public bool ActiveReportClearFilters() => Command(UndoRedoLevel.Reporting, "Clear Report Filters", mCurrentProject.ActiveReportClearFilters, false);
    public bool ActiveReportSortColumn(string value) => Command(UndoRedoLevel.Reporting, "Sort Table Column", mCurrentProject.ActiveReportSortColumn, value, false);
    public bool ActiveReportSortOrder(ColumnSortOrder value) => Command(UndoRedoLevel.Reporting, "Set Table Sort Order", mCurrentProject.ActiveReportSortOrder, value, false);
    public bool ActiveReportWidthType(TableWidthType value) => Command(UndoRedoLevel.Reporting, "Set Table Width Type", mCurrentProject.ActiveReportWidthType, value, false);
    public bool ActiveReportDesignShowInput(bool value) => Command(UndoRedoLevel.Reporting, "Set Echo Input", mCurrentProject.ActiveReportDesignShowInput, value, false);
    /// <summary>
    /// The label shows the flag, for example "Report Extremes: True".
    /// </summary>
    public bool ActiveReportShowExtremes(ExtremeFilter value) => Command(UndoRedoLevel.Reporting, "Report Extremes: " + value.ExtremesOnly, mCurrentProject.ActiveReportShowExtremes, value, false);
    public bool ActiveReportColumnsChanged(IReadOnlyList<ITableColumn> newCols) => Command(UndoRedoLevel.Reporting, "Change Report Columns", mCurrentProject.ActiveReportColumnsChanged, newCols, false);
    public bool ActiveReportServiceCaseFilter(IReadOnlyList<string> value) => Command(UndoRedoLevel.Reporting, "Report Filter Service Case", mCurrentProject.ActiveReportServiceCaseFilter, value, false);
    public bool ActiveReportResultCaseFilter(IReadOnlyList<string> value) => Command(UndoRedoLevel.Reporting, "Report Filter Result Case", mCurrentProject.ActiveReportResultCaseFilter, value, false);
    public bool ActiveReportMemberResultLocations(int value) => Command(UndoRedoLevel.Reporting, "Set Table Result Locations", mCurrentProject.ActiveReportMemberResultLocations, value, false);
    #endregion
    #endregion

    #region Misc.


    // Called from the Controller singleton instance when the user wants to change the file units
    public void UnitsChange()
    {
      Log.Information("Start Command: Change Units");
      // Runs without Command. With no project the change is null, and that null is still
      // broadcast.
      var change = mCurrentProject?.UnitsChange();
      mUI.BroadcastChangeMessage(change);
    }


    /// <summary>
    /// The concrete parameter, reinforcing and member design edits all pass UndoRedoLevel.Design.
    /// </summary>
    public bool ModifyConcreteParameters(ConcreteParameters template) => Command(UndoRedoLevel.Design, "Modify Concrete Parameters", mCurrentProject.ModifyConcreteParameters, template, false);

    public bool ModifyReinforcingParameters(ModificationSet<Area> areas) => Command(UndoRedoLevel.Design, "Modify Reinforcing Parameters", mCurrentProject.ModifyReinforcingParameters, areas, false);

    public bool ModifyDesignMembers(ModificationSet<DesignMember> members) => Command(UndoRedoLevel.Design, "Modify Concrete Beam", mCurrentProject.ModifyDesignMembers, members, false);

    public bool ModifyDesignPiles(ModificationSet<DesignPile> piles) => Command(UndoRedoLevel.Design, "Modify Pile Design", mCurrentProject.ModifyDesignPiles, piles, false);

    public bool ModifyDesignPiers(ModificationSet<DesignPier> piers) => Command(UndoRedoLevel.Design, "Modify Pier Design", mCurrentProject.ModifyDesignPiers, piers, false);

    /// <summary>
    /// Runs the whole pipeline again, from meshing to design, on the open project.
    /// </summary>
    public void RunAnalysis() => mCurrentProject.RestartAllWork();

    /// <summary>
    /// Stops the pipeline and throws away every result (mesh, stability, analysis, design), and
    /// tells the views.
    /// </summary>
    public void DeleteAllResults()
    {
      // The views are told about the project change only after the work has been thrown away, so
      // they redraw without results.
      mCurrentProject.BlastAllWork();
      BroadcastProjectChange();
    }

    /// <summary>
    /// How the open project's design step ended; while it has not run, null if the pipeline may
    /// still reach it, or a DesignSlab not run when a step before it failed (stability does not
    /// hold the pipeline back).
    /// </summary>
    public TaskInfo GetDesignLock()
    {
      var p = mCurrentProject;
      // A recorded design result is returned as it stands. Otherwise the steps before design are
      // checked: if meshing and member meshing are fine but load generation has an error, a fresh
      // DesignSlab TaskInfo is returned; if all four are unset or error-free, null is returned.
      if (p == null || p.DesignInfo != null) return p?.DesignInfo;
      var before = new[] { p.MeshingInfo, p.MemberMeshInfo, p.LoadGenerationInfo, p.AnalysisInfo };
      return before.Any(i => i != null && i.HasError) ? new TaskInfo(TaskName.DesignSlab) : null;
    }

    // Modifies the user preferences - just auxillary things like default filenames, autoviewing css files, etc.
    public void ModifyUserPreferences()
    {
      // The order matters: results are cleared before the dialog, sizes and colors are applied
      // again after it closes, then the pipeline restarts and the views are told. The restart
      // happens whatever the user did in the dialog.
      mCurrentProject.BlastAllWork();  //Some settings trigger calc changes
      mUI.ShowPreferencesUI(mUserPreferences, mSettings);
      GraphicSizes.SetupSizes(Preferences.GraphicSizes);
      ProgramColors.UpdateProgramColors();
      mCurrentProject.RestartAllWork();
      BroadcastProjectChange();
    }

    /// <summary>
    /// These overrides let the base controller reload or save the settings object built in
    /// InitializeData.
    /// </summary>
    protected override void LoadSettings() => mSettings.Load();

    protected override void SaveSettings() => mSettings.Save();

    #endregion
  }
}
