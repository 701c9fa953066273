using System.Windows;
using IXRARIX.UI.Controls;


namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// Interaction logic for LoadCombinationDialog.xaml
    /// </summary>
    public partial class LoadCombinationDialog : Window
    {
        public LoadCombinationDialog()
        {
            InitializeComponent();
            LoadCombinationTab.Setup();
            // Subscribed after Setup, so the equation refresh only runs on later visibility
            // changes.
            this.LoadCombinationTab.IsVisibleChanged += LoadCombinationTabChange;
            ServiceCaseTab.Setup();
        }
        /// <summary>
        /// Reset textbox text when the tab is re-loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadCombinationTabChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes only when the tab becomes visible while not yet loaded, i.e. when it is
            // shown again after a tab switch.
            if(!this.LoadCombinationTab.IsLoaded && (bool)e.NewValue)
                this.LoadCombinationTab.RefreshEquations();
        }


        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
