/*
 * Shows an inspector over report filter settings, together with a control listing the report's
 * included tables. Each change it is told about refreshes the filter's state, redraws the
 * inspector and passes the change on, but only while a project is open.
 */
using IXRARIX.UI.Inspector;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for ReportFilterInspector.xaml
    /// </summary>
    public partial class ReportFilterInspector : UserControl
    {
        private readonly UIReportFilter mFilter;
        public ReportFilterInspector()
        {
            InitializeComponent();

            mFilter = new UIReportFilter();
            mReportFilterInspector.Inspector = new SingleInspector(mFilter);
        }

        /// <summary>
        /// The filter reloads its values before the inspector redraws, so the redraw shows current
        /// data.
        /// </summary>
        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                mFilter.OnChange();
                mReportFilterInspector.Inspector.Refresh();
                mIncludedTablesControl.OnChange(change);
            }
        }
    }
}
