/*
 * Exposes main-window actions to scripts: picking materials and sections through dialogs, reading
 * a status line, exporting the report, capturing the 3D view and choosing the visible result case.
 * Most members hand straight off to the parent window, its tabbed frame or the global model and
 * result filters. The pick methods return null when the dialog call itself returns null, so
 * callers must check for it. SetVisRC is the one asynchronous member; it yields to the window's
 * dispatcher so that its changes are drawn before the returned task completes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Dialogs.Shapes;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.Data.Report;
using System.Windows.Media.Imaging;

namespace IXRARIX.VisualFoundation.Controls
{
    public class ScriptUI : IScriptUI
    {
        private readonly MainWindow mParent;
        public ScriptUI(MainWindow parent)
        {
            mParent = parent;
        }
        public void ZoomToObject(BaseData data)
        {
            mParent.ZoomToObject(data);
        }
        /// <summary>
        /// Passes null as the starting selection and returns the chosen concrete's path.
        /// </summary>
        public string PickConcrete()
        {
            var dialog = MaterialDialog.ShowConcrete(null);
            return dialog?.Path;
        }

        public string PickMaterial()
        {
            var dialog = MaterialDialog.Show((Material)null);
            return dialog?.Path;
        }

        public string PickDatabaseSection()
        {
            var dialog = ShapeDialog.Show((DB_Base)null);
            return dialog?.SectionName;
        }

        public string PickParametricSection()
        {
            var dialog = ParametricDialog.ShowShapeDialog(null);
            return dialog?.SectionName;
        }
        public LoadCase VisibleCase()
        {
            return ModelFilter.Filter.VisibleServiceCase;
        }
        /// <summary>
        /// Finds the first non-separator status item whose text contains the title, ignoring case,
        /// and maps its type to -1 for failure, 1 for warning and 2 for okay. A blank title, no
        /// match or any other type gives 0. For example, "load" would match an okay item reading
        /// "Loads Applied" and return 2.
        /// </summary>
        public int GetStatus(string itemTitle)
        {
            if (string.IsNullOrWhiteSpace(itemTitle))
                return 0;
            string lowT = itemTitle.ToLower();
            var si = mParent.ProjectStatus.Items.FirstOrDefault(i => i.StatusType != StatusType.Seperator && i.StatusText.ToLower().Contains(lowT));
            if (si == null) return 0;
            switch (si.StatusType)
            {
                case StatusType.Failure: return -1;
                case StatusType.Warning: return 1;
                case StatusType.Okay:    return 2;
                default:                 return 0;
            }
        }
        public string ExportReport(string path)
        {
            return mParent.TabbedWindowFrame.mReportView.SaveAsPDF(path);
        }

        /// <summary>
        /// Any failure while capturing or casting the bitmap gives null rather than an exception.
        /// </summary>
        public GraphicTable GetCurrentGraphic(string title)
        {
            try
            {
                return new GraphicTable(title, (BitmapSource)mParent.TabbedWindowFrame.getDXViewBitmap(), TableWidthType.Full);
            }
            catch { return null; }
        }
        /// <summary>
        /// Each awaited empty action at SystemIdle priority finishes only after the dispatcher has
        /// handled all higher-priority work, such as layout and rendering. The first lets the
        /// results view finish appearing before the case is set. The second lets the new case be
        /// drawn before the task completes.
        /// </summary>
        public async Task SetVisRC(ResultCase rc)
        {
            this.mParent.TabbedWindowFrame.SwitchToResultsView();
            await mParent.Dispatcher.BeginInvoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.SystemIdle);

            ResultFilter.Filter.VisibleResultCase = rc;

            await mParent.Dispatcher.BeginInvoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.SystemIdle);
        }
    }
}
