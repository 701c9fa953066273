/*
 * Drives the start page: it lists recent files and example projects, stores whether the page shows
 * at startup, and turns button and list picks into calls on VF.Controller. The control is its own
 * DataContext and exposes two observable collections. The example list is built once in the
 * constructor, while the recent list and the example buttons are refilled on every Loaded. List
 * picks and example buttons hand a file path to OpenProject. The new-shape buttons share
 * AddBoundaryToProject, which calls NewProject, runs a shape callback, selects the first Area and
 * zooms the main window.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using IXRARIX.Data;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for StartupScreen.xaml
    /// </summary>
    public partial class StartupScreen : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept as one instance for the control's life; refills clear and re-add items so bindings
        /// keep watching the same collection.
        /// </summary>
        private readonly ObservableCollection<RecentFileItem> recentFiles;
        private readonly ObservableCollection<RecentFileItem> exampleFiles;
        private bool? checkBoxDataValue;

        public StartupScreen()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties.
            DataContext = this;

            recentFiles = new ObservableCollection<RecentFileItem>();
            // Built before InitializeComponent so ExampleFileList is never null when bindings
            // first read it.
            exampleFiles = SetupExampleFiles();

            InitializeComponent();

            Loaded += StartupScreen_Loaded;
        }

        public ObservableCollection<RecentFileItem> RecentFileList => recentFiles;
        public ObservableCollection<RecentFileItem> ExampleFileList => exampleFiles;

        /// <summary>
        /// The setter raises no change notification, so code that assigns it calls
        /// OnPropertyChanged itself, as the Loaded handler does.
        /// </summary>
        public bool? ShowStartupScreenPreference
        {
            get => checkBoxDataValue;
            set
            {
                checkBoxDataValue = value;
            }
        }

        /// <summary>
        /// Loaded can fire more than once in WPF, so each step here rebuilds its content rather
        /// than appending to it.
        /// </summary>
        private void StartupScreen_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowStartupScreenPreference = Preferences.ShowStartupScreen.BoolValue;
            OnPropertyChanged(nameof(ShowStartupScreenPreference));
            UpdateRecentFileList();
            SetupExampleProjects();
        }

        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            var file = listBox?.SelectedItem as RecentFileItem;
            if (file != null)
            {
                VF.Controller.OpenProject(file.FilePath, false, true, true);
                // Clearing the selection lets the same file be picked again; the SelectionChanged
                // this raises has no RecentFileItem selected and falls out at the null check.
                listBox.SelectedItem = null;
            }
        }

        private void CheckBox_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            // An indeterminate (null) check state leaves the stored preference unchanged.
            if (cb != null && cb.IsChecked.HasValue)
            {
                Preferences.ShowStartupScreen.BoolValue = cb.IsChecked.Value;
            }
        }

        private void BrowseButtonClick(object? sender, System.Windows.RoutedEventArgs e) => VF.Controller.OpenProject(null, false, true, true);
        /// <summary>
        /// The callback adds nothing, so the new project starts without a boundary.
        /// </summary>
        private void BlankButtonClick(object? sender, System.Windows.RoutedEventArgs e) => AddBoundaryToProject(() => true);
        private void NewRectangleClick(object? sender, System.Windows.RoutedEventArgs e) => AddBoundaryToProject(() => VF.Controller.AddRectangleBoundary(new Core.Geometry.Point3D(0d, 0d, 0d), 60d, 60d));
        private void NewCircleClick(object? sender, System.Windows.RoutedEventArgs e) => AddBoundaryToProject(() => VF.Controller.AddCircleBoundary(new Core.Geometry.Point3D(0d, 0d, 0d), 60d));
        private void NewPolygonClick(object? sender, System.Windows.RoutedEventArgs e)
        {
            int numSides = 5;
            // Interior angle of a regular polygon, 180(n-2)/n: for 5 sides 180*3/5 = 108. Odd
            // counts rotate by angle - 90 = 18 degrees; even counts rotate by half the angle, so 6
            // sides give 120 and 60.
            double angle = 180d * (numSides - 2d) / numSides;
            double rotateAngle = (numSides % 2 == 0) ? angle / 2d : angle - 90d;

            AddBoundaryToProject(() => VF.Controller.AddEqualSidePolygon(new Core.Geometry.Point3D(0d, 0d, 0d), 30d, numSides, Core.Utility.DoubleUtility.ToRadians(rotateAngle)));
        }

        /// <summary>
        /// Runs in a fixed order: wait cursor, NewProject, the shape callback (its bool result is
        /// ignored), selection, zoom, then UpdateCursor to drop the wait cursor. The hard cast to
        /// MainWindow throws InvalidCastException if the application's main window is any other
        /// type.
        /// </summary>
        private static void AddBoundaryToProject(Func<bool> addBoundaryFunc)
        {
            System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
            VF.Controller.NewProject();
            addBoundaryFunc();
            // Takes the first Area among the selectable objects; when none exists, selection is
            // skipped.
            Area? area = VF.Controller.Project.AllSelectableModelObjects.OfType<Data.Structure.Area>().FirstOrDefault();
            if (area != null)
            {
                VF.Controller.ChangeSelection(area);
            }
            ((MainWindow)System.Windows.Application.Current.MainWindow).TabbedWindowFrame.ZoomWindowToAll();
            System.Windows.Input.Mouse.UpdateCursor();
        }

        private void TrainingVideoClick(object? sender, System.Windows.RoutedEventArgs e) => UICommands.ViewTraining.Execute(null, this);

        public void UpdateRecentFileList()
        {
            recentFiles.Clear();
            foreach (RecentFileItem file in VF.Controller.RecentFiles.Items())
            {
                recentFiles.Add(file);
            }
        }

        private static ObservableCollection<RecentFileItem> SetupExampleFiles() => RecentFileExtensions.SetupExampleFiles(VF.FileExtension);

        private void SetupExampleProjects()
        {
            // Clearing first keeps repeated Loaded events from duplicating the example buttons.
            mExampleProjWrapPanel.Children.Clear();
            foreach (RecentFileItem recentFileItem in ExampleFileList)
            {
                mExampleProjWrapPanel.Children.Add(StartupUtilities.CreateGrid(recentFileItem, ExampleFileButtonClick));
            }
        }

        private static void ExampleFileButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            StartupUtilities.ExampleButton? option = sender as StartupUtilities.ExampleButton;
            if (option != null)
            {
                // Unlike recent-file picks, example files pass true as the second argument.
                VF.Controller.OpenProject(option.Item.FilePath, true, true, true);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        private void OnPropertyChanged(string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
