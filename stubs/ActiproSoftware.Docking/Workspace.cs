// Stand-in for the docking library's workspace: the document area of a layout, holding one element.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class Workspace : Decorator
	{
	}
}
