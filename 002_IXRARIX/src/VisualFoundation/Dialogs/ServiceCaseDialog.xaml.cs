/*
 * Creates or edits one service case through an inspector bound to a UIServiceCase wrapper around
 * the passed case. The original ID is kept, and on OK the dialog searches the project's load
 * manager for it. If the case is found, the controller modifies it; otherwise the wrapped case is
 * added as new. Inspector errors block saving, and a save the controller rejects leaves the dialog
 * open.
 */
using IXRARIX.Data.Management;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Interaction logic for ServiceCaseDialog.xaml
    /// </summary>
    public partial class ServiceCaseDialog : Window
    {
        private UIServiceCase mData;
        /// <summary>
        /// Stored as an ID rather than a reference, so OKClick finds whatever object the project
        /// currently holds for this case.
        /// </summary>
        private readonly int mOriginalID;
        public ServiceCaseDialog(ServiceCase rc, Window owner)
        {
            this.DataContext = this;
            this.Owner = owner;
            InitializeComponent();

            mData = new UIServiceCase(rc);
            mOriginalID = rc.ID;
            
            mInspector.Inspector = new SCInspector(mData);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Gives the name column three fifths of the inspector width; for example, 500 wide
            // gives 300.
            mInspector.NameWidth = 3 * mInspector.ActualWidth / 5;
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            if (this.mInspector.ErrorList != null && this.mInspector.ErrorList.Count > 0)
            {
                string errorMessage = "Please correct these errors:";
                foreach (string error in this.mInspector.ErrorList)
                    errorMessage += "\n  " + error;
                MessageBox.Show(errorMessage, Controller<Project, Change>.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            ServiceCase originalCopy = VF.Controller.Project.LoadManager.ServiceCases.FirstOrDefault(s => s.ID == mOriginalID);
            bool success;
            // Finding no case with the original ID sends the save down the add path.
            if (originalCopy != null)
                success = VF.Controller.ModifyServiceCase(originalCopy, this.mData.WrappedCase);
            else
                success = VF.Controller.AddServiceCase(this.mData.WrappedCase);
            // On failure neither DialogResult nor Close is set, so the user can correct the values
            // and retry.
            if (!success)
                return;

            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Returns the wrapped case, which SCInspector may have swapped for a chosen template.
        /// </summary>
        public ServiceCase CreatedCase
        {
            get { return mData.WrappedCase; }
        }
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private class SCInspector : SingleInspector
        {
            private readonly UIServiceCase mCase;

            public SCInspector(UIServiceCase uiCase) : base(uiCase)
            {
                this.mCase = uiCase;
            }
            /// <summary>
            /// When a template has been picked, the wrapped case is replaced by it and the
            /// templates are cleared before the base handling runs. That makes the inspector and
            /// OKClick work with the template's values.
            /// </summary>
            public override void OnObjectsModified()
            {
                if (this.mCase.Template != null)
                {
                    this.mCase.WrappedCase = this.mCase.Template;
                    this.mCase.ClearTemplates();
                }
                base.OnObjectsModified();
            }
        }
    }
    
}
