// Stand-in for the docking library's tabbed MDI host: holds the tabbed document container.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class TabbedMdiHost : Decorator
	{
	}
}
