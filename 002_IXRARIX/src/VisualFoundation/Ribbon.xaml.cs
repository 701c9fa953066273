using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation
{
	/// <summary>
	/// Interaction logic for Ribbon.xaml
	/// </summary>
	public partial class Ribbon : UserControl, INotifyPropertyChanged
	{
		#region Construction

		public Ribbon()
		{
			// The DataContext is set before InitializeComponent so the XAML bindings resolve
			// against this control as soon as they are created.
			DataContext = this;
			InitializeComponent();
			// The icons are loaded once and shared by every undo and redo menu item.
			mUndoIcon = new BitmapImage(new Uri("pack://application:,,,/VisualFoundation;component/Controls/RibbonImages/20x20/Undo20.png"));
			mRedoIcon = new BitmapImage(new Uri("pack://application:,,,/VisualFoundation;component/Controls/RibbonImages/20x20/Redo20.png"));
			RibbonUtilities.SetupRibbonGroups(mRibbon);
		}

		/// <summary>
		/// Receive notifications when unit system changes through InformationControl
		/// </summary>
		/// <param name="broadCastChange">Action to notify other displays</param>
		public void SetChangeDelegate(Action broadCastChange)
		{
			Debugging.AssertObject(broadCastChange, "change delegate sent to Ribbon");
			mUnitsChange = broadCastChange;
		}

		/// <summary>
		/// Get list of recently opened files.
		/// </summary>
		public IEnumerable<RecentFileItem> RecentFiles => VF.Controller.RecentFiles.Items();

		/// <summary>
		/// Get list of the names of available unit styles.
		/// </summary>
		public IEnumerable<string> UnitStyles => Unit.UnitStyleNames;

		/// <summary>
		/// The name of the unit style currently in use.
		/// </summary>
		public string SelectedUnitStyle
		{
			get => Unit.UnitStyle;
			set {
				// An empty name or the name already in use does nothing, so no broadcast goes out.
				if (!string.IsNullOrEmpty(value) && string.Compare(value, Unit.UnitStyle) != 0) {
					// we need mMyChange to disable redisplay of controls that initiated the change
					// but we also need to allow changes coming from other controls (such as the application menu)
					mMyChange = true;
					Unit.UnitStyle = value;
					mUnitsChange?.Invoke();
					mMyChange = false;
				}
			}
		}

		/// <summary>
		/// Handle the Change event
		/// </summary>
		/// <param name="change">The type of information changed</param>
		internal void OnChange(Change change)
		{
			// refresh subcases
			OnPropertyChanged("ServiceCases");
			// The selection is raised after ServiceCases so it is re-read against the refreshed
			// list.
			OnPropertyChanged("SelectedServiceCase");
			OnPropertyChanged("ServiceCaseVisibility");
			OnPropertyChanged("ResultCaseVisibility");
			OnPropertyChanged("DesignCaseVisibility");
			// The result case list and equation are only re-notified in the Results and
			// MemberGraph views, the only views where that selector is visible.
			if (BaseGraphics.ActiveViewType == GraphicMode.Results
			    || BaseGraphics.ActiveViewType == GraphicMode.MemberGraph) {
				OnPropertyChanged("ResultCases");
				OnPropertyChanged("SelectedResultCase");
				OnPropertyChanged("EffectiveEquation");
			}

			// change the radio buttons
			if (change.Type == ChangeType.Data || change.Type == ChangeType.Window) {
				// Both Select buttons, on the Model tab and on the Loads tab, mirror DRAW_NOTHING
				// so they agree whichever tab is showing.
				mDrawNothing.IsChecked   = ModelFilter.Filter.DrawMode == DrawMode.DRAW_NOTHING;
				mDrawNothing2.IsChecked  = ModelFilter.Filter.DrawMode == DrawMode.DRAW_NOTHING;
				mPlacePiles.IsChecked    = ModelFilter.Filter.DrawMode == DrawMode.PLACE_PILES;
				mPlacePiers.IsChecked    = ModelFilter.Filter.DrawMode == DrawMode.PLACE_PIERS;
				mDrawGradeBeams.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_GRADEBEAMS;
				mDrawWalls.IsChecked     = ModelFilter.Filter.DrawMode == DrawMode.DRAW_WALLS;
				mDrawRectangularWalls.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_RECTANGULAR_WALLS;
				mDrawCircularWalls.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_CIRCULAR_WALLS;
				mDrawAreas.IsChecked     = ModelFilter.Filter.DrawMode == DrawMode.DRAW_AREAS;
				mDrawRectangularBoundary.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_RECTANGLE_BOUNDARY;
				mDrawCircularBoundary.IsChecked    = ModelFilter.Filter.DrawMode == DrawMode.DRAW_CIRCLE_BOUNDARY;
				mPolygonBoundary.IsChecked       = ModelFilter.Filter.DrawMode == DrawMode.DRAW_POLYGON_BOUNDARY;
				mDrawRectangularLoad.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_RECTANGLE_LOAD;
				mDrawCircularLoad.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_CIRCLE_LOAD;
				mDrawTubularLoad.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_TUBE_LOAD;
				mDrawRingLoad.IsChecked = ModelFilter.Filter.DrawMode == DrawMode.DRAW_RING_LOAD;
			}

			// refresh the unit system
			if (!mMyChange) {
				OnPropertyChanged("UnitStyles");
				OnPropertyChanged("SelectedUnitStyle");
			}
		}

		#endregion

		#region Tool Bar Data

		/// <summary>
		/// Get list of Loadcases available for graphical display.
		/// </summary>
		public ObservableCollection<LoadCase> ServiceCases => ModelFilter.Filter.VisibleLoadCaseOptions;

		/// <summary>
		/// Currently desired graphic case.
		/// </summary>
		public LoadCase SelectedServiceCase
		{
			get => ModelFilter.Filter.VisibleServiceCase;
			set {
				ModelFilter.Filter.VisibleServiceCase = value;
				// Raised here because the filter setter itself raises no notification for this
				// property.
				OnPropertyChanged("SelectedServiceCase");
			}
		}

		/// <summary>
		/// Handle the visibility of the Select Visible Case ribbon button
		/// </summary>
		public Visibility ServiceCaseVisibility
		{
			// Model, Results or MemberGraph, and Design each show exactly one case selector. Any
			// other view shows none.
			get => BaseGraphics.ActiveViewType == GraphicMode.Model ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Handle the visibility of the Select Visible RC ribbon button
		/// </summary>
		public Visibility ResultCaseVisibility
		{
			get {
				return BaseGraphics.ActiveViewType == GraphicMode.Results
				    || BaseGraphics.ActiveViewType == GraphicMode.MemberGraph
					? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Handle the visibility of the Select Design RC ribbon button
		/// </summary>
		public Visibility DesignCaseVisibility
		{
			get => BaseGraphics.ActiveViewType == GraphicMode.Design
				? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Get list of Result Cases (and displays) available for graphical display.
		/// value: list of visible display/result case combinations.
		/// </summary>
		public ObservableCollection<DisplayRC<ResultCase>> ResultCases => ResultFilter.Filter.VisibleResultCaseOptions;

		/// <summary>
		/// Currently desired result case/display.
		/// </summary>
		public DisplayRC<ResultCase> SelectedResultCase
		{
			get => ResultFilter.Filter.VisibleDisplayRC;
			set => ResultFilter.Filter.VisibleDisplayRC = value;
		}

		/// <summary>
		/// Report the effective equation when appropriate
		/// </summary>
		public string EffectiveEquation
		{
			get {
				// The prompt is always returned. The equation is appended only when a result case
				// is selected.
				var result = "Select the visible result case.";
				var rc     = SelectedResultCase?.Case;
				if (rc != null) {
					result += "\nEffective Equation: " + rc.Parent.EffectiveEquation;
				}

				return result;
			}
		}
		#endregion

		#region Property Notification

		/// <summary>
		/// property changed notifications to support mvvm mode
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Send a property changed event
		/// </summary>
		/// <param name="propertyName"></param>
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Actions

		/// <summary>
		/// Request an undo of the selected number of items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UndoItem_Click(object sender, RoutedEventArgs e)
		{
			var menuItem = sender as RibbonMenuItem;
			if (menuItem != null) {
				// Tag holds a 1-based count as text. 1 undoes only the most recent item, and 3
				// undoes the last three. Counts below 1 are ignored.
				var index = menuItem.Tag.ToString().atoi();
				if (index > 0) {
					VF.Controller.Undo(index);
				}
			}
		}

		/// <summary>
		/// Enumerate the list of undo items.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnShowUndoList(object sender, EventArgs e)
		{
			// The list is rebuilt on every opening, so it always matches the controller's current
			// undo items.
			this.mUndoButton.Items.Clear();
			var index = 0;
			foreach (var item in VF.Controller.UndoItems) {
				// The index is incremented before use, so the tags run from 1 to at most 10.
				index++;
				var menu = new RibbonMenuItem {
					Header      = item,
					Tag         = index.ToString(),
					ImageSource = mUndoIcon,
					ToolTip     = index > 1 ? $"Undo last {index} items" : "Undo this"
                };
				// The template is optional. When the resource is not found, the item keeps the
				// ribbon's default template.
				var template = TryFindResource("RibbonMenuItemControlTemplate") as ControlTemplate;
				if (template != null) menu.Template = template;

				menu.Click += UndoItem_Click;
				this.mUndoButton.Items.Add(menu);
				// The break comes after the add, so the menu shows at most 10 entries, with the
				// tenth included.
				if (index >= 10) break;
			}
		}

		/// <summary>
		/// Request a redo of the selected number of items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RedoItem_Click(object sender, RoutedEventArgs e)
		{
			var menuItem = sender as RibbonMenuItem;
			if (menuItem != null) {
				// Same rule as for undo: the Tag is a 1-based count of items to redo, and counts
				// below 1 are ignored.
				var index = menuItem.Tag.ToString().atoi();
				if (index > 0) {
					VF.Controller.Redo(index);
				}
			}
		}

		/// <summary>
		/// Enumerate the list of redo items.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnShowRedoList(object sender, EventArgs e)
		{
			this.mRedoButton.Items.Clear();
			var index = 0;
			foreach (var item in VF.Controller.RedoItems) {
				index++;
				var menu = new RibbonMenuItem {
					Header      = item,
					Tag         = index.ToString(),
					ImageSource = mRedoIcon,
					ToolTip     = index > 1 ? $"Redo last {index} undo items" : "Redo this"
				};
				var template = TryFindResource("RibbonMenuItemControlTemplate") as ControlTemplate;
				if (template != null) menu.Template = template;

                menu.Click += RedoItem_Click;
				this.mRedoButton.Items.Add(menu);
				if (index >= 10) break;
			}
		}

		/// <summary>
		/// Suppress this inconvenient popup menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnContextMenu(object sender, ContextMenuEventArgs e)
		{
			// Marking the event handled stops the ribbon's built-in context menu from opening
			// anywhere in this control.
			e.Handled = true;
		}

		/// <summary>
		/// Application menu opened, see if new files to show.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DropDownOpened(object sender, EventArgs e)
		{
			// RecentFiles is re-read from the controller on every get, so raising the change makes
			// the menu pick up files opened since it last showed.
			OnPropertyChanged("RecentFiles");
		}

		/// <summary>
		/// keep track of currently selected ribbon tab index
		/// </summary>
		public int RibbonIndex
		{
			get => this.mRibbonIndex;
			set {
				this.mRibbonIndex = value;
				OnPropertyChanged("RibbonIndex");
			}
		}

		/// <summary>
		/// Description of the action that will be invoked when the user press ctrl+] with
		/// the main window focused
		/// </summary>
		public string PrecisionDescription
		{
			get => UICommands.IncreasePrecision.ToolTipDescription;
		}

		#endregion

		#region Internals

		private bool mMyChange;
		private Action mUnitsChange;
		private int mRibbonIndex;

        private readonly BitmapImage mUndoIcon;
        private readonly BitmapImage mRedoIcon;

        #endregion
    }
}
