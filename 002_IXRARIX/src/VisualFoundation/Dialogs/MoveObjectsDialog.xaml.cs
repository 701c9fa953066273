using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.UI.Inspector;
using VF = IXRARIX.VisualFoundation.Management.VF;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// The dialog box for moving model geometry
    /// </summary>
    public partial class MoveObjectsDialog : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">The main window</param>
        public MoveObjectsDialog(Window owner)
        {
            this.DataContext = this;
            Owner = owner;
            InitializeComponent();
        }

        /// <summary>
        /// Loaded event handler: creates a MoveData utility object and attaches to the inspector.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">unused EventArgs</param>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A node is passed only when exactly one named point is selected; none or several
            // gives the default MoveData.
            var selectedNode = SingleMovePoint();
            mMoveData = selectedNode != null ? new MoveData(selectedNode) : new MoveData();

            // The inspector is attached on Loaded, not in the constructor, so the selection is
            // read when the dialog appears.
            mInspector.Inspector = new SingleInspector(mMoveData);
        } // OnLoaded()

        /// <summary>
        /// Determines the single point to move the origin to.
        /// </summary>
        /// <returns>the point to move the origin to</returns>
        public IPoint3D SingleMovePoint()
        {
            // The list is built once so Count and the index look at the same filtered snapshot.
            return VF.Controller.Project.GetNamedPoints()
                .Where(o => o.IsSelected)
                .ToList()
                .Map(selected => selected.Count != 1 ? null : selected[0] );
        }

        /// <summary>
        /// Handler for OK button click - checks for valid selection, user may get a dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // A failed check leaves the dialog open and does not set DialogResult, so the user can
            // correct the distances.
            string isValidMessage = mMoveData.IsValid();
            if (isValidMessage != null)
            {
                MessageBox.Show(isValidMessage, Controller<VisualFoundation.Data.Project, VisualFoundation.Data.Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Cancels dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Gets the underlying UIObject data from which to get values for the move.
        /// We don't want to expose the inspector outside of this dialog.
        /// </summary>
        public MoveData Data
        {
            // This is null until OnLoaded has run.
            get { return mMoveData; }
        }
        private MoveData mMoveData;
    } // MoveObjectsDialog
} // IXRARIX.VisualFoundation.Dialogs
