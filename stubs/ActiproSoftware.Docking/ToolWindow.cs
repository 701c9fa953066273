// Stand-in for the docking library's tool window: a titled tab holding its content, docked or auto-hidden.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	public class ToolWindow : TabItem
	{
		private ToolWindowContainer mHome;
		private int mHomeIndex;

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

		internal void Attach(DockSite site, ToolWindowContainer home)
		{
			DockSite = site;
			mHome = home;
		}

		/// <summary>
		/// Takes a docked window out of its container onto the dock site's auto-hide bar.
		/// </summary>
		public void AutoHide()
		{
			if (State != DockingWindowState.Docked || DockSite == null || mHome == null)
				return;

			mHomeIndex = mHome.Items.IndexOf(this);
			mHome.RemoveWindow(this);
			State = DockingWindowState.AutoHide;
			DockSite.AddAutoHideTab(this);
		}

		/// <summary>
		/// Puts an auto-hidden window back where it was in its container.
		/// </summary>
		public void Dock()
		{
			if (State == DockingWindowState.Docked || DockSite == null)
				return;

			DockSite.RemoveAutoHideTab(this);
			State = DockingWindowState.Docked;
			mHome.InsertWindow(mHomeIndex, this);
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
