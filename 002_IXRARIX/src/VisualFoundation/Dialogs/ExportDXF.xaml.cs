using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Dialogs
{
	/// <summary>
	/// Interaction logic for ExportDXF.xaml
	/// </summary>
	public partial class ExportDXF : Window, IDXFExportControl
	{
		#region Constructors
		/// <summary>
		///	Create a dialog that collects the information needed to export objects as a DXF file
		/// </summary>
		/// <param name="owner">The owner window for this dialog</param>
		/// <param name="broadcastBusy">A delegate that will receive the busy flag value. (true means start busy)</param>
		public ExportDXF(Window owner, Action<bool> broadcastBusy)
		{
			// Defaults to 1 so that UnitFactor has a usable multiplier even if OK never parses the
			// text box.
			mMultiplyBy = 1.0;

			mPierCount = 0;
			mPileCount = 0;
			mVertexCount = 0;
			mGradeBeamCount = 0;
			mWallCount = 0;
			mAreaCount = 0;

			Owner = owner;

			mBroadcastBusy = broadcastBusy;
			// A null delegate becomes a no-op, so later busy calls never need a null check.
			if( mBroadcastBusy == null )
				mBroadcastBusy = x => { };

			// DataContext is set before InitializeComponent so that bindings created while loading
			// the XAML resolve against this dialog.
			DataContext = this;

			InitializeComponent();
		}

		/// <summary>
		/// Call this before calling CollectInput to set the object counts
		/// </summary>
		public void SetInitialCounts(int piers, int piles, int vertices, int gradeBeams, int walls, int areas, int selPiers, int selPiles, int selVertices, int selGradeBeams, int selWalls, int selAreas)
		{
			mPierCount = piers;
			mPileCount = piles;
			mVertexCount = vertices;
			mGradeBeamCount = gradeBeams;
			mWallCount = walls;
			mAreaCount = areas;

			mSelPierCount = selPiers;
			mSelPileCount = selPiles;
			mSelVertexCount = selVertices;
			mSelGradeBeamCount = selGradeBeams;
			mSelWallCount = selWalls;
			mSelAreaCount = selAreas;

			// The selection mode is only offered when at least one object of any kind is selected.
			bool useSelected = mSelPierCount + mSelPileCount + mSelVertexCount + mSelGradeBeamCount + mSelWallCount + mSelAreaCount  > 0;
			UpdateControls(useSelected);

			// Default to only selected items.
			mSelectedOnlyCheckBox.IsChecked = true;
			// With nothing selected, the option is forced off and locked, so the counts shown are
			// always the full-model counts.
			if (!useSelected)
			{
				mSelectedOnlyCheckBox.IsChecked = false;
				mSelectedOnlyCheckBox.IsEnabled = false;
			}
			

			mMultiplyTextBox.Text = "1";

			// The units combo is only filled here. This must run before CollectInput or
			// UnitFactor, or SelectedItem is null.
			foreach (string unitName in Unit.unitOptionNames(ETUnit.LENGTH_LARGE_UNIT))
				mUnitsCombo.Items.Add(unitName);

			string largeLengthUnit = Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT);

			int unitIndex = mUnitsCombo.Items.IndexOf(largeLengthUnit);
			// If the current display unit is not among the options, the first option is used so
			// that a unit is always selected.
			if (unitIndex < 0)
				mUnitsCombo.SelectedIndex = 0;
			else
				mUnitsCombo.SelectedIndex = unitIndex;
		}

		// Initial setup of check boxes
		private void UpdateControls(bool useSelected )
		{
			// Each call resets every layer name to "0", so toggling "selected only" discards names
			// the user typed. A category whose count is zero is disabled.
			mPiersCheckBox.Content = String.Format("{0} piers as Points", useSelected ? mSelPierCount : mPierCount);
			mPiersLayerName.Text = "0";
			if( (useSelected ? mSelPierCount : mPierCount) < 1)
			{
				mPiersCheckBox.IsEnabled     = false;
				mPiersLayerName.IsEnabled = false;
			}
			else
			{
				mPiersCheckBox.IsChecked      = true;
				mPiersCheckBox.IsEnabled     = true;
				mPiersLayerName.IsEnabled = true;
			}
			mPilesCheckBox.Content = String.Format("{0} Piles as Points", useSelected ? mSelPileCount : mPileCount);
			mPilesLayerName.Text = "0";
			if( (useSelected ? mSelPileCount : mPileCount) < 1)
			{
				mPilesCheckBox.IsEnabled     = false;
				mPilesLayerName.IsEnabled = false;
			}
			else
			{
				mPilesCheckBox.IsChecked      = true;
				mPilesCheckBox.IsEnabled     = true;
				mPilesLayerName.IsEnabled = true;
			}
			mVerticesCheckBox.Content = String.Format("{0} Vertices as Points", useSelected ? mSelVertexCount : mVertexCount);
			mVerticesLayerName.Text = "0";
			if( (useSelected ? mSelVertexCount : mVertexCount) < 1)
			{
				mVerticesCheckBox.IsEnabled = false;
				mVerticesLayerName.IsEnabled = false;
			}
			else
			{
				mVerticesCheckBox.IsChecked = true;
				mVerticesCheckBox.IsEnabled = true;
				mVerticesLayerName.IsEnabled = true;
			}
			mGradeBeamsCheckBox.Content = String.Format("{0} GradeBeams as Lines", useSelected ? mSelGradeBeamCount : mGradeBeamCount);
			mGradeBeamsLayerName.Text = "0";
			if( (useSelected ? mSelGradeBeamCount : mGradeBeamCount) < 1)
			{
				mGradeBeamsCheckBox.IsEnabled     = false;
				mGradeBeamsLayerName.IsEnabled = false;
			}
			else
			{
				mGradeBeamsCheckBox.IsChecked      = true;
				mGradeBeamsCheckBox.IsEnabled     = true;
				mGradeBeamsLayerName.IsEnabled = true;
			}
			mWallsCheckBox.Content = String.Format("{0} Walls as Lines", useSelected ? mSelWallCount : mWallCount);
			mWallsLayerName.Text = "0";
			if( (useSelected ? mSelWallCount : mWallCount) < 1)
			{
				mWallsCheckBox.IsEnabled     = false;
				mWallsLayerName.IsEnabled = false;
			}
			else
			{
				mWallsCheckBox.IsChecked      = true;
				mWallsCheckBox.IsEnabled     = true;
				mWallsLayerName.IsEnabled = true;
			}
			mAreasCheckBox.Content = String.Format("{0} Slabs as Polylines", useSelected ? mSelAreaCount : mAreaCount);
			mAreasLayerName.Text = "0";
			if( (useSelected ? mSelAreaCount : mAreaCount) < 1)
			{
				mAreasCheckBox.IsEnabled     = false;
				mAreasLayerName.IsEnabled = false;
			}
			else
			{
				mAreasCheckBox.IsChecked      = true;
				mAreasCheckBox.IsEnabled     = true;
				mAreasLayerName.IsEnabled = true;
			}
		}
		#endregion

		#region Call this to ask the user for information
		/// <summary>
		/// Button press loop
		/// </summary>
		/// <returns>True if user pressed OK</returns>
		public bool CollectInput()
		{
			// Busy is cleared while the modal dialog waits for the user and restored once it
			// closes. A closed or cancelled dialog counts as false.
			mBroadcastBusy(false);
			bool? result = ShowDialog();
			mBroadcastBusy(true);
			return result == true;
		}
		#endregion

		#region Properties to learn what the user told us
		/// <summary>
		/// True if it's to be only the selected objects
		/// </summary>
		public bool UseSelectedItems { get { return mSelectedOnlyCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if pier data is to be exported
		/// </summary>
		public bool ExportPiers { get { return mPiersCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if piles are to be exported
		/// </summary>
		public bool ExportPiles { get { return mPilesCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if vertices are to be exported
		/// </summary>
		public bool ExportVertices { get { return mVerticesCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if grade beams are to be exported
		/// </summary>
		public bool ExportGradeBeams { get { return mGradeBeamsCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if walls are to be exported
		/// </summary>
		public bool ExportWalls { get { return mWallsCheckBox.IsChecked.Value; } }
		/// <summary>
		/// True if slabs are to be exported
		/// </summary>
		public bool ExportAreas { get { return mAreasCheckBox.IsChecked.Value; } }
		/// <summary>
		/// The user supplied name for piers layer
		/// </summary>
		public string PierLayer { get { if (mPiersLayerName.Text.Length > 0) return mPiersLayerName.Text; return "0"; } }
		/// <summary>
		/// The user supplied name for piles layer
		/// </summary>
		public string PileLayer { get { if (mPilesLayerName.Text.Length > 0) return mPilesLayerName.Text; return "0"; } }
		/// <summary>
		/// The user supplied name for vertices layer
		/// </summary>
		public string VertexLayer { get { if (mVerticesLayerName.Text.Length > 0) return mVerticesLayerName.Text; return "0"; } }
		/// <summary>
		/// The user supplied name for gradeBeams layer
		/// </summary>
		public string GradeBeamLayer { get { if (mGradeBeamsLayerName.Text.Length > 0) return mGradeBeamsLayerName.Text; return "0"; } }
		/// <summary>
		/// The user supplied name for walls layer
		/// </summary>
		public string WallLayer { get { if (mWallsLayerName.Text.Length > 0) return mWallsLayerName.Text; return "0"; } }
		/// <summary>
		/// The user supplied name for slabs layer
		/// </summary>
		public string AreaLayer { get { if (mAreasLayerName.Text.Length > 0) return mAreasLayerName.Text; return "0"; } }
		/// <summary>
		/// Multiplier to adjust from inches to feet, or whatever
		/// </summary>
		public double UnitFactor
		{
			get
			{
				// Throws if the combo is empty, which happens when SetInitialCounts was not
				// called.
				string unitString = mUnitsCombo.SelectedItem.ToString();
				double unitFactor = IXRARIX.Core.Units.Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, unitString);
				// This is the reciprocal of multiplier times unit factor. For example, a
				// multiplier of 2 and a unit factor of 12 give 1/24. OK rejects values of zero or
				// below, so the product is never zero from the user's side.
				return Math.Pow(mMultiplyBy * unitFactor,-1);
			}
		}
		/// <summary>
		/// If true, entity Z Coordinates are to be swapped with world Y Coordinates
		/// </summary>
		public bool SwapYandZ { get { return mSwapXandZCheckbox.IsChecked.Value; } }
		#endregion

		#region Button press handling
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// TryParse overwrites mMultiplyBy even when it fails. The dialog stays open until the
			// value is valid.
			if (double.TryParse(mMultiplyTextBox.Text, out mMultiplyBy) == false)
			{
				MessageBox.Show("Please enter a valid value in the Multiply DXF File Coordinates By box.");
				return;
			}
			// Zero is rejected as well as negatives, because UnitFactor divides by this value.
			if (mMultiplyBy <= 0.0)
			{
				MessageBox.Show("Please enter a positive value in the Multiply DXF File Coordinates By box.");
				return;
			}
			// Setting DialogResult already closes a modal window. Close is then harmless.
			DialogResult = true;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
		#endregion

		private void mSelectedOnlyCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// This recomputes the labels and enabled states from either the selected or the total
			// counts.
			UpdateControls(mSelectedOnlyCheckBox.IsChecked.Value);
		}

		#region Private Members
		int mPierCount;
		int mPileCount;
		int mVertexCount;
		int mGradeBeamCount;
		int mWallCount;
		int mAreaCount;

		int mSelPierCount;
		int mSelPileCount;
		int mSelVertexCount;
		int mSelGradeBeamCount;
		int mSelWallCount;
		int mSelAreaCount;
		double mMultiplyBy;
		Action<bool> mBroadcastBusy;
		#endregion
	}
}
