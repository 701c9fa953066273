/*
 * Builds, once, the fixed set of WPF commands the VisualFoundation main window binds to. Each
 * command carries display text, an internal name, a tooltip, ribbon image URIs and optional
 * keyboard gestures. The static constructor first fills two gesture dictionaries keyed by name. It
 * then creates each FullCommand through CreateCommand, which looks up the command's internal name
 * in those dictionaries to attach its gestures and to append the primary shortcut to the tooltip
 * title. The commands are exposed as static readonly fields, so all bindings share the same
 * instances from the first access to the class, and MouseLocationChanged is a plain
 * RoutedUICommand made without that lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

using IXRARIX.Core.Units.Support;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Utilities;


using static System.Globalization.CultureInfo;


namespace IXRARIX.VisualFoundation
{
  /// <summary>
  /// Class of RoutedCommands and their string equivalents(usually used in MVVM from button command binding) for the application
  /// </summary>
  public static class UICommands
  {
    /// <summary>
    /// Pack URI prefix for ribbon images compiled as resources into the VisualFoundation assembly;
    /// CreateCommand appends a size folder and a file name directly, so it has to end with a slash.
    /// </summary>
    private const string cRibbonImageRoot = "pack://application:,,,/VisualFoundation;component/Controls/RibbonImages/";

    /// <summary>
    /// Runs once, before the first use of any member; an exception here, such as a duplicate key in
    /// SetupHotKeys, surfaces as a TypeInitializationException and leaves the whole class unusable
    /// for the rest of the run.
    /// </summary>
    static UICommands()
    {
      // Created directly rather than through CreateCommand, so it gets no gestures, tooltip or
      // images; its name and text are the same string and MainWindow is its owner type.
      MouseLocationChanged = new RoutedUICommand("MouseLocationChanged", "MouseLocationChanged", typeof(MainWindow));
      // Has to run before the first CreateCommand call: the gesture dictionaries have no
      // initializers and stay null until here, so an earlier CreateCommand would throw on its
      // TryGetValue lookup.
      SetupHotKeys();

      // In each call the first argument is shown to the user, while the second is the internal
      // name that both picks the image files and keys the hot-key lookup; ExitApplication finds
      // Alt+F4 under that name.
      ExitApplication = CreateCommand("Exit",
        "ExitApplication",
        $"Shut down the VisualFoundation application, prompting you to save your work, if necessary.");
      // Passing File_DXF as the override makes export and import share images: the large one
      // resolves to 32x32/File_DXF32.png under the root instead of ExportDXF32.png.
      ExportDXF = CreateCommand("Export DXF/DWG File",
        "ExportDXF",
        $"Export basic model geometry out to a CAD drawing exchange or AUTOCAD dwg file.",
        "File_DXF");
      ImportDXF = CreateCommand("Import DXF/DWG File",
        "ImportDXF",
        $"Import model objects and geometry from a CAD drawing exchange or AutoCAD dwg file into the open project.",
        "File_DXF");
      // NewProject picks up Ctrl+N from the hot-key map, so its tooltip title reads "New Project
      // [Ctrl+N]" rather than just "New Project".
      NewProject = CreateCommand("New Project",
        "NewProject",
        $"Start a new project.");

      // OpenExample, OpenProject and OpenRecentFile all use the O key and are told apart only by
      // modifiers: Ctrl+Alt, Ctrl and Ctrl+Shift respectively.
      OpenExample = CreateCommand("Open Example Project",
        "OpenExample",
        $"Open an IXRARIX example VisualFoundation project file (.vfp).");
      OpenProject = CreateCommand("Open Project",
        "OpenProject",
        $"Open an existing VisualFoundation project file (.vfp).");
      OpenRecentFile = CreateCommand("Open Recent File",
        "OpenRecentFile",
        $"Open a recently saved project file.");
      PageSetup = CreateCommand("Page Setup",
        "PageSetup",
        $"Define the print, page orientation, and other print settings.");
      Print = CreateCommand("Print",
        "Print",
        $"Prints the active window.");
      PrintPreview = CreateCommand("Print Preview",
        "PrintPreview",
        $"Preview how the active report will look when printed.");
      SaveProject = CreateCommand("Save Project",
        "SaveProject",
        $"Save the open VisualFoundation project to a file.");
      SaveProjectAs = CreateCommand("Save Project As",
        "SaveProjectAs",
        $"Save the open VisualFoundation project to a file, specifying a filename and location.");
      // No hot key is registered under SaveProjectAsVA, so this command gets an empty gesture
      // collection and its tooltip title is just "Export a VA Project".
      SaveProjectAsVA = CreateCommand("Export a VA Project",
        "SaveProjectAsVA",
        $"Create an 'equivalent' VisualAnalysis project, for more advanced operations or debugging.");

      // Copy, Paste, Undo and Redo here are separate command objects from WPF's built-in
      // ApplicationCommands, each given its own Ctrl+C, Ctrl+V, Ctrl+Z or Ctrl+Y gesture from the
      // map.
      Copy = CreateCommand("Copy",
        "Copy",
        $"Copy the selected items to the clipboard.");
      Delete = CreateCommand("Delete",
        "Delete",
        $"Remove the selected items.");
      Paste = CreateCommand("Paste",
        "Paste",
        $"Paste items from the clipboard.");
      Preferences = CreateCommand("Preferences",
        "Preferences",
        $"Customize your settings for colors, sizes, fonts, reports, files, warnings, etc...");
      Redo = CreateCommand("Redo",
        "Redo",
        $"Restore the previous undo operation.");
      Undo = CreateCommand("Undo",
        "Undo",
        $"Repeal the last command action.");

      GridManager = CreateCommand("Grid Manager",
        "GridManager",
        $"Set up or edit grids to help with drawing models graphically.");
      InvertSelection = CreateCommand("Invert Selection",
        "InvertSelection",
        $"Toggle the selection status of objects in the view.");
      // The four pan commands take Shift plus an arrow key, which keeps them apart from the rotate
      // commands that use Ctrl plus the same arrows.
      PanDown = CreateCommand("Pan Down",
        "PanDown",
        $"Pan the view to the downward.");
      PanLeft = CreateCommand("Pan Left",
        "PanLeft",
        $"Pan the view to the left.");
      PanRight = CreateCommand("Pan Right",
        "PanRight",
        $"Pan the view to the right.");
      PanUp = CreateCommand("Pan Up",
        "PanUp",
        $"Pan the view upward.");
      PictureViewMode = CreateCommand("Picture View",
        "PictureViewMode",
        $"Toggle the picture view filter option for more realistic view vs. the simpler wire-frame.");
      // Each rotate command is reached by two gestures, Ctrl with opposite arrow keys, because
      // SetupHotKeys stores one in the primary and one in the alternate map; only the primary
      // appears in the tooltip title.
      RotateAboutHorizontal = CreateCommand("Rotate Horizontal", "RotateAboutHorizontal",
        $"Spin the view up a bit about the screen horizontal axis. (Shift+Click rotates down)");
      RotateAboutVertical = CreateCommand("Rotate Vertical", "RotateAboutVertical",
        $"Spin the view left a bit about the screen vertical axis. (Shift+Click rotates right)");
      ZoomArea = CreateCommand("Zoom Area",
        "ZoomArea",
        $"Draw a box around the area to view.");
      ZoomIn = CreateCommand("Zoom In",
        "ZoomIn",
        $"Get a closer look at the structure. Hint: Use the mouse wheel to zoom into a specific location.");
      ZoomOut = CreateCommand("Zoom Out",
        "ZoomOut",
        $"Back out the view, making the structure smaller.");
      ZoomToFit = CreateCommand("Zoom All",
        "ZoomToFit",
        $"Fit the entire structure in the window.");

      // The user text comes from StringHelpers.SplitCamelCase applied to the command name instead
      // of a literal; the F7 gesture is attached through the same name lookup as for any other
      // command.
      ToggleFindTool = CreateCommand(StringHelpers.SplitCamelCase("ToggleFindTool"),
        "ToggleFindTool",
        $"Show or hide the find tool");

      ToggleProjectManager = CreateCommand(StringHelpers.SplitCamelCase("ToggleProjectManager"),
        "ToggleProjectManager",
        $"Show or hide the project manager");

      // Of the drawing-mode commands, only DrawAreas, PlacePiles, PlacePiers, DrawGradeBeams and
      // DrawWalls have Ctrl+Alt entries in SetupHotKeys; the rectangular, circular and polygon
      // variants get no gestures.
      DrawAreas = CreateCommand("Draw Slab/Hole",
        "DrawAreas",
        $"Set drawing mode: Draw slab boundary of any shape. Once drawn you can toggle its 'Is a Hole' property.");
      DrawRectangularBoundary = CreateCommand("Draw Rectangular Slab",
        "DrawRectangularBoundary",
        $"Set drawing mode: Draw a rectangular footing slab.");
      DrawCircularBoundary = CreateCommand("Draw Circular Slab",
        "DrawCircularBoundary",
        $"Set drawing mode: Draw a circular footing slab.");
      DrawPolygonBoundary = CreateCommand("Draw Polygon Slab",
        "DrawPolygonBoundary",
        $"Set drawing mode: Draw a polygon footing slab.");

      PlacePiles = CreateCommand("Place Piles",
        "PlacePiles",
        $"Set drawing mode: Place piles by clicking on any grid point. You may edit location after placing.");
      PlacePiers = CreateCommand("Place Piers",
        "PlacePiers",
        $"Set drawing mode: Place piers by clicking on any grid point. You may edit location after placing.");

      DrawGradeBeams = CreateCommand("Draw Grade Beams",
        "DrawGradeBeams",
        $"Set drawing mode: Draw structural grade beams. Drag mouse ");
      // The one bare-key shortcut in the drawing group: Escape with no modifier is registered
      // under DrawNothing.
      DrawNothing = CreateCommand("Draw Nothing",
        "DrawNothing",
        $"Selection Mode: Mouse clicks or drags do not create any structure or loads.");
      DrawWalls = CreateCommand("Draw Walls",
        "DrawWalls",
        $"Set drawing mode: Draw individual wall elements.");
      DrawRectangularWalls = CreateCommand("Draw Rectangular Walls",
        "DrawRectangularWalls",
        $"Set drawing mode: Draw rectangular wall groups.");
      DrawCircularWalls = CreateCommand("Draw Circular Walls",
        "DrawCircularWalls",
        $"Set drawing mode: Draw circular walls.");

      DrawRectangularLoad = CreateCommand("Draw Rectangular Load",
        "DrawRectangularLoad",
        $"Set drawing mode: Draw a rectangular loading.");
      DrawCircularLoad = CreateCommand("Draw Circular Load",
        "DrawCircularLoad",
        $"Set drawing mode: Draw a circular loading.");
      DrawTubularLoad = CreateCommand("Draw Tubular Load",
        "DrawTubularLoad",
        $"Set drawing mode: Draw a rectangular ring loading.");
      DrawRingLoad = CreateCommand("Draw Ring Load",
        "DrawRingLoad",
        $"Set drawing mode: Draw a circular ring loading.");

      GenerateCopies = CreateCommand("Generate Copies",
        "GenerateCopies",
        $"Make copies of selected model and load items.");
      MergeSelectedAreas = CreateCommand("Merge Foundations",
        "MergeSelectedAreas",
        $"Combine selected foundations.");
      Move = CreateCommand("Move Model",
        "Move",
        $"Relocate the entire model in the global coordinate system, or just the selected portion.");
      Rename = CreateCommand("Rename",
        "Rename",
        $"Rename all or selected model objects.");
      Rotate = CreateCommand("Rotate Model",
         "Rotate",
         $"Rotate the model or selected items about an arbitrary point and axis.  Areas will be changed to customized vertex areas.");

      AddVerticalColumnLine = CreateCommand("Add Column Line Y",
        "AddVerticalColumnLine",
        $"Add a column line, parallel to the global Y direction, at the X position you specify.");
      AddHorizontalColumnLine = CreateCommand("Add Column Line X",
        "AddHorizontalColumnLine",
        $"Add a column line, parallel to the global X direction, at the Y position you specify.");
      InsertVertex = CreateCommand("Insert Vertex",
        "InsertVertex",
        $"Add a vertex between the two selected vertices.");

      CopySelectedLoadsToOtherCases = CreateCommand("Copy Loads to Cases",
        "CopySelectedLoadsToOtherCases",
        $"Copy and scales loads from one service case to others.");
      CopySelectedLoadsToOtherObjects = CreateCommand("Copy Loads to Objects",
        "CopySelectedLoadsToOtherObjects",
        $"Copy loads from one member to another, for example.");

      CreateFullBoundaryLoad = CreateCommand("Apply Multiple Boundary Load",
        "CreateFullBoundaryLoad",
        $"Create a load that is applied to all foundation boundaries in this load case.");
      CreateLoad = CreateCommand("Apply Load",
        "CreateLoad",
        $"Create a load on any selected slabs, columns, grade beams or walls in the active load case.");

      // EditLoadCase gets both Ctrl+9 on the main key row and Ctrl+9 on the numeric keypad, since
      // WPF treats Key.D9 and Key.NumPad9 as different keys.
      EditLoadCase = CreateCommand("Edit Load Case",
        "EditLoadCase",
        $"Edit a custom service load case, when active.");
      LoadCaseManager = CreateCommand("Load Case Manager",
        "LoadCaseManager",
        $"View or make changes to load cases and combinations. Manage building code combinations and create custom combinations.");

      // The internal name here is BackgroundProgress, not the field name, so the images are
      // BackgroundProgress32.png and BackgroundProgress20.png, and a hot key would have to be
      // registered under that string to attach.
      ShowBackgroundProgress = CreateCommand("Background Progress",
        "BackgroundProgress",
        $"Show detailed progress for background operations: meshing, load generation, analysis and checks.");
      ShowPlateResultDiagrams = CreateCommand("Show Plate Result Diagrams",
        "ShowPlateResultDiagrams",
        $"Open a window showing plate results graphically.");
      ShowPlateDesignDiagram = CreateCommand("Show Plate Design Diagram",
        "ShowPlateDesignDiagram",
        $"Open a window showing plate design results graphically.");

      ExportToBasePlate = CreateCommand("Export to VAConnect",
        "ExportToBasePlate",
        $"Export selected piers and loads to IXRARIX VAConnect (installed separately) for steel base plate design.");
      // Ctrl+Q is registered under ReportSelectedItems, so the tooltip title becomes "Report
      // Selected [Ctrl+Q]".
      ReportSelectedItems = CreateCommand("Report Selected",
        "ReportSelectedItems",
        $"Create a quick report for selected items in the active window.");
      ReportWizard = CreateCommand("Create Report",
        "ReportWizard",
        $"Creates a new empty report and shows it for you.");
      ReportFullProject = CreateCommand("Report All",
        "ReportFullProject",
        $"Creates a new report which shows most relevant project information as well as graphic images, using many of the current window settings.");

      AddStickyNote = CreateCommand("Add Sticky Note",
        "AddStickyNote",
        $"Place a note on the screen with your own text, saves with the project, and prints.");
      ChangeUnits = CreateCommand("Manage Units",
        "ChangeUnits",
        $"Customize unit styles available for the display of physical quantities.");
      // ReSharper disable once AssignNullToNotNullAttribute
      IncreasePrecision = CreateCommand("Precision",
        "IncreasePrecision",
        DisplayPrecision.PrecisionTooltip);

      // Among the help and information commands that follow, only Help has a registered shortcut,
      // F1; the others get an empty gesture collection.
      AboutVF = CreateCommand("About",
        "AboutVF",
        $"Get copyright, build, license and system information. Check for IXRARIX updates.");
      FAQ = CreateCommand("FAQ Answers",
        "FAQ",
        $"IXRARIX licensing and business policy answers, available 24/7.");
      Help = CreateCommand("Help",
        "Help",
        $"View User's Guide");
      OpenCustomData = CreateCommand("Custom Data",
        "OpenCustomData",
        $"Open the folder that contains your custom shapes, materials, unit styles, and more.");
      CustomColumnLines = CreateCommand("Custom Column Lines",
        "CustomColumnLines",
        $"Open a dialog to create custom column lines.");
      SoftwareLicense = CreateCommand("License",
        "SoftwareLicense",
        $"View, refresh, or deactivate your current license.");
      TechnicalSupport = CreateCommand("Support",
        "TechnicalSupport",
        $"Visit software-help.example to get information regarding technical support.");
      ViewTraining = CreateCommand("Training",
        "ViewTraining",
        $"Visit software-help.example to see free training videos on how to use VisualFoundation.");
    }

    /// <summary>
    /// Fills the name-to-gesture maps that CreateCommand reads; each key has to equal the second
    /// argument given to CreateCommand, with exact casing because the dictionaries use the default
    /// ordinal string comparer, or the entry is never picked up.
    /// </summary>
    private static void SetupHotKeys()
    {
      // The alternate map only matters for names that also have a primary entry, since
      // CreateCommand consults it only after a hit in the primary map.
      smHotKeys = new Dictionary<string, KeyGesture>();
      smAlternateHotKeys = new Dictionary<string, KeyGesture>();

      // Dictionary.Add throws on a repeated key, so each name may appear at most once per map and
      // a duplicate would abort the static constructor; Key.Add and Key.Subtract are the numeric
      // keypad plus and minus keys.
      smHotKeys.Add("ZoomIn",                  new KeyGesture(Key.Add, ModifierKeys.Control));                                   // ctrl "+"
      smHotKeys.Add("GenerateCopies",          new KeyGesture(Key.B, ModifierKeys.Control));                                     // ctrl-b
      smHotKeys.Add("Copy",                    new KeyGesture(Key.C, ModifierKeys.Control));                                     // ctrl-c
      smHotKeys.Add("ZoomArea",                new KeyGesture(Key.End, ModifierKeys.Control));                                   // ctrl-End
      smHotKeys.Add("GridManager",             new KeyGesture(Key.G, ModifierKeys.Control));                                     // ctrl-g
      smHotKeys.Add("ZoomToFit",               new KeyGesture(Key.Home, ModifierKeys.Control));                                  // ctrl-Home
      smHotKeys.Add("InvertSelection",         new KeyGesture(Key.I, ModifierKeys.Control));                                     // ctrl-i
      smHotKeys.Add("LoadCaseManager",         new KeyGesture(Key.L, ModifierKeys.Control));                                     // ctrl-L
      smHotKeys.Add("Move",                    new KeyGesture(Key.M, ModifierKeys.Control));                                     // ctrl-m
      smHotKeys.Add("NewProject",              new KeyGesture(Key.N, ModifierKeys.Control));                                     // ctrl-n
      smHotKeys.Add("OpenProject",             new KeyGesture(Key.O, ModifierKeys.Control));                                     // ctrl-o
      // The display string given here replaces the text WPF would build from OemPeriod, so the
      // Precision tooltip title reads "Precision [Ctrl+'.']".
      smHotKeys.Add("IncreasePrecision",       new KeyGesture(Key.OemPeriod, ModifierKeys.Control, "Ctrl+'.'"));                 // ctrl-.
      smHotKeys.Add("Print",                   new KeyGesture(Key.P, ModifierKeys.Control));                                     // ctrl-p
      smHotKeys.Add("ReportSelectedItems",     new KeyGesture(Key.Q, ModifierKeys.Control));                                     // ctrl-q // Qview.
      smHotKeys.Add("Rename",                  new KeyGesture(Key.R, ModifierKeys.Control));                                     // ctrl-r
      smHotKeys.Add("SaveProject",             new KeyGesture(Key.S, ModifierKeys.Control));                                     // ctrl-s
      smHotKeys.Add("ZoomOut",                 new KeyGesture(Key.Subtract, ModifierKeys.Control));                              // ctrl "-"
      smHotKeys.Add("ChangeUnits",             new KeyGesture(Key.U, ModifierKeys.Control));                                     // ctrl-u
      smHotKeys.Add("Paste",                   new KeyGesture(Key.V, ModifierKeys.Control));                                     // ctrl-v
      smHotKeys.Add("Redo",                    new KeyGesture(Key.Y, ModifierKeys.Control));                                     // ctrl-y
      smHotKeys.Add("Undo",                    new KeyGesture(Key.Z, ModifierKeys.Control));                                     // ctrl-z

      // D3 is the 3 on the main key row and NumPad3 the keypad 3; registering one as primary and
      // one as alternate lets either key fire the same command.
      smHotKeys.Add("CreateAreaLoad",          new KeyGesture(Key.D3, ModifierKeys.Control));                                    // ctrl-"3"
      smAlternateHotKeys.Add("CreateAreaLoad", new KeyGesture(Key.NumPad3, ModifierKeys.Control));                               // ctrl-#3 (num pad)
      smHotKeys.Add("EditLoadCase",            new KeyGesture(Key.D9, ModifierKeys.Control));                                    // ctrl-“9”
      smAlternateHotKeys.Add("EditLoadCase",   new KeyGesture(Key.NumPad9, ModifierKeys.Control));                               // ctrl-#9 (num pad)

      // Ctrl+Left is the primary gesture and the one shown in the tooltip title; Ctrl+Right is the
      // alternate, bound to the same command.
      smHotKeys.Add("RotateAboutVertical",         new KeyGesture(Key.Left, ModifierKeys.Control));                              // ctrl-left arrow key
      smAlternateHotKeys.Add("RotateAboutVertical", new KeyGesture(Key.Right, ModifierKeys.Control));                            // ctrl-right arrow key
      smHotKeys.Add("RotateAboutHorizontal",       new KeyGesture(Key.Up, ModifierKeys.Control));                                // ctrl-up arrow key
      smAlternateHotKeys.Add("RotateAboutHorizontal", new KeyGesture(Key.Down, ModifierKeys.Control));                           // ctrl-down arrow key

      // Shift-only arrow gestures; together with the Ctrl+arrow rotate entries above, each arrow
      // key carries one pan and one rotate binding without overlap.
      smHotKeys.Add("PanDown",                 new KeyGesture(Key.Down, ModifierKeys.Shift));                                    // shift-key
      smHotKeys.Add("PanLeft",                 new KeyGesture(Key.Left, ModifierKeys.Shift));                                    // shift-key
      smHotKeys.Add("PanRight",                new KeyGesture(Key.Right, ModifierKeys.Shift));                                   // shift-key
      smHotKeys.Add("PanUp",                   new KeyGesture(Key.Up, ModifierKeys.Shift));                                      // shift-key

      smHotKeys.Add("Rotate",                  new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));                // ctrl-shift-i
      smHotKeys.Add("SplitMember",             new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Shift));                // ctrl-shift-l 
      smHotKeys.Add("OpenRecentFile",          new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift));                // ctrl-shift-o
      smHotKeys.Add("PrintPreview",            new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Shift));                // ctrl-shift-p
      smHotKeys.Add("SaveProjectAs",           new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));                // ctrl-shift-s

      // Ctrl+Alt letter shortcuts; Ctrl+Alt+P and Ctrl+Alt+C are distinct gestures from Ctrl+P
      // (Print) and Ctrl+C (Copy).
      smHotKeys.Add("DrawAreas",               new KeyGesture(Key.A, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-a
      smHotKeys.Add("PlacePiles",              new KeyGesture(Key.P, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-p
      smHotKeys.Add("PlacePiers",              new KeyGesture(Key.C, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-c
      smHotKeys.Add("DrawGradeBeams",          new KeyGesture(Key.G, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-g
      // Escape, the function keys and Delete are accepted by KeyGesture without modifiers; a
      // letter key alone is rejected by KeyGesture, which is why every letter shortcut here
      // carries a modifier.
      smHotKeys.Add("DrawNothing",             new KeyGesture(Key.Escape));                                                      // Escape
      smHotKeys.Add("OpenExample",             new KeyGesture(Key.O, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-o
      smHotKeys.Add("DrawWalls",               new KeyGesture(Key.W, ModifierKeys.Alt | ModifierKeys.Control));                  // ctrl-alt-w

      // The function keys are listed out of numeric order, which has no effect because
      // CreateCommand finds entries by name.
      smHotKeys.Add("ReportWizard",            new KeyGesture(Key.F5));                                                     // F5
      smHotKeys.Add("Preferences",             new KeyGesture(Key.F6));                                                     // F6
      smHotKeys.Add("PageSetup",               new KeyGesture(Key.F8));                                                       // F8
      smHotKeys.Add("PictureViewMode",         new KeyGesture(Key.F9));                                                       // F9
      smHotKeys.Add("ToggleFindTool",          new KeyGesture(Key.F7));                                                        // F7
      smHotKeys.Add("ToggleProjectManager",    new KeyGesture(Key.F10));                                                       // F10

      smHotKeys.Add("Help",                    new KeyGesture(Key.F1));                                                      // F1
      // Alt+F4 is bound explicitly so the exit command carries it as a gesture and shows it as
      // "Exit [Alt+F4]" in its tooltip title.
      smHotKeys.Add("ExitApplication",         new KeyGesture(Key.F4, ModifierKeys.Alt));                                    // Alt-F4

      smHotKeys.Add("Delete",                  new KeyGesture(Key.Delete));                                                      // Key.Delete
    }

    /// <summary>
    /// Builds a command with its ribbon images, hot keys and a tooltip title that shows the primary hot key.
    /// </summary>
    private static FullCommand CreateCommand(string userText, string cmdName, string toolTipDescription, string overrideImage = null)
    {
      // An override replaces only the image file name; the command name, and with it the hot-key
      // lookup, stays cmdName.
      string imageName = overrideImage ?? cmdName;
      // For cmdName ZoomIn and no override this yields the root followed by 32x32/ZoomIn32.png,
      // and the small image becomes 20x20/ZoomIn20.png.
      string largeImage = $"{cRibbonImageRoot}32x32/{imageName}32.png";
      string smallImage = $"{cRibbonImageRoot}20x20/{imageName}20.png";
      // Stays the plain user text when the command has no primary hot key.
      string toolTipTitle = userText;
      // A fresh collection per command, left empty when no hot key is found.
      var gestures = new InputGestureCollection();

      KeyGesture hotKey;
      // A miss leaves both the gestures and the title unchanged and skips the alternate map
      // entirely.
      if (smHotKeys.TryGetValue(cmdName, out hotKey))
      {
        gestures.Add(hotKey);
        // Uses the current culture's display string, e.g. "Save Project [Ctrl+S]"; the alternate
        // gesture is never shown in the title.
        toolTipTitle = $"{userText} [{hotKey.GetDisplayStringForCulture(CurrentCulture)}]";

        KeyGesture alternateHotKey;
        // Added after the primary, so the primary gesture is always first in the collection.
        if (smAlternateHotKeys.TryGetValue(cmdName, out alternateHotKey))
          gestures.Add(alternateHotKey);
      }

      // MainWindow is the owner type for each command built here; the FullCommand receives the
      // texts, gestures and both image URIs assembled above.
      return new FullCommand(userText, cmdName, typeof(MainWindow), gestures, toolTipTitle, toolTipDescription, largeImage, smallImage);
    }

    /// <summary>
    /// Keyed by internal command name; filled by SetupHotKeys and read by CreateCommand during
    /// static construction.
    /// </summary>
    private static Dictionary<string, KeyGesture> smHotKeys;
    /// <summary>
    /// Holds a second gesture for a name, used for keys found in two places on the keyboard and for
    /// the paired arrow keys of the rotate commands.
    /// </summary>
    private static Dictionary<string, KeyGesture> smAlternateHotKeys;

    /// <summary>
    /// Assigned once in the static constructor and, being readonly, never replaced, so bindings can
    /// reference these instances for the life of the application.
    /// </summary>
    public static readonly FullCommand ChangeUnits;

    public static readonly FullCommand CopySelectedLoadsToOtherCases;
    public static readonly FullCommand CopySelectedLoadsToOtherObjects;
    public static readonly FullCommand CreateFullBoundaryLoad;
    public static readonly FullCommand CreateLoad;
    public static readonly FullCommand DrawAreas;
    public static readonly FullCommand DrawCircularBoundary;
    public static readonly FullCommand DrawCircularLoad;
    public static readonly FullCommand DrawCircularWalls;
    public static readonly FullCommand DrawGradeBeams;
    public static readonly FullCommand DrawNothing;
    public static readonly FullCommand DrawPolygonBoundary;
    public static readonly FullCommand DrawRectangularBoundary;
    public static readonly FullCommand DrawRectangularLoad;
    public static readonly FullCommand DrawRectangularWalls;
    public static readonly FullCommand DrawRingLoad;
    public static readonly FullCommand DrawTubularLoad;
    public static readonly FullCommand DrawWalls;
    public static readonly FullCommand ExportDXF;
    public static readonly FullCommand ExportToBasePlate;
    public static readonly FullCommand GenerateCopies;
    public static readonly FullCommand ImportDXF;
    public static readonly FullCommand LoadCaseManager;
    public static readonly FullCommand MergeSelectedAreas;
    public static readonly FullCommand Move;
    public static readonly FullCommand PlacePiers;
    public static readonly FullCommand PlacePiles;
    public static readonly FullCommand Preferences;
    public static readonly FullCommand Rename;
    public static readonly FullCommand Rotate;
    public static readonly FullCommand AddHorizontalColumnLine;
    public static readonly FullCommand AddVerticalColumnLine;
    public static readonly FullCommand InsertVertex;
    public static readonly FullCommand CustomColumnLines;
    public static readonly FullCommand IncreasePrecision;
    /// <summary>
    /// The only command field typed as RoutedUICommand rather than FullCommand; it carries no
    /// gestures, tooltip or images.
    /// </summary>
    public static readonly RoutedUICommand MouseLocationChanged;

    public static readonly FullCommand ReportFullProject;
    public static readonly FullCommand ReportSelectedItems;
    public static readonly FullCommand ReportWizard;

    public static readonly FullCommand ExitApplication;
    public static readonly FullCommand NewProject;
    public static readonly FullCommand OpenExample;
    public static readonly FullCommand OpenProject;
    public static readonly FullCommand OpenRecentFile;
    public static readonly FullCommand PageSetup;
    public static readonly FullCommand Print;
    public static readonly FullCommand PrintPreview;
    public static readonly FullCommand SaveProject;
    public static readonly FullCommand SaveProjectAs;
    public static readonly FullCommand SaveProjectAsVA;
    public static readonly FullCommand Copy;
    public static readonly FullCommand Delete;
    public static readonly FullCommand Paste;
    public static readonly FullCommand Redo;
    public static readonly FullCommand Undo;
    public static readonly FullCommand GridManager;
    public static readonly FullCommand InvertSelection;
    public static readonly FullCommand PanDown;
    public static readonly FullCommand PanLeft;
    public static readonly FullCommand PanRight;
    public static readonly FullCommand PanUp;
    public static readonly FullCommand PictureViewMode;
    public static readonly FullCommand RotateAboutHorizontal;
    public static readonly FullCommand RotateAboutVertical;
    public static readonly FullCommand ZoomArea;
    public static readonly FullCommand ZoomIn;
    public static readonly FullCommand ZoomOut;
    public static readonly FullCommand ZoomToFit;
    public static readonly FullCommand ToggleFindTool;
    public static readonly FullCommand ToggleProjectManager;
    public static readonly FullCommand EditLoadCase;
    public static readonly FullCommand ShowBackgroundProgress;
    public static readonly FullCommand ShowPlateResultDiagrams;
    public static readonly FullCommand ShowPlateDesignDiagram;
    public static readonly FullCommand AddStickyNote;
    public static readonly FullCommand AboutVF;
    public static readonly FullCommand FAQ;
    public static readonly FullCommand Help;
    public static readonly FullCommand OpenCustomData;
    public static readonly FullCommand SoftwareLicense;
    public static readonly FullCommand TechnicalSupport;
    public static readonly FullCommand ViewTraining;
  }
}
