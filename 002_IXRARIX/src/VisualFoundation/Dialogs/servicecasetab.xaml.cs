/*
 * Lists the open project's service cases in a data grid and lets the user create, edit, delete and
 * make pattern copies of them. Cases is a filtered copy of the project's list, rebuilt by
 * UpdateCaseList after each change. Setup has to run before anything shows, because the
 * constructor leaves the list empty. The current selection sets the button states through
 * CanDelete, CanModify and CanCreatePatterns, and the click handlers check the same rules again.
 * Only user-defined cases can be deleted or modified, and pattern copies are made only from a
 * single case that is not user-defined.
 */
using IXRARIX.Data.Load;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static IXRARIX.Data.Management.Controller<IXRARIX.VisualFoundation.Data.Project, IXRARIX.VisualFoundation.Data.Change>;
using static IXRARIX.VisualFoundation.Management.VF;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    ///     Interaction logic for ServiceCase.xaml
    /// </summary>
    public partial class ServiceCaseTab : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Grid source holding the visible subset of Controller.Project.ServiceCases. It is cleared
        /// and refilled in place, so the binding set in the constructor stays valid.
        /// </summary>
        public ObservableCollection<IServiceCase> Cases { get; private set; }

        public ServiceCaseTab()
        {
            InitializeComponent();
            Cases = new ObservableCollection<IServiceCase>();
            ServiceCaseDataGrid.ItemsSource = Cases;
            // Nothing is selected yet, so every selection-dependent control starts disabled. The
            // pattern count defaults to 3.
            ShowEmpty.IsChecked = false;
            ShowEmpty.IsEnabled = true;
            Delete.IsEnabled = false;
            Modify.IsEnabled = false;
            CreatePatternCases.IsEnabled = false;
            PatternCount.Text = "3";
            PatternCount.IsEnabled = false;
        }

        public void Setup()
        {
            UpdateCaseList();
        }

        private void ServiceCaseGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the bubbling SelectionChanged as handled when rows are selected, so enclosing
            // controls don't react to grid selection. With an empty selection the event is left to
            // bubble.
            if (ServiceCaseDataGrid.SelectedItems.Count > 0) e.Handled = true;
            Delete.IsEnabled = CanDelete;
            Modify.IsEnabled = CanModify;
            CreatePatternCases.IsEnabled = CanCreatePatterns;
            PatternCount.IsEnabled = CanCreatePatterns;
        }

        public bool CanDelete => GetSelectedUserDefinedCases().Any();

        /// <summary>
        /// Needs exactly one selected case, and it must be user-defined. Selecting one user-defined
        /// row together with one internal row gives false.
        /// </summary>
        public bool CanModify => !GetSelectedInternalCases().Any() && GetSelectedUserDefinedCases().Count() == 1;

        public bool CanCreatePatterns
        {
            get
            {
                // A multi-row selection, or a single user-defined case, disables pattern creation.
                if (ServiceCaseDataGrid.SelectedItems.Count != 1) return false;
                if (((ServiceCase)ServiceCaseDataGrid.SelectedItems[0]).IsUserDefined) return false;
                return true;
            }
        }

        private void UpdateCaseList()
        {
            // With no project open, the grid keeps whatever it last showed.
            if (Controller.IsProjectOpen)
            {
                Cases.Clear();
                // A case is listed when Show Empty is ticked, when it is not empty, or when it is
                // user-defined, so empty user-defined cases always stay visible.
                foreach (ServiceCase sc in Controller.Project.ServiceCases)
                    if (ShowEmpty.IsChecked.Value || !sc.IsEmpty || sc.IsUserDefined)
                        Cases.Add(sc);
            }
        }

        private void ShowEmpty_Click(object sender, RoutedEventArgs e)
        {
            UpdateCaseList();
        }

        private void CreateServiceCase_Click(object sender, RoutedEventArgs e)
        {
            // The new case starts as a Live_Loads case named with the project's next case name. On
            // OK the dialog exposes the result as CreatedCase.
            ServiceCase sc = new ServiceCase(Controller.Project.NextCaseName<ServiceCase>(), LoadSource.Live_Loads, false, true, true);
            ServiceCaseDialog dialog = new ServiceCaseDialog(sc, Window.GetWindow(this));

            if (dialog.ShowDialog() == true)
            {
                UpdateCaseList();
                // In the model view, the graphics filter switches to the newly created case.
                if (BaseGraphics.ActiveViewType == GraphicMode.Model)
                {
                    ModelFilter.Filter.VisibleServiceCase = dialog.CreatedCase;
                }
            }
        }

        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            if (CanModify)
            {
                object item = ServiceCaseDataGrid.SelectedItems[0];
                if (item is ServiceCase sc)
                {
                    ServiceCaseDialog dialog = new ServiceCaseDialog(sc, Window.GetWindow(this));
                    // The list is rebuilt whatever the dialog returns.
                    dialog.ShowDialog();
                    UpdateCaseList();
                }
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCases();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key takes the same path as the Delete button, so any internal cases in
            // the selection are ignored.
            if (e.Key == Key.Delete)
            {
                DeleteSelectedCases();
            }
        }

        private void DeleteSelectedCases()
        {
            // ToList fixes the set once, so the Any check and the removal work on the same cases
            // instead of re-reading SelectedItems.
            var toDel = GetSelectedUserDefinedCases().ToList();
            if (toDel.Any())
            {
                Controller.RemoveServiceCases(toDel);
                UpdateCaseList();
            }
        }

        private void ServiceCaseDataGrid_MouseUp(object sender, MouseButtonEventArgs args)
        {
            // A mouse-up landing on the grid's ScrollViewer, rather than on a row, clears the
            // selection.
            if (args.OriginalSource is ScrollViewer)
            {
                ServiceCaseDataGrid.UnselectAll();
            }
        }

        private void ServiceCaseDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (CanModify)
            {
                Modify_Click(sender, e);
            }
        }

        private void CreatePatternCases_Click(object sender, RoutedEventArgs e)
        {
            if (!CanCreatePatterns) return;

            int ct = 0;
            // Only counts from 1 to 100 are accepted. Non-numeric text or an out-of-range number
            // shows the warning instead.
            if (Int32.TryParse(PatternCount.Text, out ct) && (ct > 0 && ct <= 100))
            {
                ServiceCase sc = (ServiceCase)ServiceCaseDataGrid.SelectedItems[0];
                // id counts the copies created so far, and iCurrent is the next candidate pattern
                // ID.
                int id = 0;
                int iCurrent = 1;

                while (id < ct)
                {
                    string idName = sc.Name + " #" + iCurrent;
                    // An ID counts as taken only if a pattern case with the same load source
                    // already uses it. Example: with IDs 1 and 3 in use and a count of 3, the loop
                    // creates patterns 2, 4 and 5.
                    if (Controller.Project.LoadManager.ServiceCases.Where(c => c.LoadSource == sc.LoadSource).Any(c => c.IsLoadPattern && c.LoadPattern == iCurrent))
                    {
                        //this id is already taken, try the next
                        iCurrent++;
                    }
                    else
                    {
                        //find the next free
                        int offset = 0;
                        // Name clashes are checked across all cases, whatever their load source. A
                        // clash only raises the number in the name, so the pattern ID stays
                        // iCurrent while the name may show a higher number.
                        while (Controller.Project.LoadManager.ServiceCases.Any(c => c.Name == idName))
                        {
                            offset++;
                            idName = sc.Name + " #" + (iCurrent + offset);
                        }
                        ServiceCase newSC = new ServiceCase(idName, sc.LoadSource, false, true, true) { LoadPattern = iCurrent };
                        Controller.AddServiceCase(newSC);
                        id++;
                        iCurrent++;
                    }
                }

                UpdateCaseList();
            }
            else
            {
                MessageBox.Show("Please enter a valid number of pattern cases to create (1-100)", IXRARIX.Data.Management.Controller<IXRARIX.VisualFoundation.Data.Project, IXRARIX.VisualFoundation.Data.Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private IEnumerable<ServiceCase> GetSelectedUserDefinedCases()
        {
            return GetSelectedCases().Where(sc => sc.IsUserDefined);
        }

        private IEnumerable<ServiceCase> GetSelectedInternalCases()
        {
            // Except is a set difference, so it also drops duplicates.
            return GetSelectedCases().Except(GetSelectedUserDefinedCases());
        }

        private IEnumerable<ServiceCase> GetSelectedCases()
        {
            // OfType skips any selected row that isn't a ServiceCase.
            return ServiceCaseDataGrid.SelectedItems.OfType<ServiceCase>();
        }
    }
}
