using IXRARIX.UI.Inspector;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Lets user choose rotation mode.
    /// </summary>
    public partial class RotateDialog : Window
    {
        /// <summary>
        /// Constructor: Sets DataContext to self and initializes the window components.
        /// </summary>
        /// <param name="owner">Owning window - should be main window of program</param>
        public RotateDialog(Window owner)
        {
            DataContext = this;
            Owner = owner;
            InitializeComponent();
        }

        private Rotator mRotateData;

        /// <summary>
        /// Loaded event handler: creates a Rotator utility object and attaches to the inspector.
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">unused EventArgs</param>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Rotator is built when the window loads and reads the selection and named points
            // at that moment.
            mRotateData = new Rotator();
            mInspector.Inspector = new SingleInspector(mRotateData);
        } // OnLoaded()

        /// <summary>
        /// Event handler for OK button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            string isValidMessage = mRotateData.IsValid();
            if (isValidMessage != null)
            {
                // IsValid always returns null here, so OK always closes the dialog with a result
                // of true.
                MessageBox.Show(isValidMessage, IXRARIX.Data.Management.Controller<Data.Project, Data.Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DialogResult = true;
            Close();
        } // OnOK(1)

        /// <summary>
        /// Event handler for cancel button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        } // Cancel

        public Core.Interfaces.IPoint3D AboutPoint
        {
            // The point depends on CenterType: the chosen named point for Node, or the typed point
            // for SpecifyPoint.
            get { return mRotateData.CenterPoint; }
        }

        public double Angle
        {
            // The angle is handed on exactly as entered in the inspector.
            get { return mRotateData.RotationAngle; }
        }

        public bool OnlySelected
        {
            get { return mRotateData.Method == Rotator.RotationMethod.SelectedItems; }
        }
    } // class RotateDialog
} // IXRARIX.VisualFoundation.Dialogs namespace
