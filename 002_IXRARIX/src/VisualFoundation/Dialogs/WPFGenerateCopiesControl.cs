using System;
using System.Collections.Generic;
using System.Windows;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Dialogs
{
	/// <summary>
	/// Handle input for the array and mirror functionality.
	/// </summary>
	public class WPFGenerateCopiesControl : IGenerateCopiesControl
	{
		#region Constructor
		/// <summary>
		/// Create a new <see cref="WPFGenerateCopiesControl"/> to handle input for the array and mirror functionality.
		/// </summary>
		/// <param name="owner"><see cref="Window"/> or other owner of this subdialog.</param>
		/// <param name="broadcastBusy">Delegate to accept indicator to change the busy flag.</param>
		/// <param name="activeCase">The active <see cref="LoadCase"/> for the design.</param>
		public WPFGenerateCopiesControl(Window owner, Action<bool> broadcastBusy, LoadCase activeCase)
		{
			mOwner = owner;
			mBroadcastBusy  = broadcastBusy;
			mActiveCase     = activeCase;

			// A null delegate becomes a no-op, so the busy calls below need no check.
			if (mBroadcastBusy == null)
				mBroadcastBusy = x => { };
		}
		#endregion

		#region Implemented interface functions
		/// <summary>
		/// Gather the information for the array or mirror operation.
		/// </summary>
		/// <param name="model">Elements to be copied</param>
		/// <param name="loads">Loads to be copied</param>
		/// <param name="loadsToOtherObjects">True if loads are to be copied to all new objects</param>
		/// <returns>The collected <see cref="CopyInformation"/> for the array or mirror operation</returns>
		public CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<Load> loads, bool loadsToOtherObjects)
		{
			// The dialog receives this control, so it can call back into UserSelect and
			// ActiveLoadCase.
			CopyObjectsDialog newDlg  = new CopyObjectsDialog(this, model, loads, loadsToOtherObjects);
			newDlg.Owner   = mOwner;
			// Busy is cleared only while the modal copy dialog is open.
			mBroadcastBusy(false);
			bool? result = newDlg.ShowDialog();
			mBroadcastBusy(true);
			// Cancel or closing the window yields null, so callers must treat null as "no
			// operation".
			if (result != true)
				return null;
			return newDlg.CopyData;
		}
		/// <summary>
		/// Inform the user that there is nothing to do.
		/// </summary>
		public void ReportNothingToCopy()
		{
			MessageBox.Show("Please select something to copy.");
		}
		/// <summary>
		/// Loading case for loads created by this operation.
		/// </summary>
		public LoadCase ActiveLoadCase
		{
			// This is the case passed in at construction. It is never changed here.
			get { return mActiveCase; }
		}
		/// <summary>
		/// Ask the user to select a set of loaded cases to copy an active <see cref="Load"/>.
		/// </summary>
		/// <param name="fullList">The list of loading cases.</param>
		/// <param name="selectionList">In/out list of names of selected objects</param>
		/// <param name="listName">The name of the list type for <see cref="IGenerateCopiesControl"/></param>
		/// <returns>True if user provided information.</returns>
		public bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName)
		{
			MultipleSelectionListDialog newDlg = new MultipleSelectionListDialog( mOwner, fullList, selectionList, listName );
			// After a modal dialog closes, ShowDialog returns a non-null value, so Value is true
			// only when the user confirmed.
			return newDlg.ShowDialog().Value;
		}
		#endregion

		#region Private members
		Window mOwner;
		Action<bool>	mBroadcastBusy;
		LoadCase mActiveCase;
		#endregion
	}
}
