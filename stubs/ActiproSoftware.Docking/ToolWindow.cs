// Stand-in for the docking library's tool window: a titled tab holding its content, docked or auto-hidden.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class ToolWindow : TabItem
	{
		private ToolWindowContainer mHome;

		public string Title
		{
			get { return Header as string; }
			set { Header = value; }
		}

		public DockingWindowState State { get; private set; } = DockingWindowState.Docked;

		public DockSite DockSite { get; private set; }

		/// <summary>
		/// The stand-in never floats a window, so every window is in its dock site's own host.
		/// </summary>
		public DockHost DockHost
		{
			get { return DockSite?.PrimaryDockHost; }
		}

		internal ToolWindowContainer Home
		{
			get { return mHome; }
		}

		/// <summary>
		/// The window's place in its container as the layout first held it.
		/// </summary>
		internal int HomeOrder { get; private set; }

		internal void Attach(DockSite site, ToolWindowContainer home)
		{
			DockSite = site;
			mHome = home;
			HomeOrder = home != null ? home.Items.IndexOf(this) : 0;
		}

		/// <summary>
		/// Takes a docked window out of its container onto the dock site's auto-hide bar.
		/// </summary>
		public void AutoHide()
		{
			if (State != DockingWindowState.Docked || DockSite == null || mHome == null)
				return;

			mHome.RemoveWindow(this);
			State = DockingWindowState.AutoHide;
			DockSite.AddAutoHideTab(this);
		}

		/// <summary>
		/// Puts an auto-hidden window back in its container, in its first place among the windows
		/// there.
		/// </summary>
		public void Dock()
		{
			if (State == DockingWindowState.Docked || DockSite == null)
				return;

			DockSite.RemoveAutoHideTab(this);
			State = DockingWindowState.Docked;
			mHome.InsertWindow(this);
		}

		/// <summary>
		/// Brings the window's tab forward and gives it the keyboard focus, which raises the dock
		/// site's WindowActivated.
		/// </summary>
		public void Activate()
		{
			IsSelected = true;
			Focus();
		}

		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			if ((bool)e.NewValue)
				DockSite?.OnWindowActivated(this);
		}
	}
}
