// Stand-in for the docking library's tool window container: a tab control of its docked windows.
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	/// <summary>
	/// Collapses while none of its windows is docked, so the split container gives its space away.
	/// </summary>
	public class ToolWindowContainer : TabControl
	{
		public ToolWindowContainer()
		{
			TabStripPlacement = Dock.Bottom;
		}

		internal void RemoveWindow(ToolWindow window)
		{
			Items.Remove(window);
			UpdateVisibility();
		}

		internal void InsertWindow(ToolWindow window)
		{
			Items.Insert(Items.OfType<ToolWindow>().Count(w => w.HomeOrder < window.HomeOrder), window);
			window.IsSelected = true;
			UpdateVisibility();
		}

		private void UpdateVisibility()
		{
			Visibility = Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
			(Parent as SplitContainer)?.UpdatePanes();
		}
	}
}
