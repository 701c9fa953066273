// Stand-in for the docking library's dock host: the element that holds a dock site's layout.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class DockHost : Decorator
	{
	}
}
