// Stand-in for the docking library's window states.
namespace ActiproSoftware.Windows.Controls.Docking
{
	public enum DockingWindowState
	{
		/// <summary>Shown in its container.</summary>
		Docked,
		/// <summary>Out of its container, behind a tab on the dock site's bar that opens it in a popup.</summary>
		AutoHide
	}
}
