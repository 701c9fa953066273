using System.Collections.Generic;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// What a controller needs of its project: starting and stopping the analysis work, taking
	/// the results of another copy of the project after an undo, and selection. Each selection
	/// call returns the change it made.
	/// </summary>
	public interface IProject<C> : IXRARIX.Data.TwoD.IProject
	{
		/// <summary>
		/// Clears the results and runs the whole analysis again.
		/// </summary>
		void RestartAllWork();

		void StopAllWork();

		/// <summary>
		/// Takes the other project's analysis results, which hold for this one, and redoes the
		/// design.
		/// </summary>
		void JumpToDesign(IXRARIX.Data.TwoD.IProject other);

		/// <summary>
		/// Takes the other project's analysis and design results.
		/// </summary>
		void JumpAll(IXRARIX.Data.TwoD.IProject other);

		C UnselectAllData();

		C InvertSelection();

		C ChangeSelection(BaseData item, bool isCtrlKeyDown, bool isShiftKeyDown);

		C ChangeSelection(IEnumerable<BaseData> itemList, bool isCtrlKeyDown);
	}
}
