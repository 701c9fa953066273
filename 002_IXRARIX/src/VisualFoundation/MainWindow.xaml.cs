/*
 * Acts as the main window: it takes ribbon, keyboard and context-menu commands, decides whether
 * each may run, passes the work to VF.Controller, and shows the outcome by passing each Change to
 * its panes. The panes (project manager, project status, tabbed graphics frame, status bar, find
 * tool, script console) are created lazily only while a project is open and are dropped when it
 * closes. BroadcastChangeMessage is the hub that updates them and then raises property
 * notifications so bindings re-read the getters. Busy and ready calls drive the wait cursor and a
 * threaded progress dialog, and question dialogs suspend that state while they are open. Layout is
 * saved in two places: per project through WriteUI and ReadUI, whose field order must match, and
 * per user through a docking layout file tagged with a version suffix.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Report;
using IXRARIX.Licensing;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.UI.Scripting;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Controls;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Dialogs;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Material = IXRARIX.Data.Materials.Material;
using VFCommon = IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation
{
  /* MainWindow has the 'job' of getting commands from the GUI Ribbon,
   * or other sources (context menus), dispatching them to background
   * tasks in the right order, and then presenting the results to the
   * user.
   */
  public partial class MainWindow : IXRARIX.Data.Management.IMessageBroadcaster<VFCommon.Change>,
                                    IXRARIX.Core.Utility.IMessenger, INotifyPropertyChanged
  {//----------------------------------------------------------------------------### MainWindow ###
    /// <summary>
    /// Setup runs in a fixed order: graphics settings and the splash come before
    /// InitializeComponent, so the splash is up while the XAML loads, and the controller is given
    /// this window before any saved UI state is read into filters and graphics. IsShiftKeyDown is
    /// read once here and handed to the WinLocationManager as a value.
    /// </summary>
    public MainWindow()
    {
      GraphicsCardSettings.InitializeSettings(this);
      mSplash = new SplashScreen("Resources/VFSplash.png");
      IXRARIX.UI.Inspector.InspectorControl.ProgramDefaultColorTheme = IXRARIX.UI.Inspector.ETColorTheme.GrayTheme;
      Title = Controller<VFCommon.Project, VFCommon.Change>.ProductName;
      // Show(false) turns off the splash's automatic close; MainWindow_Loaded closes it with a
      // quarter-second fade instead.
      mSplash.Show(false);
      InitializeComponent();
      SourceInitialized += OnSourceInitialized;
      Loaded += MainWindow_Loaded;
      DataContext = this;
      VF.Controller.SetUI(this);
      mWinLocation = new WinLocationManager(Controller<VFCommon.Project, VFCommon.Change>.ProductName,
                                            Controller<VFCommon.Project, VFCommon.Change>.MajorVersion,
                                            null, IsShiftKeyDown);
      mBusy = false;
      mControllerProgress = new ThreadedProgressDialog(this);
      mLoadingButton.Visibility = Visibility.Hidden;
      mFindToolParent.MadeVisible += OnOnFindToolMadeVisible;
      // The application may hand over a stream of saved UI state; it is read once into the grids,
      // filters and graphics controller and then disposed, so it is not read a second time.
      var uiStream = (Application.Current as App)?.UIStream;
      if (uiStream != null)
      {
        ReadUI(uiStream);
        uiStream.Dispose();
      }
      // Fills the static cursor fields; until this runs, the cursor properties return the stock
      // fallback cursors.
      LoadCursors();
      CustomMaterialDialog.SetProgramMaterialDefaults(Concrete.Default, m => m is Concrete);
      PrePopulatedGrids.DefaultXSpacing.DoubleValue = 6;
      PrePopulatedGrids.DefaultYSpacing.DoubleValue = 6;
    }

    /// <summary>
    /// The message hook needs a window handle, and WPF creates the HWND only by the
    /// SourceInitialized event, so the hook cannot be added in the constructor.
    /// </summary>
    private void OnSourceInitialized(object sender, EventArgs e)
    {
      HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WPFMaximizeWindow.WindowProc);
    }

    /// <summary>
    /// Closes the splash, pads the preview window by the caption height, restores a saved maximized
    /// state, and lets CheckVis choose between the startup control and the docking site.
    /// </summary>
    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
      mSplash.Close(TimeSpan.FromSeconds(0.25));
      mPreviewWindow.Padding = new Thickness(0, SystemParameters.WindowCaptionHeight, 0, 0);
      mLoadingButton.Visibility = Visibility.Hidden;
      if (mWinLocation?.IsMaximized ?? false)
        WindowState = WindowState.Maximized;
      CheckVis();
    }

   #region  Embedded windows --------------------------------------------------------------------
    /// <summary>
    /// Backing fields for the lazy panes. Each getter below builds its pane on first read while a
    /// project is open and sets the field to null when none is, so every newly opened project gets
    /// fresh instances.
    /// </summary>
    private ProjectManager          mProjectManager = null;
    private Controls.ProjectStatus  mProjectStatus = null;
    private TabbedWindowFrame       mTabbedWindowFrame = null;
    private StatusBar               mStatusBar = null;
    private FindTool                mFindTool = null;
    private ScriptConsole           mScriptConsole = null;
    /// <summary>
    /// Records whether BroadcastBusy is in effect, so the question dialogs can drop the busy state
    /// while they are shown and put it back afterwards.
    /// </summary>
    private bool                    mBusy = false;
    /// <summary>
    /// Created once in the constructor and reused; BroadcastBusy starts it on the controller's
    /// current progress and BroadcastReady stops it.
    /// </summary>
    private readonly ThreadedProgressDialog mControllerProgress;

    /// <summary>
    /// On first read with a project open, the TabbedWindowFrame getter runs first so the frame
    /// exists before its member graph view is handed over. Creation also points the model, result
    /// and design filters and the ribbon at this window's broadcast methods, so that wiring happens
    /// once per project rather than on every read.
    /// </summary>
    public ProjectManager ProjectManager
    {
      get
      {
        if (VF.Controller.IsProjectOpen)
        {
          if (mProjectManager == null)
          {
            TabbedWindowFrame tbframe = TabbedWindowFrame;
            mProjectManager = new ProjectManager(tbframe.MemberGraphView,
                                                 this.BroadcastChangeMessage);
            ModelFilter.Filter.SetChangeDelegate(this.BroadcastChangeMessage);
            ResultFilter.Filter.SetChangeDelegate(this.BroadcastChangeMessage);
            DesignFilter.Filter.SetChangeDelegate(this.BroadcastChangeMessage);
            mRibbon.SetChangeDelegate(this.SendUnitsChange);
          }
        }
        else
          mProjectManager = null;
        return mProjectManager;
      }
    }

    /// <summary>
    /// Same lazy pattern: created on first read while a project is open, set to null otherwise.
    /// </summary>
    public Controls.ProjectStatus ProjectStatus
    {
      get
      {
        if (VF.Controller.IsProjectOpen)
        {
          if (mProjectStatus == null)
            mProjectStatus = new Controls.ProjectStatus();
        }
        else
          mProjectStatus = null;
        return mProjectStatus;
      }
    }

    /// <summary>
    /// When no project is open and a frame still exists, its GraphicController is closed before the
    /// reference is dropped; the next open project then gets a new frame and controller.
    /// </summary>
    public TabbedWindowFrame TabbedWindowFrame
    {
      get
      {
        if (VF.Controller.IsProjectOpen)
        {
          if (mTabbedWindowFrame == null)
          {
            // The new frame gets the change delegate and an immediate layout pass and redraw
            // before it is returned to the caller.
            mTabbedWindowFrame = new TabbedWindowFrame();
            mTabbedWindowFrame.SetChangeDelegate(this.BroadcastChangeMessage);
            mTabbedWindowFrame.UpdateLayout();
            mTabbedWindowFrame.InvalidateVisual();
          }
        }
        else
        {
          if (mTabbedWindowFrame != null)
            mTabbedWindowFrame.GraphicController.Close();
          mTabbedWindowFrame = null;
        }
        return mTabbedWindowFrame;
      }
    }

    /// <summary>
    /// Same lazy pattern as ProjectStatus; OnMouseLocationChanged reads the field directly so it
    /// never builds a bar just to show a coordinate.
    /// </summary>
    public StatusBar StatusBar
    {
      get
      {
        if (VF.Controller.IsProjectOpen)
        {
          if (mStatusBar == null)
            mStatusBar = new StatusBar();
        }
        else
          mStatusBar = null;
        return mStatusBar;
      }
    }


    /// <summary>
    /// Same lazy pattern; IsVisibleInFindTool reads the field instead, so a visibility test never
    /// creates a find tool.
    /// </summary>
    public FindTool FindTool
    {
      get
      {
        if (VF.Controller.IsProjectOpen)
        {
          if (mFindTool == null)
            mFindTool = new FindTool();
        }
        else
          mFindTool = null;
        return mFindTool;
      }
    }

    /// <summary>
    /// The same lazy rule written as one conditional expression; the console wraps a VFScript that
    /// talks to this window through a ScriptUI.
    /// </summary>
    public IXRARIX.UI.Scripting.ScriptConsole ScriptConsole
    {
      get
      {
        mScriptConsole = VF.Controller.IsProjectOpen
          ? mScriptConsole ?? new ScriptConsole(new VFScript(new ScriptUI(this)))
          : null;
        return mScriptConsole;
      }
    }
    #endregion

    #region  Interface to background tasks -------------------------------------------------------
    /// <summary>
    /// CheckVis runs first so the startup control or docking site matches the project state. With a
    /// project open, each pane receives the change through its getter, which creates any pane still
    /// missing; ToggleFindToolState runs before the find tool is told whether its parent is
    /// visible, and SelectNew runs after every pane has been updated. With no project, the static
    /// filters, grid manager and viewport are reset.
    /// </summary>
    public void BroadcastChangeMessage(VFCommon.Change change)
    {
      CheckVis();
      if (VF.Controller.IsProjectOpen)
      {
        // Uses the field, so a script console that was never opened is not created just to receive
        // a change.
        mScriptConsole?.OnChange(change);
        ProjectManager.OnChange(change);
        ProjectStatus.OnChange(change); 
        TabbedWindowFrame.OnChange(change);
        ToggleFindToolState(change);
        FindTool.OnChange(change, mFindToolParent.IsVisible);
        StatusBar.OnChange(change);
        mRibbon.OnChange(change);
        SelectNew(change);
      }
      else
        OnCloseProject();

      // These notifications make bindings re-read the getters; once the project is closed the
      // getters return null, and the TabbedWindowFrame getter also closes the old frame's graphic
      // controller.
      OnPropertyChanged("ProjectManager");
      OnPropertyChanged("ProjectStatus");
      OnPropertyChanged("TabbedWindowFrame");
      OnPropertyChanged("FindTool");
      OnPropertyChanged("ScriptConsole");
      OnPropertyChanged("WindowTitle");
      OnPropertyChanged("StatusBar");
      OnPropertyChanged("RecentFiles");
      UpdateDebugWindow();
      UpdatePipelineStatus(change);
    }

    /// <summary>
    /// Raised when the find tool pane becomes visible, including from an auto-hide popup; it sends
    /// a Window change with visibility forced to true so the find tool refreshes itself.
    /// </summary>
    private void OnOnFindToolMadeVisible(object sender, EventArgs e)
    {
      FindTool?.OnChange(new VFCommon.Change(VFCommon.ChangeType.Window), true);
    }

    /// <summary>
    /// Selects the newest items of a single type after a data change that asks for it. Vertices and
    /// items without a visual are skipped when choosing the type. Example: Added holds Pier,
    /// Vertex, Member, Member; the last eligible item is a Member, so both Members are selected and
    /// the Pier is not.
    /// </summary>
    private void SelectNew(VFCommon.Change change)
    {
      if ((change.TrySelectNew) &&
          (change.Type == VFCommon.ChangeType.Data) &&
          (change.Added.Any()))
      {

        Type lastType = change.Added
          .Where(i => !(i is IXRARIX.VisualFoundation.Data.Structure.Vertex))
          .Where(o => o.HasVisual)
          .LastOrDefault()?.GetType();

        if (lastType != null)
        {
          // Matches on exact runtime type, so subclasses of the chosen type are not selected with
          // it.
          List<BaseData> toSelect = change.Added
            .Where(t => t.GetType() == lastType)
            .ToList();

          VF.Controller.ChangeSelection(toSelect);
        }
      }
    }

    /// <summary>
    /// Only view-type changes matter here. Entering a report or member graph view auto-hides the
    /// find tool and script panes if the find tool was docked; leaving such a view docks them again
    /// only if they were docked before.
    /// </summary>
    private void ToggleFindToolState(VFCommon.Change change)
    {
      if (change is ViewTypeChange vc)
      {
        if (NoFindToolMode(vc.Mode))
        {
          if (!mFindToolIsHiddenForReport)
          {
            // The state is saved before any hiding so it can be restored on the way out, and also
            // by WriteDocking at shutdown.
            mFindToolLastState = mFindToolParent.State;
            if (mFindToolParent.State == DockingWindowState.Docked)
            {
              mFindToolParent.AutoHide();
              mScriptParent.AutoHide();
              UpdateLayout();
              // The flag is set only when the panes really were hidden; if the find tool was
              // already auto-hidden or floating, nothing changes and the flag stays false.
              mFindToolIsHiddenForReport = true;
            }
          }
        }
        else if (mFindToolIsHiddenForReport)
        {
          if (mFindToolLastState == DockingWindowState.Docked)
          {
            mFindToolParent.Dock();
            mScriptParent.Dock();
            UpdateLayout();
          }
          // Cleared in every case on leaving, so a later report view records the current state
          // afresh.
          mFindToolIsHiddenForReport = false;
        }
      }
    }

    /// <summary>
    /// Report and member graph views have no find tool; OnToggleFindTool uses the same test to
    /// ignore the toggle command there.
    /// </summary>
    private static bool NoFindToolMode(GraphicMode mode)
    {
      return mode == GraphicMode.ReportView || mode == GraphicMode.MemberGraph;
    }

    /// <summary>
    /// Resets the shared filter singletons, the grid manager and the viewport so nothing from the
    /// closed project carries over into the next one.
    /// </summary>
    private void OnCloseProject()
    {
      ModelFilter.ResetInstance();
      ResultFilter.ResetInstance();
      DesignFilter.ResetInstance();
      GridManager.Manager.Reset();
      GraphicsViewport.OnProjectClosed();
    }

    /// <summary>
    /// Signals the error to the script console and clears the busy state before the modal warning,
    /// so the wait cursor and progress dialog do not remain over the message box.
    /// </summary>
    public void BroadcastFailure(string message)
    {
      mScriptConsole?.OnError();
      BroadcastReady();
      MessageBox.Show(message, System.Windows.Forms.Application.ProductName,
                      MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    /// <summary>
    /// The wait cursor is set only when long work is expected, and the progress dialog starts only
    /// if the controller currently exposes a progress object.
    /// </summary>
    public void BroadcastBusy(bool expectLong)
    {
      mBusy = true;
      if (expectLong)
        Mouse.OverrideCursor = Cursors.Wait;
      var currProgress = VF.Controller.CurrentProgress;
      if (currProgress != null)
        mControllerProgress.Start(currProgress);
    }

    /// <summary>
    /// Always clears the override cursor and stops the progress dialog, even if BroadcastBusy was
    /// never called.
    /// </summary>
    public void BroadcastReady()
    {
      mBusy = false;
      Mouse.OverrideCursor = null;
      mControllerProgress.Stop();
    }
    /// <summary>
    /// Adapter passed to the import, export and copy dialogs; a busy request always counts as long
    /// work, so it always shows the wait cursor.
    /// </summary>
    private void ReadyOrBusy(bool isBusy)
    {
      if (isBusy)
        BroadcastBusy(true);
      else
        BroadcastReady();
    }

    /// <summary>
    /// Formats with string.Format, so a placeholder index beyond the supplied args throws a
    /// FormatException.
    /// </summary>
    public void BroadcastMessage(string format, params object[] args)
    {
      var info = string.Format(format, args);
      MessageBox.Show(info, Controller<VFCommon.Project, VFCommon.Change>.ProductName,
                      MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>
    /// Suspends the busy state while the modal choice is shown, then restores it with expectLong
    /// true whatever the original call passed. Returns the chosen index only when the dialog closes
    /// with a true result; cancelling or closing gives null.
    /// </summary>
    public int? AskMultipleChoice(string question, string[] options)
    {
      var busy = mBusy;
      if (busy)
        BroadcastReady();

      var choice = new MultipleChoice(this, Controller<VFCommon.Project, VFCommon.Change>.ProductName, question, options);
      choice.ShowDialog();
      int? answer = null;
      if(choice.DialogResult == true)
        answer = choice.Choice;

      if (busy)
        BroadcastBusy(true);
      return answer;
    }

    /// <summary>
    /// Same suspend-and-restore around the message box; only OK counts as yes, so Cancel or closing
    /// the box returns false.
    /// </summary>
    public bool AskQuestion(string format, params object[] args)
    {
      var busy = mBusy;
      if (busy)
        BroadcastReady();

      var result = MessageBox.Show(string.Format(format, args),
                                   Controller<VFCommon.Project, VFCommon.Change>.ProductName,
                                   MessageBoxButton.OKCancel, MessageBoxImage.Information);

      if (busy)
        BroadcastBusy(true);
      return result == MessageBoxResult.OK;
    }

    public bool IsControlKeyDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

    public bool IsShiftKeyDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

    /// <summary>
    /// The layout is a version number, the grid manager, the three filters and the graphics
    /// controller, then the same version number again as a trailing check, then a model image.
    /// ReadUI must read the fields in this same order.
    /// </summary>
    public void WriteUI(BinaryWriter stream)
    {
      var window_version = 20171003;
      stream.Write(window_version);
      GridManager.Manager.Write(stream);
      ModelFilter.Filter.Write(stream);
      ResultFilter.Filter.Write(stream);
      DesignFilter.Filter.Write(stream);
      TabbedWindowFrame.GraphicController.Write(stream);

      stream.Write(window_version);
      // The image is the last item and a failure while producing or writing it is ignored, so the
      // saved state is kept without it.
      try
      {
        var bmp = mTabbedWindowFrame.GetFullModelImage(96);
        FileImage.WriteImageUI(stream, bmp);
      }
      catch { }
    }

    /// <summary>
    /// CheckVersion reads the leading version number; a newer stream is read in the WriteUI order,
    /// and DoubleCheckVersion then reads the trailing copy to confirm the reads stayed aligned. The
    /// trailing image is not read here.
    /// </summary>
    public void ReadUI(BinaryReader stream)
    {
      try
      {
        int win_version = ReadFile.CheckVersion(stream, nameof(MainWindow), 20171003);
        if (win_version >= 20171003)
        {
          GridManager.Manager.Read(stream);
          ModelFilter.Filter.Read(stream);
          ResultFilter.Filter.Read(stream);
          DesignFilter.Filter.Read(stream);
          TabbedWindowFrame.GraphicController.Read(stream);
          ReadFile.DoubleCheckVersion(stream, win_version);
        }
        else
          Dispatcher.BeginInvoke((Action)(() =>
          {
             TabbedWindowFrame?.ZoomWindowToAll();
          }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
      }
      catch
      {
        Log.Error("Failed to read window layout from project file. (ignored)");
        GridManager.Manager.Reset();
        VFCommon.Change change = new VFCommon.Change(VFCommon.ChangeType.Project);
        ModelFilter.Filter.OnChange(change);
        ResultFilter.Filter.OnChange(change);
        DesignFilter.Filter.OnChange(change);
      }
    }

    /// <summary>
    /// The dialog gets the program color update as a callback; if anything was changed, the plot
    /// settings files are cleared.
    /// </summary>
    public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
    {
      var dlg = new UserPreferencesDialog(Controller<VFCommon.Project, VFCommon.Change>.ProductName
                                           + " Preferences",
                                          prefs, settings,
                                          VisualFoundation.Data.ProgramColors.UpdateProgramColors);
      dlg.ShowDialog();
      if (dlg.HasChanged)
      {
        PlotBase.ClearSettingsFiles();
      }
    }

    #endregion

    #region  Command Bindings ------------------------------------------------------------------
    private void OnPreferences(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.ModifyUserPreferences();
    }

    /// <summary>
    /// CanExecute handlers follow one pattern: compute the flag from project and view state and set
    /// Handled so the query stops routing here.
    /// </summary>
    private void IsProjectOpen(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen;
      e.Handled = true;
    }
    /// <summary>
    /// Preview is allowed in every view except the report view.
    /// </summary>
    private void CanPreview(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = (VF.Controller.IsProjectOpen)
                  && (BaseGraphics.ActiveViewType != GraphicMode.ReportView);
      e.Handled = true;
    }
    private void CanPrint(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = (VF.Controller.IsProjectOpen) && Printers.HavePrinters;
      e.Handled = true;
    }
    /// <summary>
    /// Undo and redo need an open project, a controller history entry and a Model, Design or Report
    /// view (ViewCanUndoRedo).
    /// </summary>
    private void CanUndo(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = (VF.Controller.IsProjectOpen) && VF.Controller.CanUndo && ViewCanUndoRedo();
      e.Handled = true;
    }
    private void CanRedo(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = (VF.Controller.IsProjectOpen) && VF.Controller.CanRedo && ViewCanUndoRedo();
      e.Handled = true;
    }
    /// <summary>
    /// In the model view paste needs a current selection; in the report view it needs an image on
    /// the clipboard; every other view refuses.
    /// </summary>
    private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen)
      {
        if (BaseGraphics.ActiveViewType == GraphicMode.Model)
          e.CanExecute = VF.Controller.Project.SelectedItems.Any();
        else if (BaseGraphics.ActiveViewType == GraphicMode.ReportView)
          e.CanExecute = Clipboard.ContainsImage();
      }
      e.Handled = true;
    }
    private bool ViewCanUndoRedo()
    {
      return BaseGraphics.ActiveViewType == GraphicMode.Model
          || BaseGraphics.ActiveViewType == GraphicMode.Design
          || BaseGraphics.ActiveViewType == GraphicMode.ReportView;
    }
    private void IsActiveGraphicsView(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow;
      e.Handled = true;
    }
    private void IsActiveModelView(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView;
      e.Handled = true;
    }
    /// <summary>
    /// Drawing needs the model view plus at least one visible grid or at least one column grid line
    /// to draw against.
    /// </summary>
    private void CanDraw(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView
          && (GridManager.Manager.Grids.Any(g => g.IsVisible)
            || VF.Controller.Project.ColumnLines.GridLines.Count > 0);
      e.Handled = true;
    }
    /// <summary>
    /// Placing objects needs at least one area in the project.
    /// </summary>
    private void CanPlace(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView
                  && VF.Controller.Project.Areas.Any();
      e.Handled = true;
    }

    /// <summary>
    /// HaveModel requires the Model view, while HaveGraphicModel below accepts any active graphic
    /// window; both also need a project that can be analyzed.
    /// </summary>
    private void HaveModel(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && VF.Controller.Project.CanAnalyze
                     && BaseGraphics.ActiveViewType == GraphicMode.Model;
      e.Handled = true;
    }

    private void HaveGraphicModel(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && VF.Controller.Project.CanAnalyze
                     && GraphicsViewport.IsActiveGraphicWindow;
      e.Handled = true;
    }

    private void HaveFeaModel(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && VF.Controller.Project.CanExportToVA;
      e.Handled = true;
    }

    /// <summary>
    /// Plate result diagrams need at least one result and the Results view to be active.
    /// </summary>
    private void CanShowPlateResultDiagrams(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen
                  && VF.Controller.Project.Results.Any()
                  && BaseGraphics.ActiveViewType == GraphicMode.Results;
      e.Handled = true;
    }

    /// <summary>
    /// Plate design diagrams need a finished design that includes plate checks and the Design view
    /// to be active.
    /// </summary>
    private void CanShowPlateDesignDiagram(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen
                  && VF.Controller.Project.IsDesignDone
                  && VF.Controller.Project.Design.HavePlateChecks
                  && BaseGraphics.ActiveViewType == GraphicMode.Design;
      e.Handled = true;
    }
    private void HaveSelection(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow)
      {
        e.CanExecute = VF.Controller.Project.SelectedItems.Any();
      }
      e.Handled = true;
    }
    /// <summary>
    /// True when the selection holds at least one item that is not a load, even if loads are
    /// selected with it.
    /// </summary>
    private void HaveNonLoadSelection(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow)
      {
        e.CanExecute = VF.Controller.Project.SelectedItems.Where(it => !(it is Load)).Any();
      }
      e.Handled = true;
    }
    /// <summary>
    /// Merging needs at least two selected areas.
    /// </summary>
    private void CanMergeSelectedAreas(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView)
      {
        e.CanExecute = VF.Controller.Project.Areas.Count(a => a.IsSelected) > 1;
      }
      e.Handled = true;
    }
    /// <summary>
    /// Allowed only when exactly two vertices are selected and their midpoint lies on some area's
    /// outside boundary. Example: vertices at (0,0) and (10,4) give the midpoint (5,2), which must
    /// be on a boundary.
    /// </summary>
    private void CanInsertVertex(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView)
      {
        if (VF.Controller.Project.Vertices.Count(v => v.IsSelected) == 2)
        {
          var selected = VF.Controller.Project.Vertices.Where(v => v.IsSelected);
          var pt = new Point3D((selected.ElementAt(0).X + selected.ElementAt(1).X) / 2,
                               (selected.ElementAt(0).Y + selected.ElementAt(1).Y) / 2);
          e.CanExecute = VF.Controller.Project.Areas.Any(a =>
              a.OutsideBoundary.IsPointOnBoundary(pt));
        }
      }
      e.Handled = true;
    }
    private void OnMergeSelectedAreas(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.MergeSelectedAreas();
    }
    private void IsLoadSelected(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView)
      {
        e.CanExecute = VF.Controller.Project.SelectedLoads.Any();
      }
      e.Handled = true;
    }
    private void IsNonAreaLoadSelected(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView)
      {
        e.CanExecute = VF.Controller.Project.SelectedLoads.Any(ld => !(ld is AreaLoad));
      }
      e.Handled = true;
    }
    /// <summary>
    /// Needs only an open project and a selected pier; no particular view is required.
    /// </summary>
    private void CanExportToBasePlate(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = VF.Controller.IsProjectOpen && VF.Controller.Project.Piers.Any(c => c.IsSelected);
      e.Handled = true;
    }
    /// <summary>
    /// Handled is set first so every early return is already handled. The visible case must accept
    /// new loads, and then the command is enabled once any selected pier, grade beam, wall,
    /// compound wall or area has no load in that case yet.
    /// </summary>
    private void CanAddLoad(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      e.Handled = true;
      if (VF.Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView)
      {
        e.CanExecute = VisibleCaseAcceptsLoads;
        if (!e.CanExecute)
          return;
        // are any selected objects unloaded?
        if (VF.Controller.Project.Piers.Any(a => a.IsSelected && !ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld => 
            ld.DataElement == a)))
        {
          e.CanExecute = true; return;
        }
        if (VF.Controller.Project.GradeBeams.Any(a => a.IsSelected && !ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld =>
            ld.DataElement == a)))
        {
          e.CanExecute = true; return;
        }
        if (VF.Controller.Project.Walls.Any(a => a.IsSelected && !ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld =>
            ld.DataElement == a)))
        {
          e.CanExecute = true; return;
        }
        if (VF.Controller.Project.CompoundWalls.Any(a => a.IsSelected && !ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld =>
            ld.DataElement == a)))
        {
          e.CanExecute = true; return;
        }
        if (VF.Controller.Project.Areas.Any(a => a.IsSelected && !ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld =>
            ld.DataElement == a)))
        {
          e.CanExecute = true; return;
        }
        e.CanExecute = false;
      }
    }
    /// <summary>
    /// Allowed only when the visible case, taken as a ServiceCase, has no full boundary load yet
    /// and the project has at least one area that is not a hole.
    /// </summary>
    private void CanAddFullBoundaryLoad(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      if ((VF.Controller.IsProjectOpen)
          && (GraphicsViewport.IsActiveModelView)
          && ModelFilter.Filter.VisibleServiceCase != null)
      {
        e.CanExecute = !((ServiceCase)ModelFilter.Filter.VisibleServiceCase).HasFullBoundaryLoad
                       && VF.Controller.Project.Areas.Count(a => !a.IsHole) > 0;
      }
      e.Handled = true;
    }
    /// <summary>
    /// False when no service case is visible, so callers need no separate null check.
    /// </summary>
    private bool VisibleCaseAcceptsLoads
    {
      get
      {
        var lc = ModelFilter.Filter.VisibleServiceCase;
        return lc != null && lc.AcceptsNewLoads;
      }
    }

    /// <summary>
    /// Joins the product name and version with the current file name, for example "Name 1.0 -
    /// Unsaved Project" when nothing has been saved yet.
    /// </summary>
    public string WindowTitle
    {   // Project title
      get
      {
        var strs = new List<string>
        {
          IXRARIX.Core.Licensing.Product.Information.ProductNameAndVersion,
          VF.Controller.CurrentFileName ?? "Unsaved Project"
        };

        return string.Join(" - ", strs);
      }
    }
    /// <summary>
    /// Stores whether the window is maximized along with the geometry held by the
    /// WinLocationManager.
    /// </summary>
    private void SaveWindowSettings()
    {
      mWinLocation.SaveLocation(WindowState == WindowState.Maximized);
    }
    /// <summary>
    /// These four properties pass straight through to the WinLocationManager, so binding to them
    /// edits the geometry that SaveWindowSettings persists.
    /// </summary>
    public double WindowHeight
    {
      get { return mWinLocation.Height; }
      set { mWinLocation.Height = value;  }
    }
    public double WindowWidth
    {
      get { return mWinLocation.Width; }
      set { mWinLocation.Width = value; }
    }
    public double WindowLeft
    {
      get { return mWinLocation.Left; }
      set { mWinLocation.Left = value; }
    }
    public double WindowTop
    {
      get { return mWinLocation.Top; }
      set { mWinLocation.Top = value; }
    }

    /* Implement INotifyPropertyChanged
    */
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// The handler is copied into a local first, so a subscriber removed between the null check and
    /// the call cannot cause a null invocation.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler eh = this.PropertyChanged;
      if (eh != null)
      {
        eh(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    private void OnLoadCaseManager(object sender, ExecutedRoutedEventArgs e)
    {
      var dlg = new LoadCombinationDialog();
      dlg.ShowDialog();
    }

    /// <summary>
    /// Only user-defined service cases can be edited; a visible case that is not a ServiceCase, or
    /// no case at all, disables the command.
    /// </summary>
    private void CanEditLoadCase(object sender, CanExecuteRoutedEventArgs e)
    {
      var sc = ModelFilter.Filter.VisibleServiceCase as ServiceCase;
      e.CanExecute = VF.Controller.IsProjectOpen 
        && (sc?.IsUserDefined ?? false);
      e.Handled = true;
    }

    private void OnEditLoadCase(object sender, ExecutedRoutedEventArgs e)
    {
      if (ModelFilter.Filter.VisibleServiceCase is ServiceCase)
      {
        var serviceCase = ModelFilter.Filter.VisibleServiceCase as ServiceCase;
        if (serviceCase != null)
        {
          var dlg = new ServiceCaseDialog(serviceCase, Window.GetWindow(this));
          dlg.ShowDialog();
        }
      }
    }
    /// <summary>
    /// The selection is split into five groups because CreateLoads picks its branch from the first
    /// object's type. Grade beams and walls are both Members and are told apart by their Source.
    /// All loads created are selected afterwards.
    /// </summary>
    private void OnCreateLoad(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var newLoads = new List<Load>();
        var objToAdd = VF.Controller.Project.AllSelectableModelObjects.Where(o => o.IsSelected).ToList();
        
        {  // special case--piers
          var objects = objToAdd.Where(c => c is Pier).ToList();
          CreateLoads(objects, newLoads);
        }
        {  // special case--grade beams
          var objects = objToAdd.Where(c => (c is Member)
                                  && ((Member)c).Source == MemberSource.GradeBeam).ToList();
          CreateLoads(objects, newLoads);
        }
        {  // special case--walls
          var objects = objToAdd.Where(c => (c is Member)
                                  && ((Member)c).Source == MemberSource.Wall).ToList();
          CreateLoads(objects, newLoads);
        }
        {  // special case--compound walls
          var objects = objToAdd.Where(c => (c is CompoundWall)).ToList();
          CreateLoads(objects, newLoads);
        }
        {  // special case--areas
          var objects = objToAdd.Where(c => (c is Area)).ToList();
          CreateLoads(objects, newLoads);
        }
        if (newLoads.Any())
          VF.Controller.ChangeSelection(newLoads);
      }
    }

    /// <summary>
    /// Each group must hold a single kind of object, because only objects[0] is checked. Piers,
    /// grade beams, walls and compound walls get a load only if none exists for them in the visible
    /// case, so repeating the command adds no duplicates.
    /// </summary>
    private static void CreateLoads(List<StructureObject> objects, List<Load> newLoads)
    {
      if (!objects.Any())
        return;

      Load load;
      if (objects[0].GetType() == typeof(Pier))
      {
        foreach (Pier pier in objects)
        {
          if (!ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld => ld.DataElement == pier))
          {
            var pierLoad = new PierLoad(pier);
            pierLoad.Fz = -1; // default to something that will show up in a results diagram
            VF.Controller.AddLoad(pierLoad, ModelFilter.Filter.VisibleServiceCase);
            newLoads.Add(pierLoad);
          }
        }
      }
      else if (objects[0].GetType() == typeof(Member))
      {
        if (((Member)objects[0]).Source == MemberSource.GradeBeam)
        {
          foreach (Member gb in objects)
          {
            if (!ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld => ld.DataElement == gb))
            {
              load = new MemberLoad(gb);
              VF.Controller.AddLoad((MemberLoad)load,
                                          ModelFilter.Filter.VisibleServiceCase);
              newLoads.Add(load);
            }
          }
        }
        else
        {
          foreach (Member w in objects)
          {
            if (!ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld => ld.DataElement == w))
            {
              load = new MemberLoad(w);
              VF.Controller.AddLoad((MemberLoad)load,
                                          ModelFilter.Filter.VisibleServiceCase);
              newLoads.Add(load);
            }
          }
        }
      }
      else if (objects[0].GetType() == typeof(CompoundWall))
      {
        foreach (CompoundWall b in objects)
        {
          if (!ModelFilter.Filter.VisibleServiceCase.Loads.Any(ld => ld.DataElement == b))
          {
            load = new MemberLoad(b);
            VF.Controller.AddLoad((MemberLoad)load,
                                        ModelFilter.Filter.VisibleServiceCase);
            newLoads.Add(load);
          }
        }
      }
      else if (objects[0].GetType() == typeof(Area))
      {
        // Every selected area gets a new AreaLoad built with the model's geometry generator, in
        // the project's area order, and all of them are added in one AddLoads call.
        var aLoads = VF.Controller.Project.Areas
                     .Where(a => objects.Contains(a))
                     .Select(a => new AreaLoad(a, VF.Controller.Project.Model.AreaLoadGeometryGenerator))
                     .ToList();
        VF.Controller.AddLoads(aLoads, ModelFilter.Filter.VisibleServiceCase);
        newLoads.AddRange(aLoads);
      }
    }

    /// <summary>
    /// Sets a full boundary load with fixed values on the visible case, only when it has none yet;
    /// the cast assumes the visible case is a ServiceCase.
    /// </summary>
    private void OnCreateFullBoundaryLoad(object sender, ExecutedRoutedEventArgs e)
    {
      if ((VF.Controller.IsProjectOpen)
          && !((ServiceCase)ModelFilter.Filter.VisibleServiceCase).HasFullBoundaryLoad)
      {
        VF.Controller.SetFullBoundaryLoad((ServiceCase)ModelFilter.Filter.VisibleServiceCase,
                                          true,
                                          -0.00034722222222222224,
                                          0.0,
                                          0.0);
      }
    }

    /// <summary>
    /// The help, training and support commands hand off to WebUtilities; help and training pass the
    /// "vf" key.
    /// </summary>
    private void OnFAQ(object sender, ExecutedRoutedEventArgs e)
    {
      WebUtilities.OnFAQ(sender, e);
    }

    private void OnHelp(object sender, ExecutedRoutedEventArgs e)
    {
      WebUtilities.OnHelp(sender, e, "vf");
    }

    private void OnViewTraining(object sender, ExecutedRoutedEventArgs e)
    {
      WebUtilities.OnViewTraining(sender, e, "vf");
    }
    private void OnTechnicalSupport(object sender, ExecutedRoutedEventArgs e)
    {
      WebUtilities.OnTechnicalSupport(sender, e);
    }
    /// <summary>
    /// Licensing information is not shown for a beta test license, but the command is marked
    /// handled either way.
    /// </summary>
    private void OnSoftwareLicense(object sender, ExecutedRoutedEventArgs e)
    {
      if (LicenseType.BetaTest != LicenseeInformation.License)
        LicensingServices.ShowLicensingInformation();
      e.Handled = true;
    }
    private void OnAboutVF(object sender, ExecutedRoutedEventArgs e)
    {
      var about = new IXRARIX.UI.Dialogs.AboutDialog();
      about.ShowDialog();
      e.Handled = true;
    }
    private void OnOpenCustomData(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.OpenCustomDataFolder();
      e.Handled = true;
    }

    /// <summary>
    /// The view zooms to the column line visual only when the controller reports that the lines
    /// were actually added.
    /// </summary>
    private void OnOpenCustomColumnLines(object sender, ExecutedRoutedEventArgs e)
    {
      var lines = IXRARIX.UI.Dialogs.CustomColumnLines.GetLines(VF.Controller.Project.ColumnLines);
      if (lines.Any())
      {
        if (VF.Controller.AddColumnLines(lines))
          mTabbedWindowFrame.GraphicController.ZoomToVisual((VFBaseVisual3D)VF.Controller.Project.ColumnLines.Visual);
      }
      e.Handled = true;
    }

    /// <summary>
    /// A new note at the centre of the model view; NotesCanvas then lets the user edit and drag it.
    /// </summary>
    private void OnAddStickyNote(object sender, ExecutedRoutedEventArgs e)
    {
      var view = TabbedWindowFrame.ActiveGraphicView;
      var note = new StickeyNote();
      // The note is added to the project only when NotesCanvas accepts the centre point of the
      // active view as its location.
      if (NotesCanvas.SetNoteLocation(note, new System.Windows.Point(view.ActualWidth / 2, view.ActualHeight / 2)))
        VF.Controller.AddNote(note);
      e.Handled = true;
    }

    /// <summary>
    /// These draw and place handlers only switch ModelFilter.Filter.DrawMode; no shape is drawn
    /// here.
    /// </summary>
    private void OnDrawGradeBeams(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_GRADEBEAMS;
      e.Handled = true;
    }
    private void OnDrawWalls(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_WALLS;
      e.Handled = true;
    }
    private void OnDrawRectangularWalls(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_RECTANGULAR_WALLS;
      e.Handled = true;
    }
    private void OnDrawCircularWalls(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_CIRCULAR_WALLS;
      e.Handled = true;
    }
    private void OnPlacePiles(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.PLACE_PILES;
      e.Handled = true;
    }
    private void OnPlacePiers(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.PLACE_PIERS;
      e.Handled = true;
    }
    private void OnDrawAreas(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_AREAS;
      e.Handled = true;
    }
    private void OnDrawRectangularBoundary(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_RECTANGLE_BOUNDARY;
      e.Handled = true;
    }
    private void OnDrawCircularBoundary(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_CIRCLE_BOUNDARY;
      e.Handled = true;
    }
    private void OnDrawPolygonBoundary(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_POLYGON_BOUNDARY;
      e.Handled = true;
    }
    private void OnDrawRectangularLoad(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_RECTANGLE_LOAD;
      e.Handled = true;
    }
    private void OnDrawCircularLoad(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_CIRCLE_LOAD;
      e.Handled = true;
    }
    private void OnDrawTubuularLoad(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_TUBE_LOAD;
      e.Handled = true;
    }
    private void OnDrawRingLoad(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_RING_LOAD;
      e.Handled = true;
    }
    /// <summary>
    /// Besides clearing the draw mode, Escape is sent to the graphics frame so any drawing already
    /// in progress is dropped too.
    /// </summary>
    private void OnDrawNothing(object sender, ExecutedRoutedEventArgs e)
    {
      ModelFilter.Filter.DrawMode = DrawMode.DRAW_NOTHING;
      TabbedWindowFrame?.Escape();
      e.Handled = true;
    }

    /// <summary>
    /// The rename dialog opens only if the model offers names to rename; with no project the list
    /// is empty and nothing happens.
    /// </summary>
    private void OnRename(object sender, ExecutedRoutedEventArgs e)
    {
      var names = VF.Controller.IsProjectOpen ? VF.Controller.Project.Model.RenameOptions() : Enumerable.Empty<string>();
      if (names.Any())
      {
        RenameDialog dlg = new RenameDialog(this, names);
        if ((bool)dlg.ShowDialog())
          VF.Controller.RenameModel(dlg.Data);
      }
    }

    /// <summary>
    /// The move and rotate commands apply their dialog's values only when the dialog returns true.
    /// </summary>
    private void OnMove(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var dlg = new MoveObjectsDialog(this);
        if ((bool)dlg.ShowDialog())
          VF.Controller.MoveModel(dlg.Data.DistanceX, dlg.Data.DistanceY, dlg.Data.MoveType);
      }
    }

    private void OnRotate(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var dlg = new RotateDialog(this);
        if ((bool)dlg.ShowDialog())
          VF.Controller.RotateModel(dlg.AboutPoint, dlg.Angle, dlg.OnlySelected);
      }
    }
    /// <summary>
    /// Column lines are added only in the Model view; these handlers repeat that check themselves.
    /// </summary>
    private void OnAddVerticalColumnLine(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen && BaseGraphics.ActiveViewType == GraphicMode.Model)
      {
        mTabbedWindowFrame.AddVerticalColumnLine();
      }
    }

    private void OnAddHorizontalColumnLine(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen && BaseGraphics.ActiveViewType == GraphicMode.Model)
      {
        mTabbedWindowFrame.AddHorizontalColumnLine();
      }
    }

   /// <summary>
   /// Mirrors CanInsertVertex's count check, but the midpoint test is left to the CanExecute
   /// handler.
   /// </summary>
   private void OnInsertVertex(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen && BaseGraphics.ActiveViewType == GraphicMode.Model)
      {
        var selected = VF.Controller.Project.Vertices.Where(v => v.IsSelected);
        if (selected.Count() == 2)
        {
          VF.Controller.InsertVertex(selected.ElementAt(0), selected.ElementAt(1));
        }
      }
    }
    /// <summary>
    /// The generate-copies, paste and copy-loads commands all build the same dialog bound to the
    /// visible service case and ReadyOrBusy, and let the controller run it.
    /// </summary>
    private void OnGenerateCopies(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var dlg = new VisualFoundation.Dialogs.WPFGenerateCopiesControl(this, ReadyOrBusy, ModelFilter.Filter.VisibleServiceCase);
        VF.Controller.GenerateCopiesFromSelected(dlg);
      }
    }
    /// <summary>
    /// Selected data goes to the clipboard first; then the graphics view adds an image, or the
    /// report view adds tab-separated text.
    /// </summary>
    private void OnCopy(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        VF.Controller.CopySelectedToClipBoard();
        if (BaseGraphics.ActiveViewType != GraphicMode.ReportView)
          mTabbedWindowFrame.CopyImageToClipboard();
        else
          mTabbedWindowFrame.CopyTextToClipboard('\t');
      }
    }
    /// <summary>
    /// In the Model view paste builds copies from the clipboard; in the report view it pastes a
    /// clipboard image into the report.
    /// </summary>
    private void OnPaste(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        if (BaseGraphics.ActiveViewType == GraphicMode.Model)
        {
          var dlg = new VisualFoundation.Dialogs.WPFGenerateCopiesControl(this, ReadyOrBusy, ModelFilter.Filter.VisibleServiceCase);
          VF.Controller.GenerateCopiesFromClipBoard(dlg);
        }
        else if (BaseGraphics.ActiveViewType == GraphicMode.ReportView && Clipboard.ContainsImage())
          mTabbedWindowFrame.ReportPasteClipboard();
      }
    }

    private void OnCopySelectedLoadsToOtherObjects(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var dlg = new VisualFoundation.Dialogs.WPFGenerateCopiesControl(this, ReadyOrBusy, ModelFilter.Filter.VisibleServiceCase);
        VF.Controller.CopySelectedLoadsToOtherObjects(dlg);
      }
    }

    private void OnCopySelectedLoadsToOtherCases(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        var dlg = new VisualFoundation.Dialogs.WPFGenerateCopiesControl(this, ReadyOrBusy, ModelFilter.Filter.VisibleServiceCase);
        VF.Controller.CopySelectedLoadsToOtherCases(dlg);
      }
    }

    /// <summary>
    /// After the units dialog or a precision change, SendUnitsChange tells the controller so the
    /// display is refreshed.
    /// </summary>
    private void OnChangeUnits(object sender, ExecutedRoutedEventArgs e)
    {
      UnitsDialog.ShowUnitsDialog();
      e.Handled = true;
      SendUnitsChange();
    }

    private void OnIncreasePrecision(object sender, ExecutedRoutedEventArgs e)
    {
      UIUtilities.IncrementDecimals();
      e.Handled = true;
      SendUnitsChange();
    }

    /// <summary>
    /// Also passed to the ribbon as its change delegate when the ProjectManager is created.
    /// </summary>
    private void SendUnitsChange()
    {
      VF.Controller.UnitsChange();
    }

    private void OnUndo(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.Undo();
      e.Handled = true;
    }

    private void OnRedo(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.Redo();
      e.Handled = true;
    }
    private void OnDelete(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.DeleteSelected();
      e.Handled = true;
    }

    private void OnZoomToFit(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.ZoomWindowToAll();
      e.Handled = true;
    }
    /// <summary>
    /// Zoom in passes the reciprocal of the zoom preference and zoom out passes the preference
    /// itself; with a factor of 2, zoom in passes 0.5 and zoom out passes 2.
    /// </summary>
    private void OnZoomIn(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.ZoomWindow(1 / Preferences.GraphicZoomFactor.DoubleValue);
      e.Handled = true;
    }
    private void OnZoomOut(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.ZoomWindow(Preferences.GraphicZoomFactor.DoubleValue);
      e.Handled = true;
    }

    /// <summary>
    /// Zooms to the referenced object.
    /// </summary>
    /// <param name="dataItem">The referenced object.</param>
    public void ZoomToObject(BaseData dataItem) => TabbedWindowFrame.ZoomToObject(dataItem);

    /// <summary>
    /// Indicates if dataItem is visible in the graphics view.
    /// </summary>
    /// <param name="dataItem">The referenced BaseData item</param>
    /// <returns>Returns true if the dataItem is visible in
    /// the graphics view.</returns>
    public bool IsVisibleForDelete(BaseData dataItem)
    {
      try
      {
        // notes have to be treated differently
        if (dataItem is StickeyNote note)
          return IsNoteVisible(note);

        return (BaseGraphics.ActiveViewType == GraphicMode.Model
                || BaseGraphics.ActiveViewType == GraphicMode.Design)
               && (IsVisibleInGraphics(dataItem) || IsVisibleInFindTool(dataItem));
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// A note marked for all views is always visible; the others need their matching view to be
    /// active, and an unknown view type gives false.
    /// </summary>
    private bool IsNoteVisible(StickeyNote note)
    {
      switch (note.ViewType)
      {
        case StickeyNote.NoteView.AllViewsNote:
          return true;
        case StickeyNote.NoteView.ModelViewNote:
          return BaseGraphics.ActiveViewType == GraphicMode.Model;
        case StickeyNote.NoteView.ResultViewNote:
          return BaseGraphics.ActiveViewType == GraphicMode.Results;
        case StickeyNote.NoteView.DesignViewNote:
          return BaseGraphics.ActiveViewType == GraphicMode.Design;
        default:
          return false;
      }
    }


    /// <summary>
    /// Indicates if dataItem is visible in any graphics window (including
    /// report, member, and find window).
    /// </summary>
    /// <param name="dataItem">The referenced object.</param>
    /// <returns>True if the referenced object is visible in any
    /// graphics window</returns>
    public bool IsObjectVisible(BaseData dataItem)
      => IsVisibleInGraphics(dataItem) || IsVisibleInFindTool(dataItem);

    /// <summary>
    /// Reads the field, so a find tool that was never created gives false instead of being built.
    /// </summary>
    private bool IsVisibleInFindTool(BaseData dataItem) 
        => (mFindTool != null) && mFindTool.IsObjectVisible(dataItem);

    private bool IsVisibleInGraphics(BaseData dataItem) 
      => (dataItem != null) && dataItem.IsGraphicsVisible;

    /// <summary>
    /// Pan moves by the pan percentage preference: negative for left and up, positive for right and
    /// down.
    /// </summary>
    private void OnPanLeft(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.Pan(-Preferences.GraphicPanPercentage.DoubleValue, 0);
    }

    private void OnPanRight(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.Pan(Preferences.GraphicPanPercentage.DoubleValue, 0);
    }

    private void OnPanUp(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.Pan(0, -Preferences.GraphicPanPercentage.DoubleValue);
    }

    private void OnPanDown(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.Pan(0, Preferences.GraphicPanPercentage.DoubleValue);
    }

    /// <summary>
    /// The rotation preference is scaled by a fixed factor; holding Shift or the down arrow
    /// reverses the direction.
    /// </summary>
    private void OnRotateAboutHoriz(object sender, ExecutedRoutedEventArgs e)
    {
      // Convert to percentage of 360 degrees
      double deg = 57.29577951308232 * Preferences.GraphicRotationAngle.DoubleValue / 360.0;
      if (IsShiftKeyDown ||Keyboard.IsKeyDown(Key.Down))
        TabbedWindowFrame.Rotate(0, -deg);
      else
        TabbedWindowFrame.Rotate(0, deg);
    }

    /// <summary>
    /// Same scaling as for the horizontal axis; Shift or the left arrow reverses the direction.
    /// </summary>
    private void OnRotateAboutVert(object sender, ExecutedRoutedEventArgs e)
    {
      // Convert to percentage of 360 degrees
      double deg = 57.29577951308232 * Preferences.GraphicRotationAngle.DoubleValue / 360.0;
      if (IsShiftKeyDown ||Keyboard.IsKeyDown(Key.Left))
        TabbedWindowFrame.Rotate(-deg, 0);
      else
        TabbedWindowFrame.Rotate(deg, 0);
    }

    private void OnGridManager(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
        ProjectManager.GridInspector.AddOrRemoveGrids();
    }
    private void OnToggleProjectManager(object sender, ExecutedRoutedEventArgs e)
    {
      Toggle(ProgramManagerTool);
    }
    private void OnToggleFindTool(object sender, ExecutedRoutedEventArgs e)
    {
      if (!NoFindToolMode(BaseGraphics.ActiveViewType))
        Toggle(mFindToolParent);
    }

    /// <summary>
    /// Floating tool windows are left alone; otherwise a docked window is auto-hidden and any other
    /// state is docked.
    /// </summary>
    private static void Toggle(ToolWindow window)
    {
      if ((VF.Controller.IsProjectOpen) && (window != null))
      {
        if (window.DockSite.FloatingDockHosts.Contains(window.DockHost))
          return;
        if (window.State == DockingWindowState.Docked)
        {
          window.AutoHide();
        }
        else
          window.Dock();
      }
    }

    private void OnZoomArea(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.StartZoomBox();
    }

    private void OnInvertSelection(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.InvertSelection();
    }

    /// <summary>
    /// Toggles picture view only on the filter of the active view; other views are not affected.
    /// </summary>
    private void OnPictureViewMode(object sender, ExecutedRoutedEventArgs e)
    {
      if (BaseGraphics.ActiveViewType == GraphicMode.Model)
        ModelFilter.Filter.PictureView = !ModelFilter.Filter.PictureView;
      else if (BaseGraphics.ActiveViewType == GraphicMode.Results)
        ResultFilter.Filter.PictureView = !ResultFilter.Filter.PictureView;
      else if (BaseGraphics.ActiveViewType == GraphicMode.Design)
        DesignFilter.Filter.PictureView = !DesignFilter.Filter.PictureView;
      e.Handled = true;
    }

    /// <summary>
    /// Receives mouse location updates from graphics window.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void OnMouseLocationChanged(object sender, ExecutedRoutedEventArgs e)
    {
      // The location arrives as the command parameter string and is shown only if the status bar
      // already exists.
      if ((mStatusBar != null) && (e != null))
      {
        var location = e.Parameter as string;
        mStatusBar.SetMouseLocation(location);
      }
    }
    /// <summary>
    /// Opens a plate result graph for the visible result case, using the foundation outline as its
    /// boundary and the result filter's per-point lookup.
    /// </summary>
    private void OnShowPlateResultDiagrams(object sender, ExecutedRoutedEventArgs e)
    {
      PlateResultGraphWindow.Display(VF.Controller.FullFileNameAndPath,
                                     "Result Case: "
                                     + ResultFilter.Filter.VisibleResultCase.FullName,
                                     new Polygon3D(VF.Controller.Project.Model.Foundation.OutsideBoundary),
                                     ResultFilter.Filter.VisiblePlateResultAtPoint,
                                     VF.Controller.UnitsChange);
    }
    /// <summary>
    /// The mesh is shown when any design plate's check is not a single mat. For each point, the
    /// first plate containing it gives the largest required reinforcement for the graph filter's
    /// layer and direction and the largest shear factor, each 0 when empty; a point outside every
    /// plate gives (0, 0).
    /// </summary>
    private void OnShowPlateDesignDiagram(object sender, ExecutedRoutedEventArgs e)
    {
      var showMesh = VF.Controller.Project.Design.DesignPlates.Any(p => !p.Check.IsSingleMat);

      ConcretePlateDesignGraphWindow.Display(VF.Controller.FullFileNameAndPath,
                                       new Polygon3D(VF.Controller.Project.Model.Foundation.OutsideBoundary),
                                       DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X,
                                       DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top,
                                       showMesh,
                                       VF.Controller.Project.Criteria.ConcreteCriteria.UnitWidth == SlabUnitWidth.PerMeter,
                                       pt => { var max = VF.Controller.Project.Design.DesignPlates.FirstOrDefault(
                                                       p => p.Plate.IsPointContained(pt))?.Check.Map(c =>
                                           new ConcretePlateDesignGraphWindow.LocationResult(
                                               c.AsRequired(ConcretePlateDesignGraphFilter.Filter.IsTopReinforcement(), ConcretePlateDesignGraphFilter.Filter.XDirectionReinforcement())
                                               .Select(i => i.Item2).MaxOrValue(0),
                                               c.ShearFactors.Select(i => i.Item2).MaxOrValue(0)));
                                                return max ?? new ConcretePlateDesignGraphWindow.LocationResult(0, 0); },
                                       VF.Controller.UnitsChange);
    }

    #region Reports
    /// <summary>
    /// Static, so the tables picked for a full report are remembered for later reports while the
    /// program runs; the first time, every group is preselected.
    /// </summary>
    private static List<string> fullReportOptions;
    /// <summary>
    /// The keys are the labels shown in the selection dialog, and each maps back to the table group
    /// that the report uses.
    /// </summary>
    private Dictionary<string, Enum> tableGroupDictionary = new Dictionary<string, Enum>
    {
      {"Model Tables", TableGroup.Model},
      {"Loads Tables" , TableGroup.Loads},
      {"Project Tables", TableGroup.Project},
      {"Results Tables", TableGroup.Results},
      {"Design Tables", TableGroup.Design},
      {"Graphics", TableGroup.Graphic}
    };

    private void OnReportWizard(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.CreateReport();
    }

    /// <summary>
    /// Nothing happens if the dialog is cancelled or nothing is picked. Graphics images are
    /// captured only when "Graphics" is picked, while the loading message is shown; the report
    /// itself is created after the message is hidden.
    /// </summary>
    private async void OnReportFullProject(object sender, ExecutedRoutedEventArgs e)
    {
      var dltes = tableGroupDictionary.Select(d => d.Key).ToList();
      if (fullReportOptions == null)
        fullReportOptions = dltes;

      var multiselectDialog = new MultipleSelectDialog(this, "Tables to Include", dltes, fullReportOptions);
      bool? result = multiselectDialog.ShowDialog();
      if (result == true && multiselectDialog.SelectedItems.Count >= 1)
      {
        // just making life easy...
        fullReportOptions = multiselectDialog.SelectedItems.Select(it => it.ToString()).ToList();

        await TurnOnLoadingButton("Generating Full Project Report...");

        var images = new Dictionary<Type, IEnumerable<BitmapSource>>();
        // This mapping is lazy and is only enumerated by the image capture and report calls.
        var selectedItems = multiselectDialog.SelectedItems.Select(it => (TableGroup)tableGroupDictionary[it]);
        if (multiselectDialog.SelectedItems.Contains("Graphics"))
          images = mTabbedWindowFrame.GetFullReportImages(selectedItems);

        await TurnOffLoadingButton();

        VF.Controller.CreateFullProjectReport(images, selectedItems);
      }
    }

    /// <summary>
    /// Creates a report of the selection for the active view; if no report was generated, the
    /// frame's selected tab is updated again.
    /// </summary>
    private void OnReportSelectedItems(object sender, ExecutedRoutedEventArgs e)
    {
      bool userGeneratedReport = false;
      if (BaseGraphics.ActiveViewType == GraphicMode.Model)
        userGeneratedReport = VF.Controller.CreateSelectedModelReport(ModelFilter.Filter.VisibleServiceCase);
      else if (BaseGraphics.ActiveViewType == GraphicMode.Results)
        userGeneratedReport = VF.Controller.CreateSelectedResultReport(ResultFilter.Filter.VisibleResultCase);
      else if (BaseGraphics.ActiveViewType == GraphicMode.Design)
        userGeneratedReport = VF.Controller.CreateSelectedDesignReport(DesignFilter.Filter.PlateResultType,
                                                                     DesignFilter.Filter.PlatePatternBoundary);
      if (!userGeneratedReport)  // reset to the graphics tab
        TabbedWindowFrame.UpdateSelectedIndex();
    }
    #endregion

    /// <summary>
    /// Escape is passed to the graphics frame only while a project is open; the base handler runs
    /// in all cases.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      if (VF.Controller.IsProjectOpen)
      {
        if (e.Key == Key.Escape)
        {
          TabbedWindowFrame?.Escape();
          e.Handled = true;
        }
      }
      base.OnKeyUp(e);
    }
    /// <summary>
    /// Used to disable commands when the program was launched from VA.
    /// </summary>
    private void NotFromVA(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !VF.Controller.WasLaunchedFromVA;
      e.Handled = true;
    }

    /// <summary>
    /// When the startup screen preference is on, New only closes the current project (asking to
    /// save), and CheckVis then shows the startup control; otherwise a new project is created
    /// directly.
    /// </summary>
    private void OnNewProject(object sender, ExecutedRoutedEventArgs e)
    {
      if (Preferences.ShowStartupScreen.BoolValue)
        VF.Controller.CloseProject(ProjectFile.CloseOption.AskToSave);
      else
        VF.Controller.NewProject();
    }

    /// <summary>
    /// The short awaited delay yields the UI thread so the message and wait cursor are drawn before
    /// the synchronous work that follows.
    /// </summary>
    private async Task TurnOnLoadingButton(string message)
    {
      mLoadingButton.Content = message;
      mLoadingButton.Visibility = Visibility.Visible;
      Mouse.OverrideCursor = Cursors.Wait;
      await Task.Delay(100);
    }

    private async Task TurnOffLoadingButton()
    {
      mLoadingButton.Visibility = Visibility.Hidden;
      Mouse.OverrideCursor = null;
      await Task.Delay(100);
    }

    /// <summary>
    /// Visuals from the previous project are cleared before opening, and after opening the frame's
    /// UI is reset and the ribbon returns to its first tab.
    /// </summary>
    private async Task HandleProjectOpen(string fileName = null, bool isExample = false)
    {
      await TurnOnLoadingButton("Loading Project...");
      BaseVisual3D.ClearAllVisuals();
      VF.Controller.OpenProject(fileName, isExample, true, true);
      TabbedWindowFrame?.ResetUI();
      mRibbon.RibbonIndex = 0;
      await TurnOffLoadingButton();
    }

    /// <summary>
    /// An empty or non-string parameter does nothing.
    /// </summary>
    private async void OnOpenRecent(object sender, ExecutedRoutedEventArgs e)
    {
      var fileName = e.Parameter as string;
      if (!String.IsNullOrEmpty(fileName))
        await HandleProjectOpen(fileName);
    }
    private async void OnOpenProject(object sender, ExecutedRoutedEventArgs e)
    {
      await HandleProjectOpen();
    }
    private async void OnOpenExample(object sender, ExecutedRoutedEventArgs e)
    {
      await HandleProjectOpen(null, true);
    }
    private void OnSaveProject(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.SaveProject();
    }
    private void OnSaveProjectAs(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.SaveProjectAs();
    }
    /// <summary>
    /// Exports only when the save dialog returns a .vap path.
    /// </summary>
    private void OnSaveProjectAsVA(object sender, ExecutedRoutedEventArgs e)
    {
      if (FileDialogs.GetFilePathAndName("Visual Analysis", ".vap", out string name))
        VF.Controller.ExportVAProject(name);
    }
    private void OnCloseProject(object sender, ExecutedRoutedEventArgs e)
    {
      VF.Controller.CloseProject(ProjectFile.CloseOption.AskToSave);
    }

    private void OnPrintPreview(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame.PrintPreviewCurrentView();
    }

    /// <summary>
    /// The window closes only if the controller agrees to exit, for example after any save prompt.
    /// </summary>
    private void OnExitApplication(object sender, ExecutedRoutedEventArgs e)
    {
      if (VF.Controller.Exit())
      {
        SaveWindowSettings();
        Close();
      }
    }

    /// <summary>
    /// A refused exit cancels the close. The docking layout is written in both cases.
    /// </summary>
    private void OnClosing(object sender, CancelEventArgs e)
    {
      if (VF.Controller.Exit())
      {
        SaveWindowSettings();
        Application.Current.Shutdown(0);
      }
      else
        e.Cancel = true;
      WriteDocking();
    }

    /// <summary>
    /// The view zooms to fit only when the controller reports a successful import.
    /// </summary>
    private void OnImportDXF(object sender, ExecutedRoutedEventArgs e)
    {
      var filename = RequestFilePath("CAD Files|*.dxf;*.dwg");

      if (filename != null)
      {
        var import = new ImportDXF(this, ReadyOrBusy);
        if (VF.Controller.ImportDxf(filename, import))
          OnZoomToFit(sender, e);
      }
    }

    /// <summary>
    /// Returns a path only when the dialog succeeds and the file exists; a missing file is reported
    /// through BroadcastFailure, and cancelling returns null silently.
    /// </summary>
    private string RequestFilePath(string filter)
    {
      var dlg = new OpenFileDialog
      {
        Filter = filter
      };

      if (dlg.ShowDialog() == true)
      {
        var filename = dlg.FileName;
        if (filename != null && File.Exists(filename))
          return filename;

        var info = String.IsNullOrWhiteSpace(filename)
          ? "Unable to open the requested file."
          : "Unable to open the file at: " + filename;

        BroadcastFailure(info);
      }

      return null;
    }

    /// <summary>
    /// Printer settings are updated and a units change is sent only when the page setup dialog
    /// returns OK.
    /// </summary>
    private void OnPageSetup(object sender, ExecutedRoutedEventArgs e)
    {
      var dr = Printers.ShowPageSetupDialog();
      if (dr == System.Windows.Forms.DialogResult.OK)
      {
        Printers.UpdatePrinterSettings();
        SendUnitsChange();
      }
    }

    private void OnPrint(object sender, ExecutedRoutedEventArgs e)
    {
      TabbedWindowFrame?.PrintCurrentView();
    }

    /// <summary>
    /// The export dialog offers DXF and DWG; the controller runs the export with ReadyOrBusy as the
    /// busy callback.
    /// </summary>
    private void OnExportDXF(object sender, ExecutedRoutedEventArgs e)
    {
      if (FileDialogs.GetFilePathAndName("DXF/DWG",
                                         new string[] { "DXF File", "DWG File" },
                                         new string[] { ".dxf", ".dwg" },
                                         out string fname))
      {
        var export = new ExportDXF(this, ReadyOrBusy);
        VF.Controller.ExportDxf(fname, export);
      }
    }

    /// <summary>
    /// Sends the project to the base plate link when VAConnect is installed; otherwise an
    /// information message is shown.
    /// </summary>
    private void OnExportToBasePlate(object sender, ExecutedRoutedEventArgs e)
    {
      if (BasePlateLink.Instance.IsVAConnectInstalled)
        BasePlateLink.Instance.DesignSelected(VF.Controller.Project);
      else
        MessageBoxLink.ShowInfo(
          "VAConnect is not installed. Please contact us to download a free trial or to purchase. \n" +
          "web: www.structural-vendor.example, \n" +
          "email: sales@structural-vendor.example, \n" +
          "phone: 555-0100",
          Product.Information.Name);
    }
    #endregion

    /// <summary>
    /// The background pipeline window, when open, receives every change after the panes have been
    /// updated.
    /// </summary>
    private void UpdatePipelineStatus(VFCommon.Change change)
    {
      if (mPipelineStatus != null)
        mPipelineStatus.OnChange(change);
    }

    /// <summary>
    /// Only one status window exists at a time; a second request while it is open does nothing. It
    /// opens only for a double pipeline progress, otherwise the console beeps.
    /// </summary>
    private void OnShowBackgroundProgress(object sender, ExecutedRoutedEventArgs e)
    {
      if (mPipelineStatus == null)
      {
        if (VF.Controller.IsProjectOpen
            && (VF.Controller.Project.Progress is IXRARIX.VisualFoundation.Data.Pipeline.IDoublePipelineProgress))
        {
          mPipelineStatus = new DoublePipelineStatus(this);
          mPipelineStatus.Closed += PipelineStatus_Closed;
          mPipelineStatus.Show();
        }
        else
          Console.Beep();
      }
    }

    /// <summary>
    /// Unsubscribing and clearing the field lets the command open a new window later.
    /// </summary>
    private void PipelineStatus_Closed(object sender, EventArgs e)
    {
      mPipelineStatus.Closed -= PipelineStatus_Closed;
      mPipelineStatus = null;
    }

    private void UpdateDebugWindow()
    {
    }

    /* --- Docking ---
    */
    private string mDockManagerLayoutFile = "";
    /// <summary>
    /// The layout path is resolved on first use. Holding Shift deletes the saved layout so the
    /// default layout is used. The file must end with the layout version constant; any other
    /// suffix, or any read failure, deletes the file. After loading, the first document is
    /// activated in a queued callback.
    /// </summary>
    private void ReadDocking()
    {
      if (mDockManagerLayoutFile == "")
        mDockManagerLayoutFile = DataFolders.GetCustomerFilePath("VF.DockingLayout.xml");

      if (File.Exists(mDockManagerLayoutFile))
      {
        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
        {
          File.Delete(mDockManagerLayoutFile);
          return;
        }
      }
      try
      {
        StreamReader sr = new StreamReader(mDockManagerLayoutFile);
        string str = sr.ReadToEnd();
        sr.Close();
        // The suffix length is the digit count of the version constant, eight, so the last eight
        // characters are parsed and the rest is the serialized layout.
        int tempLayoutVersion = 20220902.ToString().Length;
        if (!int.TryParse(str.Substring(str.Length - tempLayoutVersion), out int savedLayoutVersion) || savedLayoutVersion != 20220902)
        {
          File.Delete(mDockManagerLayoutFile);
          return;
        }
        str = str.Substring(0, str.Length - tempLayoutVersion);
        if ((str != null) && (str.Length > 0))
        {
          var des = new DockSiteLayoutSerializer
          {
            SerializationBehavior = DockSiteSerializationBehavior.All
          };
          des.LoadFromString(str, mDockingSite);
          Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (DispatcherOperationCallback)delegate (object a)
          {
            if (mDockingSite.Documents.Count > 0)
              mDockingSite.Documents[0].Activate();
            return null;
          }, null);
        }
      }
      catch (Exception)
      {
        if (File.Exists(mDockManagerLayoutFile))
          File.Delete(mDockManagerLayoutFile);
      }
      // A floating find tool window is shown only when its state is Docked and hidden otherwise,
      // so a restored layout keeps the pane's host window consistent with its state.
      mFindToolParent.DockSite.UseDragFloatPreviews = true;
      if (mFindToolParent.DockSite.FloatingDockHosts.Contains(mFindToolParent.DockHost))
      {
        if (mFindToolParent.State == DockingWindowState.Docked)
          ((Window)mFindToolParent.DockHost.Parent).Visibility = Visibility.Visible;
        else
          ((Window)mFindToolParent.DockHost.Parent).Visibility = Visibility.Hidden;
      }
    }

    /// <summary>
    /// Panes hidden for a report view are docked again first, unless they were auto-hidden before,
    /// so the saved layout records the user's own state. The version constant is appended after the
    /// serialized layout, matching ReadDocking; any failure is ignored.
    /// </summary>
    private void WriteDocking()
    {
      try
      {
        if (mFindToolIsHiddenForReport && mFindToolLastState != DockingWindowState.AutoHide)
        {
          mFindToolParent.Dock();
          mScriptParent.Dock();
        }
        if (mDockManagerLayoutFile.Length > 0)
        {
          var ser = new DockSiteLayoutSerializer
          {
            SerializationBehavior = DockSiteSerializationBehavior.All
          };
          string str = ser.SaveToString(mDockingSite);
          str += 20220902.ToString();
          StreamWriter sr = new StreamWriter(mDockManagerLayoutFile, false);
          sr.Write(str);
          sr.Close();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Reads the docking layout once the window has loaded, after the same caption padding is
    /// applied.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      mPreviewWindow.Padding = new Thickness(0, SystemParameters.WindowCaptionHeight, 0, 0);
      ReadDocking();
    }
    /// <summary>
    /// An auto-hidden find tool shown as a popup is refreshed like a tool made visible.
    /// </summary>
    private void mDockingSite_WindowAutoHidePopupOpened(object sender, DockingWindowEventArgs e)
    {
      if (e.Window == mFindToolParent)
        OnOnFindToolMadeVisible(null, null);
    }

    /// <summary>
    /// With a project open the docking site shows and the ribbon expands; without one the startup
    /// control shows with a refreshed recent file list and the ribbon is minimized.
    /// </summary>
    private void CheckVis()
    {
      if (VF.Controller.IsProjectOpen)
      {
        mDockingSite.Visibility = Visibility.Visible;

        mStartupControl.Visibility = Visibility.Hidden;
        ((System.Windows.Controls.Ribbon.Ribbon)mRibbon.Content).IsMinimized = false;
      }
      else
      {
        mStartupControl.UpdateRecentFileList();
        mStartupControl.Visibility = Visibility.Visible;
        mDockingSite.Visibility = Visibility.Hidden;
        ((System.Windows.Controls.Ribbon.Ribbon)mRibbon.Content).IsMinimized = true;
      }
    }

    /// <summary>
    /// Drags without files, or dragged from the window onto itself, show no drop effect.
    /// </summary>
    private void FileDragEnter(object sender, DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(DataFormats.FileDrop) || sender == e.Source)
        e.Effects = DragDropEffects.None;
      else
        Cursor = Cursors.AppStarting;
    }
    /// <summary>
    /// Opens only a single dropped file that exists; several files are ignored.
    /// </summary>
    private async void FileDrop(object sender, DragEventArgs e)
    {
      Cursor = Cursors.Arrow;

      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        var files = (string[])e.Data.GetData(DataFormats.FileDrop);
        if (files.Length == 1 && File.Exists(files[0]))
          await HandleProjectOpen(files[0]);
      }
    }

    /// <summary>
    /// With justPrint the preview window stays hidden and only the print path of ShowPreview runs.
    /// </summary>
    public void SwitchToPrintPreview(RenderTargetBitmap bmp, bool justPrint)
    {
      if (!justPrint)
        mPreviewWindow.Visibility = Visibility.Visible;
      mPreviewWindow.ShowPreview(bmp, justPrint);
    }
    #region  Graphics Cursors
    /// <summary>
    /// Each cursor property returns its loaded cursor, or the hand cursor if LoadCursors has not
    /// filled it.
    /// </summary>
    public static System.Windows.Input.Cursor SlabCursor
    {
      get
      {
        if (mSlabCursor == null)
          return Cursors.Hand;
        else
          return mSlabCursor;
      }
    }
    public static System.Windows.Input.Cursor RectangleCursor
    {
      get
      {
        if (mRectangleCursor == null)
          return Cursors.Hand;
        else
          return mRectangleCursor;
      }
    }
    public static System.Windows.Input.Cursor PierCursor
    {
      get
      {
        if (mPierCursor == null)
          return Cursors.Hand;
        else
          return mPierCursor;
      }
    }
    public static System.Windows.Input.Cursor PileCursor
    {
      get
      {
        if (mPileCursor == null)
          return Cursors.Hand;
        else
          return mPileCursor;
      }
    }
    public static System.Windows.Input.Cursor BeamCursor
    {
      get
      {
        if (mBeamCursor == null)
          return Cursors.Hand;
        else
          return mBeamCursor;
      }
    }
    public static System.Windows.Input.Cursor WallCursor
    {
      get
      {
        if (mWallCursor == null)
          return Cursors.Hand;
        else
          return mWallCursor;
      }
    }
    public static System.Windows.Input.Cursor CircleCursor
    {
      get
      {
        if (mCircleCursor == null)
          return Cursors.Hand;
        else
          return mCircleCursor;
      }
    }
    public static System.Windows.Input.Cursor PolygonCursor
    {
      get
      {
        if (mPolygonCursor == null)
          return Cursors.Hand;
        else
          return mPolygonCursor;
      }
    }
    public static System.Windows.Input.Cursor StressLineCursor
    {
      get
      {
        if (mStressLineCursor == null)
          return Cursors.Hand;
        else
          return mStressLineCursor;
      }
    }
    public static System.Windows.Input.Cursor LoadCursor
    {
      get
      {
        if (mLoadCursor == null)
          return Cursors.Hand;
        else
          return mLoadCursor;
      }
    }
    /// <summary>
    /// The report cursor falls back to the arrow rather than the hand.
    /// </summary>
    public static System.Windows.Input.Cursor ReportCursor
    {
      get { return mReportCursor ?? Cursors.Arrow; }
    }

    /// <summary>
    /// Each cursor is built from an embedded resource's bytes; the fields are static, so a later
    /// window replaces the cursors shared by all.
    /// </summary>
    private void LoadCursors()
    {
      mSlabCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Slab));
      mRectangleCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Rectangle));
      mPierCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Pier));
      mPileCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Pile));
      mBeamCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Beam));
      mWallCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Wall));
      mCircleCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Circle));
      mPolygonCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Polygon));
      mStressLineCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.StressPlot));
      mLoadCursor = new System.Windows.Input.Cursor(
                    new MemoryStream(Properties.Resources.Load));
      mReportCursor = new System.Windows.Input.Cursor(
                              new MemoryStream(Properties.Resources.ReportCursor));
    }

    /// <summary>
    /// Static cursor cache shared by the properties above; null until LoadCursors runs.
    /// </summary>
    private static System.Windows.Input.Cursor mSlabCursor = null;
    private static System.Windows.Input.Cursor mRectangleCursor = null;
    private static System.Windows.Input.Cursor mPierCursor = null;
    private static System.Windows.Input.Cursor mPileCursor = null;
    private static System.Windows.Input.Cursor mWallCursor = null;
    private static System.Windows.Input.Cursor mBeamCursor = null;
    private static System.Windows.Input.Cursor mCircleCursor = null;
    private static System.Windows.Input.Cursor mPolygonCursor = null;
    private static System.Windows.Input.Cursor mStressLineCursor = null;
    private static System.Windows.Input.Cursor mLoadCursor = null;
    private static System.Windows.Input.Cursor mReportCursor = null;

    #endregion
    private readonly SplashScreen mSplash;
    /// <summary>
    /// Holds the saved window geometry and maximized flag used at load and by SaveWindowSettings.
    /// </summary>
    private WinLocationManager mWinLocation;
    /// <summary>
    /// True while the find tool and script panes are auto-hidden because a report or member graph
    /// view is active.
    /// </summary>
    private bool mFindToolIsHiddenForReport = false;
    /// <summary>
    /// Find tool state saved on entering such a view, used to restore it on leaving and by
    /// WriteDocking.
    /// </summary>
    DockingWindowState mFindToolLastState;
    /// <summary>
    /// The open background progress window, or null when none is shown.
    /// </summary>
    private DoublePipelineStatus mPipelineStatus;
  }
}
