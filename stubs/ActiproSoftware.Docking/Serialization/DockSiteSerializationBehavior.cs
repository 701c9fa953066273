// Stand-in for the docking library's choice of what a layout string holds.
namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
	public enum DockSiteSerializationBehavior
	{
		/// <summary>Every window's state and every split container's pane widths.</summary>
		All
	}
}
