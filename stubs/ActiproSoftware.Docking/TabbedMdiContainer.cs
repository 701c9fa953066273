// Stand-in for the docking library's tabbed MDI container: the tabbed documents of the workspace.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	/// <summary>
	/// The windows in it are the dock site's documents.
	/// </summary>
	public class TabbedMdiContainer : ToolWindowContainer
	{
		public TabbedMdiContainer()
		{
			TabStripPlacement = Dock.Top;
		}
	}
}
