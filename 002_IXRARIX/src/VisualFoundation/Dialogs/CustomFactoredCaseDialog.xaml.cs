/*
 * Lets the user create or edit a factored combination by giving each of the project's service
 * cases a factor. A grid of CaseAndFactor rows is built from the project's service cases. Each
 * factor edit rebuilds the working combination's case-to-factor map from the nonzero rows and
 * refreshes the inspector. On OK, any row with an error blocks the save. Otherwise the working
 * combination replaces the original (when rc.ID is above -1) or is added as a new one. If the
 * controller rejects it, the working combination and its rows are re-bound to the project's
 * current service case objects and the dialog stays open.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomFactoredCaseDialog.xaml
    /// </summary>
    public partial class CustomFactoredCaseDialog : Window
    {
        /// <summary>
        /// The combination being edited. It is null when rc.ID is -1 or lower, and that makes
        /// OKClick add a new combination instead of modifying one.
        /// </summary>
        private FactoredCombination mCase = null;
        private UIFactoredCombination mData;

        public CustomFactoredCaseDialog(FactoredCombination rc, Window owner)
        {
            this.DataContext = this;
            InitializeComponent();
            this.Owner = owner;
            Cases = new ObservableCollection<CaseAndFactor>();
            SetupCases(rc);
            this.FactoredCaseDataGrid.ItemsSource = Cases;

            mCase = rc.ID > -1 ? rc : null;
            // Edits go to a new FactoredCombination built from rc and wrapped for the inspector.
            // OKClick hands its WrappedCombination to the controller.
            this.mData = new UIFactoredCombination(new FactoredCombination(rc));
            this.mInspector.Inspector = new SingleInspector(mData);
        }

        /// <summary>
        /// Builds one row per project service case, in project order. A case that is not in rc gets
        /// factor 0. Each row is hooked to OnFactorChanged, so grid edits reach the working
        /// combination.
        /// </summary>
        private void SetupCases(FactoredCombination rc)
        {
            this.Cases.Clear();
            foreach (ServiceCase sc in VF.Controller.Project.ServiceCases)
            {
                double factor = 0;
                if (rc.CasesAndFactors.Keys.Contains(sc))
                {
                    factor = rc.CasesAndFactors[sc];
                }
                CaseAndFactor cf = new CaseAndFactor(sc, factor);
                cf.PropertyChanged += OnFactorChanged;
                Cases.Add(cf);
            }
        }


        public ObservableCollection<CaseAndFactor> Cases { get; private set; }
        /// <summary>
        /// Rebuilds the whole map instead of patching one entry. Only rows whose factor
        /// DoubleUtility.IsZero rejects are added, so setting a row to 0 drops that case from the
        /// combination. Negative factors are still added; their error only blocks OK.
        /// </summary>
        private void OnFactorChanged(object sender, EventArgs e)
        {
            this.mData.WrappedCombination.CasesAndFactors.Clear();
            foreach (CaseAndFactor caf in Cases)
            {
                if (!DoubleUtility.IsZero(caf.Factor))
                {
                    this.mData.WrappedCombination.AddServiceCase(caf.Case, caf.Factor);
                }
            }
            this.mInspector.Inspector.Refresh();
        }
        private void OKClick(object sender, RoutedEventArgs e)
        {
            // Error is non-null only for a negative factor, so a single negative row stops the
            // save.
            if (Cases.Any(c => c.Error != null))
            {
                MessageBox.Show("Please correct the highlighted errors.", Controller<Project, Change>.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            if (mCase != null)
            {
                if (VF.Controller.ModifyCustomCombinations(ModificationSet.Create(this.mCase, this.mData.WrappedCombination)))
                {
                    this.DialogResult = true;
                    return;
                }
            }
            else
            {
                if (VF.Controller.AddCustomCombination(mData.WrappedCombination))
                {
                    this.DialogResult = true;
                    return;
                }
            }

            //reset
            if (mCase != null)
            { //still have old references
                // Looks the original up again by ID in the project's current list. If none
                // matches, mCase becomes null and the next OK adds the combination instead of
                // modifying it.
                this.mCase = VF.Controller.Project.LoadManager.FactoredCombinations.FirstOrDefault(rc => rc.ID == mCase.ID);
            }
            // Keys are reduced to service case IDs so each one can be re-resolved to the project's
            // current ServiceCase object. Single throws if an ID is missing or appears more than
            // once.
            var currentSetup = mData.WrappedCombination.CasesAndFactors.ToDictionary(p => p.Key.ID, p => p.Value);
            mData.WrappedCombination.CasesAndFactors.Clear();
            foreach (var pair in currentSetup)
            {
                var sc = VF.Controller.Project.ServiceCases.Single(c => c.ID == pair.Key);
                mData.WrappedCombination.AddServiceCase(sc, pair.Value);
            }
            // Rebuilds the grid rows from the re-bound combination, so later edits start from its
            // current factors.
            this.SetupCases(mData.WrappedCombination);
            this.mInspector.Inspector.Refresh();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// One grid row. IDataErrorInfo flags a negative Factor, and Error repeats the Factor check
        /// so OKClick can test rows without the binding.
        /// </summary>
        public class CaseAndFactor: INotifyPropertyChanged, IDataErrorInfo
        {
            private ServiceCase mCase;
            private double mFactor;
            
            public CaseAndFactor(ServiceCase sc, double factor)
            {
                this.mCase = sc;
                this.mFactor = factor;
            }

            public string CaseName { get { return mCase.Name; } }

            public double Factor
            {
                get { return mFactor; }
                set
                {
                    mFactor = value;
                    // Raises the event under the name "Factor" only, because Factor is the one
                    // property that changes.
                    OnPropertyChanged();
                }
            }

            public ServiceCase Case
            {
                get { return this.mCase; }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged()
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs("Factor"));
            }

            public string Error
            {
                get { return this["Factor"]; }
            }

            public string this[string columnName]
            {
                get {
                    if (columnName == "Factor")
                    {
                        // Zero passes. For example, -1.5 returns the message and 0 returns null.
                        if (this.mFactor < 0)
                            return "Please enter a positive value";
                    }
                    return null;
                }
            }
        }
    }
}
