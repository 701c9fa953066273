/*
 * Hosts a tab control with five tabs (model, results, design, report and member graph) and keeps
 * them in step with the rest of the program. The model, results and design views all draw into one
 * shared GraphicsViewport, and only the view for the selected tab adopts it. Tab changes go
 * through UpdateSelectedIndex, which swaps the adopted view and announces a ViewTypeChange through
 * the broadcast delegate. Incoming changes arrive through OnChange and are passed to every view.
 * The class also captures viewport images for the clipboard, print preview and full reports,
 * saving and restoring the camera, the filters and the selected tab around each capture.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Report;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// Interaction logic for TabbedWindowFrame.xaml
    /// </summary>
    public partial class TabbedWindowFrame : UserControl
    {
        /// <summary>
        /// The one 3D viewport shared by the model, results and design views; its camera, layers
        /// and title block are changed directly by the capture and zoom methods below.
        /// </summary>
        private GraphicsViewport mGraphicController;
        /// <summary>
        /// Outgoing change sink. It starts as a no-op lambda, so tab switches made before
        /// SetChangeDelegate announce nothing instead of calling through null.
        /// </summary>
        private Action<Change> mBroadCaster;
        /// <summary>
        /// Backing list for GetContextMenu and AddToMenuIfAvailable. Each call to GetContextMenu
        /// clears and refills this same list instead of making a new one.
        /// </summary>
        private List<FrameworkElement> mContextMenuItems;

        /// <summary>
        /// Static, so it is shared by every instance. CopyImageToClipboard sets it to a caption
        /// describing the last copied image, and it keeps its old value when the report tab is
        /// active.
        /// </summary>
        public static string ClippedImageName = "";
        /// <summary>
        /// Set only while OnChange itself selects the report tab, so that changes broadcast by that
        /// tab switch and routed back here are ignored.
        /// </summary>
        private bool MyOwnChangeMessage { get; set; } = false;

        /// <summary>
        /// Static mouse position, relative to the active graphic view, recorded each time the
        /// context menu opens.
        /// </summary>
        public static Point ContextMenuLocation = new Point();

        public TabbedWindowFrame()
        {
            // The control is its own binding source, and the viewport is created before
            // InitializeComponent.
            DataContext = this;
            mGraphicController = new GraphicsViewport();
            InitializeComponent();

            // Setup change broadcasting
            mBroadCaster = x => { };

            // All three 3D views get the same GraphicsViewport, so whichever one has adopted it
            // decides what the viewport shows.
            mModelView.SetView(mGraphicController);
            mResultView.SetView(mGraphicController);
            mDesignView.SetView(mGraphicController);

            mContextMenuItems = new List<FrameworkElement>();

            // Tab 0 is the model tab, so the model view takes the viewport first. The selection
            // handler is attached after this, so setup done during construction does not run
            // UpdateSelectedIndex or broadcast anything.
            mModelView.AdoptView();
            mTabControl.SelectionChanged += MTabControl_SelectionChanged;
        }

        /// <summary>
        /// Any change of selected tab, whether made by the user or by code setting SelectedIndex,
        /// routes through UpdateSelectedIndex.
        /// </summary>
        private void MTabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateSelectedIndex();
        }

        /// <summary>
        /// Replaces the no-op broadcaster. The delegate is asserted non-null because
        /// UpdateSelectedIndex calls it without a check.
        /// </summary>
        public void SetChangeDelegate(Action<Change> broadCastChange)
        {
            Debugging.AssertObject(broadCastChange, "change delegate sent to TabbedWindowFrame");
            mBroadCaster = broadCastChange;
        }

        /// <summary>
        /// Fans one change out to the viewport and all five views, after refreshing the member
        /// graph tab's state. A ReportCreated change also brings the report tab (index 3) to the
        /// front.
        /// </summary>
        internal void OnChange(Change change)
        {
            if (MyOwnChangeMessage) { return; };

            SetupTabVisibility();

            if (ChangeType.ReportCreated == change.Type)
            {
                // The guard stays set only while the selection change and the broadcast it
                // triggers run synchronously, so nested OnChange calls from that broadcast return
                // at once.
                MyOwnChangeMessage = true;
                mTabControl.SelectedIndex = 3;                
                MyOwnChangeMessage = false;
            }

            mGraphicController.OnChange(change);
            mModelView.OnChange(change);
            mResultView.OnChange(change);
            mDesignView.OnChange(change);
            mReportView.OnChange(change);
            // The member view is told whether the member graph is the active view type, so it can
            // tell an update while shown from one while hidden.
            mMemberView.OnChange(change, GraphicMode.MemberGraph == BaseGraphics.ActiveViewType);
        }

        /// <summary>
        /// The member graph tab is enabled only when the project has results and a result case is
        /// visible. It is shown only when the project has grade beams; otherwise it is set to
        /// Hidden, which keeps its place in the layout.
        /// </summary>
        private void SetupTabVisibility()
        {
            mMemberGraphTab.IsEnabled = (HaveResults && ResultFilter.Filter.VisibleResultCase != null);
            mMemberGraphTab.Visibility = VF.Controller.Project.GradeBeams.Count() > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            mTabControl.UpdateLayout();
        }

        /// <summary>
        /// Handled in the preview (tunnelling) phase, so the zoom shortcuts are seen before the
        /// focused child control can consume the keys.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            UICommands.ZoomToFit.HandleIf(this, e);
            UICommands.ZoomArea.HandleIf(this, e);

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// True adds a vertical line and false a horizontal one.
        /// </summary>
        public void AddVerticalColumnLine()
        {
            mModelView.AddColumnLine(true);
        }

        public void AddHorizontalColumnLine()
        {
            mModelView.AddColumnLine(false);
        }

        public void ReportPasteClipboard()
        {
            mReportView.PasteClipboard();
        }

        /// <summary>
        /// Captures the model tab with the view zoomed to the visible extents, then puts back the
        /// previous tab and camera. Setting SelectedIndex runs UpdateSelectedIndex both ways, so
        /// the views swap and broadcast as they would for a user click.
        /// </summary>
        public BitmapSource GetFullModelImage(double? dpiOverride = null)
        {
            BitmapSource image = null;
            var tabIndex = mTabControl.SelectedIndex;

            if (mModelView != null)
            {
                // Camera width, target and offset are enough to restore the view after
                // ZoomToVisibleExtents changes it.
                var cameraOrg = mGraphicController.mCamera.CameraWidth;
                var targetOrg = mGraphicController.mCamera.TargetPosition;
                var offsetOrg = mGraphicController.mCamera.Offset;

                mTabControl.SelectedIndex = 0;
                // The view cube is hidden so it does not appear in the picture.
                mGraphicController.ViewCube.Visibility = Visibility.Hidden;
                mGraphicController.ZoomToVisibleExtents();
                // An empty call at ContextIdle priority returns only after the dispatcher has
                // handled pending layout and render work, so the capture sees the new tab and zoom
                // instead of the old frame.
                Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);

                image = getDXViewBitmap(dpiOverride);
                Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);

                mGraphicController.mCamera.CameraWidth = cameraOrg;
                mGraphicController.mCamera.TargetPosition = targetOrg;
                mGraphicController.mCamera.Offset = offsetOrg;
                mTabControl.SelectedIndex = tabIndex;

                // The cube comes back only if the model filter wants it shown, not simply because
                // it was visible before.
                if (ModelFilter.Filter.ViewCube)
                {
                    mGraphicController.ViewCube.Visibility = Visibility.Visible;
                }
            }

            return image;
        }

        /// <summary>
        /// Swaps in the given design filter as the global one and captures the design tab at full
        /// extents. The camera is restored afterwards, but the filter and the selected tab are not;
        /// GetFullReportImages restores those itself after several calls.
        /// </summary>
        public BitmapSource GetDesignImage(DesignFilter filter)
        {
            BitmapSource image = null;

            if (mDesignView != null)
            {
                DesignFilter.ReplaceFilter(filter);
                var cameraOrg = mGraphicController.mCamera.CameraWidth;
                var targetOrg = mGraphicController.mCamera.TargetPosition;
                var offsetOrg = mGraphicController.mCamera.Offset;

                // Setting the index only when it differs avoids a needless selection change, with
                // its UpdateSelectedIndex and broadcast, when the design tab is already showing.
                if (mTabControl.SelectedIndex != 2)
                {
                    mTabControl.SelectedIndex = 2;
                }
                mGraphicController.ViewCube.Visibility = Visibility.Hidden;
                mGraphicController.ZoomToVisibleExtents();
                Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                image = getDXViewBitmap();
                Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);

                mGraphicController.mCamera.CameraWidth = cameraOrg;
                mGraphicController.mCamera.TargetPosition = targetOrg;
                mGraphicController.mCamera.Offset = offsetOrg;

                if (DesignFilter.Filter.ViewCube)
                {
                    mGraphicController.ViewCube.Visibility = Visibility.Visible;
                }
            }

            return image;
        }

        /// <summary>
        /// The 3D tabs copy a composite viewport bitmap, and the member graph tab copies its own
        /// content. In both cases a caption for the copied picture is then written to
        /// ClippedImageName.
        /// </summary>
        public void CopyImageToClipboard()
        {
            if (ActiveGraphicView != null)
            {
                Clipboard.SetImage(getDXViewBitmap());
            }
            else if (ActiveViewType == GraphicMode.MemberGraph)
            {
                mMemberView.CopyToClipboard();
            }

            switch (ActiveViewType)
            {
                case GraphicMode.Model:
                    // Unlike the results case, this assumes the model filter always has a visible
                    // service case.
                    ClippedImageName = "Model View: " + ModelFilter.Filter.VisibleServiceCase.Name;
                    break;
                case GraphicMode.MemberGraph:
                    ClippedImageName = "Member Graph: " + MemberGraphFilter.Filter.MemberName;
                    break;
                case GraphicMode.Results:
                    if (ResultFilter.Filter.VisibleResultCase != null)
                    {
                        ClippedImageName = "Result View: " + ResultFilter.Filter.VisibleResultCase.FullName;
                    }
                    else
                    {
                        ClippedImageName = "Result View";
                    }
                    break;
                case GraphicMode.Design:
                    ClippedImageName = "Design View";
                    break;
                case GraphicMode.ReportView:
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a print-resolution picture of the viewport in two layers. The rest of the
        /// controller's visual tree is rendered first, with the 3D surface hidden, and the 3D
        /// snapshot is drawn over it. The wait cursor is shown during the work, and the previous
        /// cursor is put back on the normal path.
        /// </summary>
        public RenderTargetBitmap getDXViewBitmap(double? dpiOverride = null) {
            var atWait = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            RenderTargetBitmap bitmap = null;
            BitmapSource _bitmap = null;

            try
            {                
                var dpi = dpiOverride ?? UserPreferences.GraphicPrintResolution.DoubleValue;
                // Pixel scale against the 96 dpi WPF unit: at 300 dpi the factor is 3.125, so an
                // 800 by 600 viewport yields a 2500 by 1875 target bitmap.
                var factor = dpi / 96.0;

                _bitmap = mGraphicController.mDXViewportView.RenderToBitmap(
                    (int)mGraphicController.ActualWidth, (int)mGraphicController.ActualHeight,
                    -1,
                    dpi, dpi);

                bitmap = new RenderTargetBitmap(
                    (int)(mGraphicController.ActualWidth * factor),
                    (int)(mGraphicController.ActualHeight * factor),
                    dpi, dpi,
                    PixelFormats.Pbgra32);
            }
            catch
            {
                // If rendering at the chosen dpi throws, it retries once at 96 dpi with a 1:1
                // pixel size. If that also throws, only the control snapshot is taken and the
                // target bitmap stays null, so the snapshot is returned as it is.
                try
                {
                    _bitmap = mGraphicController.mDXViewportView.RenderToBitmap(
                        (int)mGraphicController.ActualWidth, (int)mGraphicController.ActualHeight,
                        -1,
                        96, 96);

                    bitmap = new RenderTargetBitmap(
                        (int)mGraphicController.ActualWidth,
                        (int)mGraphicController.ActualHeight,
                        96, 96,
                        PixelFormats.Pbgra32);
                }
                catch
                {
                    _bitmap = getControlBitmap(ActiveGraphicView);                    
                }
            }

            // A null target means both render attempts threw, and _bitmap then holds the plain
            // control capture.
            if (bitmap == null)
            {
                Mouse.OverrideCursor = atWait;
                return (RenderTargetBitmap)_bitmap;
            }
            // The 3D surface is hidden during this render so that only the controller's other
            // content goes into the target; the 3D image is added next.
            mGraphicController.mDXViewportView.Visibility = Visibility.Hidden;
            bitmap.Render(mGraphicController);
            mGraphicController.mDXViewportView.Visibility = Visibility.Visible;            

            Image image = new Image();
            image.Source = _bitmap;
            // Measuring with unbounded space lets the Image take its natural size from the
            // snapshot's pixel size and dpi. It is then arranged at that size at the origin, so it
            // covers the target from the top-left corner.
            image.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            image.Arrange(new Rect(0, 0, image.DesiredSize.Width, image.DesiredSize.Height));
            bitmap.Render(image);
            Mouse.OverrideCursor = atWait;

            return bitmap;
        }

        /// <summary>
        /// Renders any control at the preferred print resolution. The pixel size is taken from the
        /// shared viewport, not from the control, and rounded to the nearest pixel: at 150 dpi the
        /// factor is 1.5625, so a width of 801 gives 1251.5625 plus 0.5, which truncates to 1252.
        /// The bitmap dpi of 96 times the factor equals the preference dpi.
        /// </summary>
        private RenderTargetBitmap getControlBitmap(Control control)
        {
            var atWait = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            double factor = UserPreferences.GraphicPrintResolution.DoubleValue / 96.0;
            
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                (int)((mGraphicController.ActualWidth * factor) + 0.5),
                (int)((mGraphicController.ActualHeight * factor) + 0.5),
                96 * factor,
                96 * factor,
                PixelFormats.Pbgra32);
            bitmap.Render(control);

            Mouse.OverrideCursor = atWait;

            return bitmap;
        }

        /// <summary>
        /// Copies the active text report as delimited text. Only the selected table is copied when
        /// one is selected, and nothing happens when there is no active report.
        /// </summary>
        public void CopyTextToClipboard(char delimiter)
        {
            var report = VF.Controller.ActiveTextReport;

            if (report != null)
            {
                string text;
                if (report.SelectedTable != null)
                {
                    text = report.SelectedTable.AsDelimitedText(report, delimiter);
                }
                else
                {
                    text = report.AsDelimitedText(delimiter);
                }
                // Any clipboard exception is caught and ignored, so a failed copy leaves the
                // clipboard unchanged and gives no message.
                try
                {
                    Clipboard.SetText(text);
                } catch
                {

                }
            }
        }

        /// <summary>
        /// Reloads the model visuals from a reset visible case, then sets the case back to its
        /// earlier value. The visuals are therefore built with the reset case, while the filter
        /// ends up holding the case it had before.
        /// </summary>
        public void ResetUI()
        {
            if (mGraphicController.IsLoaded)
            {
                mGraphicController.InvalidateVisual();
            }
            else
            {
                // Before the viewport is loaded it cannot redraw, so a flag is set for it to load
                // all visuals later.
                mGraphicController.NeedLoadAllVisuals = true;
            }

            var visibleCase = ModelFilter.Filter.VisibleServiceCase;
            ModelFilter.Filter.ResetVisibleCase();
            // Going to tab 0 runs UpdateSelectedIndex, so the model view takes the viewport before
            // the reload.
            mTabControl.SelectedIndex = 0;

            if (mGraphicController.IsLoaded)
            {
                mGraphicController.LoadAllVisuals(false);
            }

            ModelFilter.Filter.VisibleServiceCase = visibleCase;
        }

        public bool HaveResults
        {
            get
            {
                return VF.Controller.Project.Results.Count() > 0;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return mTabControl.SelectedIndex;
            }
        }

        /// <summary>
        /// Runs on every tab change. It tells the viewport the new view type, makes the matching
        /// view adopt the shared viewport and switch layers, then broadcasts the new mode together
        /// with the previous one.
        /// </summary>
        public void UpdateSelectedIndex()
        {
            if (mGraphicController == null) { return; }

            // Read before any update, so the broadcast can carry the view type that was active
            // before this switch.
            var atViewType = BaseGraphics.ActiveViewType;

            mGraphicController.UpdateGraphicViewType(ActiveViewType);
            if (ActiveGraphicView != null)
            {
                // SelectedIndex has already changed, so this releases the view of the newly
                // selected tab (when it is a 3D tab) just before it adopts the viewport again.
                ActiveGraphicView.ReleaseView();
            }

            // Model is the fallback for an index outside 0 to 4. In that case no view adopts the
            // viewport, but Model is still broadcast.
            GraphicMode atMode = GraphicMode.Model;

            if (SelectedIndex == 0) // Model
            {
                atMode = GraphicMode.Model;
                mModelView.AdoptView();
                mGraphicController.UpdateLayers(GraphicMode.Model);
            }
            else if (SelectedIndex == 1) // Results
            {
                if (VF.Controller.Project.Results.Any())
                {
                    // The visible result case must be one of the project's results; if it is null
                    // or stale, the first result is used. With no results it is left unchanged.
                    if (ResultFilter.Filter.VisibleResultCase == null || !VF.Controller.Project.Results.Contains(ResultFilter.Filter.VisibleResultCase))
                    {
                        ResultFilter.Filter.VisibleResultCase = VF.Controller.Project.Results.First();
                    }
                }

                atMode = GraphicMode.Results;
                mResultView.AdoptView();
                mGraphicController.UpdateLayers(GraphicMode.Results);
            }
            else if (SelectedIndex == 2) // Design
            {
                atMode = GraphicMode.Design;
                mDesignView.AdoptView();
                mGraphicController.UpdateLayers(GraphicMode.Design);
            }
            else if (SelectedIndex == 3) // Report
            {
                // The report and member graph tabs do not use the 3D viewport, so only the mode is
                // set for them.
                atMode = GraphicMode.ReportView;
            }
            else if (SelectedIndex == 4) // Grade beam
            {
                atMode = GraphicMode.MemberGraph;
            }

            mBroadCaster(new ViewTypeChange(atMode, atViewType));
        }

        internal void ZoomWindowToAll()
        {
            mGraphicController.ZoomToVisibleExtents();
        }

        internal void ZoomToVisual(VFBaseVisual3D visual)
        {
            mGraphicController.ZoomToVisual(visual);
        }

        internal void ZoomWindow(double percentage)
        {
            mGraphicController.ZoomBy(percentage);
        }

        /// <summary>
        /// Does nothing on the report or member graph tabs, or when there is no item.
        /// </summary>
        internal void ZoomToObject(BaseData dataItem)
        {
            if (ActiveGraphicView != null && dataItem != null)
            {
                ActiveGraphicView.ZoomToObject(dataItem);
            }
        }

        internal void StartZoomBox()
        {
            if (ActiveGraphicView != null)
            {
                ActiveGraphicView.StartZoomBox();
            }
        }

        internal void Pan(double horizontalPercentage, double verticalPercentage)
        {
            mGraphicController.Pan(horizontalPercentage, verticalPercentage);
        }

        internal void Rotate(double leftRightPercentage, double topBottomPercentage)
        {
            mGraphicController.Rotate(leftRightPercentage, topBottomPercentage);
        }

        internal void Escape()
        {
            if (ActiveGraphicView != null)
            {
                ActiveGraphicView.Escape();
            }
        }

        /// <summary>
        /// Only tabs 0 to 2 have a 3D view; null for every other index is how callers tell that the
        /// viewport is not in use.
        /// </summary>
        public BaseView ActiveGraphicView
        {
            get
            {
                if (SelectedIndex == 0)
                {
                    return mModelView;
                }
                else if (SelectedIndex == 1)
                {
                    return mResultView;
                }
                else if (SelectedIndex == 2)
                {
                    return mDesignView;
                }
                else if (SelectedIndex == 3)
                {
                    return null;
                }
                else if (SelectedIndex == 4)
                {                    
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Maps the tab index to a mode. An index outside 0 to 4, such as -1 when no tab is
        /// selected, raises a debug assertion and falls back to Model.
        /// </summary>
        public GraphicMode ActiveViewType
        {
            get
            {
                if (SelectedIndex == 0)
                {
                    return GraphicMode.Model;
                }
                else if (SelectedIndex == 1)
                {
                    return GraphicMode.Results;
                }
                else if (SelectedIndex == 2)
                {
                    return GraphicMode.Design;
                }
                else if (SelectedIndex == 3)
                {
                    return GraphicMode.ReportView;
                }
                else if (SelectedIndex == 4)
                {
                    return GraphicMode.MemberGraph;
                }
                else
                {
                    Debugging.AssertCondition(false, "Bad tab");
                    return GraphicMode.Model;
                }
            }
        }

        /// <summary>
        /// Unlike ActiveGraphicView, this also returns the report and member graph controls.
        /// </summary>
        public UserControl ActiveView
        {
            get
            {
                if (SelectedIndex == 0)
                {
                    return mModelView;
                }
                else if (SelectedIndex == 1)
                {
                    return mResultView;
                }
                else if (SelectedIndex == 2)
                {
                    return mDesignView;
                }
                else if (SelectedIndex == 3)
                {
                    return mReportView;
                }
                else if (SelectedIndex == 4)
                {
                    return mMemberView;
                }

                return null;
            }
        }

        public MemberView MemberGraphView
        {
            get { return mMemberView; }
        }

        public GraphicsViewport GraphicController
        {
            get
            {
                return mGraphicController;
            }
        }

        public void PrintPreviewCurrentView()
        {
            PrintActiveView(false);
        }

        public void PrintCurrentView()
        {
            PrintActiveView(true);
        }

        /// <summary>
        /// For the report tab this only prints, through the report view's own printing, and preview
        /// requests do nothing. Every other tab is sent through the bitmap-based preview.
        /// </summary>
        private void PrintActiveView(bool justPrint)
        {
            if (SelectedIndex == 0)
            {
                // model
                SwitchToPrintPreview(mModelView, justPrint);
            }
            else if (SelectedIndex == 1)
            {
                // results                
                SwitchToPrintPreview(mResultView, justPrint);
            }
            else if (SelectedIndex == 2)
            {
                // design
                SwitchToPrintPreview(mDesignView, justPrint);
            }
            else if (SelectedIndex == 3)
            {
                // report                
                if (justPrint)
                {
                    mReportView.Print();
                }
            }
            else if (SelectedIndex == 4)
            {
                // member graph
                SwitchToPrintPreview(mMemberView, justPrint);
            }
            else
            {
                // don't know
                Debugging.AssertCondition(false, "Add a new view type?");
            }
        }

        /// <summary>
        /// 3D views use the composite viewport capture, and any other control is rendered directly.
        /// The result is then handed to the main window, which is assumed to be a MainWindow.
        /// </summary>
        public void SwitchToPrintPreview(UserControl control, bool justPrint)
        {
            RenderTargetBitmap bitmap = null;
            if (control is BaseView)
            {
                bitmap = getDXViewBitmap();
            }
            else
            {
                bitmap = getControlBitmap(control);
            }

            ((MainWindow)Application.Current.MainWindow).SwitchToPrintPreview(bitmap, justPrint);
        }

        /// <summary>
        /// Builds the pictures for a full report, keyed by the report table type each belongs to;
        /// each value is a sequence of one or two images. The model image is always present. Design
        /// images are added only when design is done and the Design group was requested, and the
        /// filters, tab and title block are put back afterwards.
        /// </summary>
        public Dictionary<Type, IEnumerable<BitmapSource>> GetFullReportImages(IEnumerable<TableGroup> groups)
        {

            var pictures = new Dictionary<Type, IEnumerable<BitmapSource>>();

            ZoomWindowToAll();
            // The preferred zoom factor is applied after zooming to everything, and the title
            // block is moved before the capture and restored right after.
            ZoomWindow(Preferences.GraphicZoomFactor.DoubleValue);
            GraphicController.MoveTitleBlockForPrinting(null, 16);
            var modelImage = GetFullModelImage();
            GraphicController.RestoreTitleBlock();
            pictures.Add(typeof(FullReport), modelImage.SequenceOne());            

            if (VF.Controller.Project.IsDesignDone && groups.Contains(TableGroup.Design))
            {
                // The three global filters and the tab are copied here because GetDesignImage
                // replaces the design filter and changes the tab; they are restored together at
                // the end.
                var filter = new DesignFilter(DesignFilter.Filter);
                var resultFilter = new ResultFilter(ResultFilter.Filter);
                var modelFilter = new ModelFilter(ModelFilter.Filter);
                var tabIndex = mTabControl.SelectedIndex;

                // One filter object is changed step by step across all the design shots, so each
                // shot inherits every setting it does not change. For example, the Y shots keep
                // the Top layer and the ByPlates boundary set just before the X shots.
                var bearingFilter = new DesignFilter(DesignFilter.Filter);
                bearingFilter.ShowGradeBeams = false;
                bearingFilter.ShowLoads = false;
                bearingFilter.ShowModel = false;
                bearingFilter.ShowPiles = false;
                bearingFilter.ShowPlates = true;
                bearingFilter.ShowPlateUnityValue = false;
                bearingFilter.PlateResultType = DesignViewResult.BearingUnity;
                GraphicController.MoveTitleBlockForPrinting("Bearing Pressure Unity", 24);
                var bearingImage = GetDesignImage(bearingFilter);
                pictures.Add(typeof(BearingDesignTable), bearingImage.SequenceOne());


                bearingFilter.PlateResultType = DesignViewResult.ShearFactor;
                // The shear title is set even when no shear image is taken, and the next capture
                // sets its own title anyway.
                GraphicController.MoveTitleBlockForPrinting("Shear Unity", 24);
                // The shear picture is added only if some design plate has at least one shear
                // check. With one layer plus shear the dictionary ends with 5 entries, and with
                // top and bottom layers plus shear it ends with 7.
                if (VF.Controller.Project.Design.DesignPlates.Any(dp => dp.Check.ShearChecks.Any()))
                {
                    var shearImage = GetDesignImage(bearingFilter);
                    pictures.Add(typeof(SlabShearDesignTable), shearImage.SequenceOne());
                }

                if (VF.Controller.Project.UseOneLayer)
                {
                    bearingFilter.PlateResultType = DesignViewResult.SteelSuggested;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    bearingFilter.PlateReinforcingLayer = DesignFilter.ETReinforcingLayer.Top;
                    bearingFilter.PlatePatternBoundary = ReinforcingPatternBoundary.ByPlates;
                    GraphicController.MoveTitleBlockForPrinting("Suggested X Reinforcing", 24);
                    var suggestedXImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Suggested Y Reinforcing", 24);
                    var suggestedYImage = GetDesignImage(bearingFilter);

                    bearingFilter.PlateResultType = DesignViewResult.SteelRequired;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    GraphicController.MoveTitleBlockForPrinting("Required X Reinforcing", 24);
                    var requiredXImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Required Y Reinforcing", 24);
                    var requiredYImage = GetDesignImage(bearingFilter);

                    // Each direction gets a pair ordered suggested then required.
                    pictures.Add(typeof(SlabSingleXFlexureDesignTable), new[] { suggestedXImage, requiredXImage }.Enumerate());
                    pictures.Add(typeof(SlabSingleYFlexureDesignTable), new[] { suggestedYImage, requiredYImage }.Enumerate());
                }
                else
                {
                    bearingFilter.PlateResultType = DesignViewResult.SteelSuggested;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    bearingFilter.PlateReinforcingLayer = DesignFilter.ETReinforcingLayer.Top;
                    bearingFilter.PlatePatternBoundary = ReinforcingPatternBoundary.ByPlates;
                    GraphicController.MoveTitleBlockForPrinting("Suggested Top X Reinforcing", 24);
                    var suggestedXTopImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Suggested Top Y Reinforcing", 24);
                    var suggestedYTopImage = GetDesignImage(bearingFilter);

                    bearingFilter.PlateResultType = DesignViewResult.SteelRequired;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    GraphicController.MoveTitleBlockForPrinting("Required Top X Reinforcing", 24);
                    var requiredXTopImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Required Top Y Reinforcing", 24);
                    var requiredYTopImage = GetDesignImage(bearingFilter);

                    pictures.Add(typeof(SlabTopXFlexureDesignTable), new[] { suggestedXTopImage, requiredXTopImage }.Enumerate());
                    pictures.Add(typeof(SlabTopYFlexureDesignTable), new[] { suggestedYTopImage, requiredYTopImage }.Enumerate());

                    // The bottom-layer pass repeats the top-layer sequence with only the layer
                    // changed; the boundary is still ByPlates from the top pass.
                    bearingFilter.PlateResultType = DesignViewResult.SteelSuggested;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    bearingFilter.PlateReinforcingLayer = DesignFilter.ETReinforcingLayer.Bottom;
                    GraphicController.MoveTitleBlockForPrinting("Suggested Bottom X Reinforcing", 24);
                    var suggestedXBottomImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Suggested Bottom Y Reinforcing", 24);
                    var suggestedYBottomImage = GetDesignImage(bearingFilter);

                    bearingFilter.PlateResultType = DesignViewResult.SteelRequired;
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.X;
                    GraphicController.MoveTitleBlockForPrinting("Required Bottom X Reinforcing", 24);
                    var requiredXBottomImage = GetDesignImage(bearingFilter);
                    bearingFilter.PlateReinforcingDirection = DesignFilter.ETReinforcingDirection.Y;
                    GraphicController.MoveTitleBlockForPrinting("Required Bottom Y Reinforcing", 24);
                    var requiredYBottomImage = GetDesignImage(bearingFilter);

                    pictures.Add(typeof(SlabBottomXFlexureDesignTable), new[] { suggestedXBottomImage, requiredXBottomImage }.Enumerate());
                    pictures.Add(typeof(SlabBottomYFlexureDesignTable), new[] { suggestedYBottomImage, requiredYBottomImage }.Enumerate());
                }

                DesignFilter.ReplaceFilter(filter);
                ModelFilter.ReplaceFilter(modelFilter);
                ResultFilter.ReplaceFilter(resultFilter);
                // Visuals are rebuilt with the restored filters before going back to the earlier
                // tab, so the view does not keep the last design shot's settings.
                mGraphicController.LoadAllVisuals(false);
                mTabControl.SelectedIndex = tabIndex;
                GraphicController.RestoreTitleBlock();
            }

            return pictures;
        }

        /// <summary>
        /// When tables are given, a new system report built from them is created through the
        /// controller; with null or none, the current report is only shown again. Tab 3 is selected
        /// both before and after the report is generated, so the report tab is the one selected
        /// when the method returns.
        /// </summary>
        public void SwitchToReport(IReadOnlyList<IReportTable> useThese)
        {
            if (useThese != null && useThese.Count > 0)
            {
                var report = new TextReport(VF.Controller.Project, ReportStatus.SystemReport);
                foreach (var table in useThese)
                {
                    report.AddTable(table);
                }
                VF.Controller.CreateReport(report);
            }
            mTabControl.SelectedIndex = 3;
            mReportView.GenerateReport();
            mTabControl.SelectedIndex = 3;
        }

        public void SwitchToResultsView()
        {
            mTabControl.SelectedIndex = 1;
        }

        public void SwitchToDesignView()
        {
            mTabControl.SelectedIndex = 2;
        }

        /// <summary>
        /// Records the mouse position, then refills this control's context menu with the active 3D
        /// view's items. If the view has no menu, the previous items stay; on non-3D tabs the menu
        /// is emptied.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenuLocation = Mouse.GetPosition(ActiveGraphicView);

            if (ActiveGraphicView != null && ActiveGraphicView.GetContextMenu != null)
            {
                // Cancelling the view's current interaction first keeps an unfinished operation
                // from running on while the menu is in use.
                Escape();

                var menu = ContextMenu;
                menu.Items.Clear();

                foreach (var item in ActiveGraphicView.GetContextMenu)
                {
                    menu.Items.Add(item);
                }

                ContextMenu.IsOpen = true;
                ContextMenu.StaysOpen = true;
            }
            else if (ActiveGraphicView == null)
            {
                ContextMenu.Items.Clear();
            }
        }

        /// <summary>
        /// Always returns the same list, cleared and refilled on each read, with a Help item
        /// followed by a separator. A caller that keeps the list will see it change on the next
        /// read.
        /// </summary>
        public List<FrameworkElement> GetContextMenu
        {
            get
            {
                mContextMenuItems.Clear();
                int spot = 0;

                MenuItem item = new MenuItem() { Command = UICommands.Help };
                mContextMenuItems.Insert(spot++, item);

                mContextMenuItems.Insert(spot++, new Separator());

                return mContextMenuItems;
            }
        }

        public ModelView ModelView
        {
            get { return mModelView; }
        }

        /// <summary>
        /// Appends to the list filled by GetContextMenu, so it only has effect when called after
        /// that getter within the same build.
        /// </summary>
        protected void AddToMenuIfAvailable(RoutedUICommand command)
        {
            MenuItem item = new MenuItem() { Command = command };
            mContextMenuItems.Add(item);
        }
    }
}
