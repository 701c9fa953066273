using IXRARIX.UI.Inspector;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Interaction logic for InspectorDialog.xaml
    /// </summary>
    public partial class InspectorDialog : Window
    {
        /// <summary>
        /// Constructor: Sets owner, self as DataContext, title and inspector.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="inspector"></param>
        public InspectorDialog(Window owner, string title, Inspector inspector)
        {
            // InitializeComponent runs first because mInspector exists only after the XAML loads.
            InitializeComponent();

            Owner = owner;
            DataContext = this;
            Title = title;
            // The caller builds the inspector; its edits go straight to the inspected item, so
            // Cancel only reports false and does not undo them.
            mInspector.Inspector = inspector;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        } // OKButton_Click()

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    } // InspectorDialog
} // IXRARIX.VisualFoundation.Dialogs
