// Stand-in for the docking library's window event data.
using System;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class DockingWindowEventArgs : EventArgs
	{
		public DockingWindowEventArgs(ToolWindow window)
		{
			Window = window;
		}

		public ToolWindow Window { get; }
	}
}
