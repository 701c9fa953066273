// Stand-in for the docking library's dock site: holds the window layout and a bar of auto-hidden windows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace ActiproSoftware.Windows.Controls.Docking
{
	/// <summary>
	/// The layout (split containers, tool window containers, the workspace) fills the site; each
	/// auto-hidden window has a button on the bar at the bottom that opens it in a popup.
	/// </summary>
	[ContentProperty(nameof(Layout))]
	public class DockSite : DockPanel
	{
		private readonly StackPanel mAutoHideBar = new StackPanel { Orientation = Orientation.Horizontal };
		private readonly TabControl mPopupTabs = new TabControl { TabStripPlacement = Dock.Bottom };
		private readonly Popup mPopup;
		private readonly Dictionary<ToolWindow, Button> mAutoHideTabs = new Dictionary<ToolWindow, Button>();
		private readonly List<ToolWindow> mWindows = new List<ToolWindow>();
		private readonly List<SplitContainer> mSplitContainers = new List<SplitContainer>();

		public DockSite()
		{
			PrimaryDockHost = new DockHost();
			SetDock(mAutoHideBar, Dock.Bottom);
			Children.Add(mAutoHideBar);
			Children.Add(PrimaryDockHost);

			mPopup = new Popup { Child = mPopupTabs, StaysOpen = false, Placement = PlacementMode.Top };
			mPopup.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
			mPopup.Closed += (sender, e) => mPopupTabs.Items.Clear();
		}

		public event EventHandler<DockingWindowEventArgs> WindowActivated;
		public event EventHandler<DockingWindowEventArgs> WindowAutoHidePopupOpened;

		public UIElement Layout
		{
			get { return PrimaryDockHost.Child; }
			set { PrimaryDockHost.Child = value; }
		}

		internal DockHost PrimaryDockHost { get; }

		/// <summary>
		/// Always empty: the stand-in has no floating windows.
		/// </summary>
		public IList<DockHost> FloatingDockHosts { get; } = new ReadOnlyCollection<DockHost>(new List<DockHost>());

		/// <summary>
		/// Kept for the caller; the stand-in has no dragging of windows to float.
		/// </summary>
		public bool UseDragFloatPreviews { get; set; }

		/// <summary>
		/// The windows of the workspace's tabbed containers, in layout order.
		/// </summary>
		public IList<ToolWindow> Documents
		{
			get { return mWindows.Where(w => w.Home is TabbedMdiContainer).ToList(); }
		}

		internal IReadOnlyList<ToolWindow> Windows
		{
			get { return mWindows; }
		}

		internal IReadOnlyList<SplitContainer> SplitContainers
		{
			get { return mSplitContainers; }
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			if (Layout != null)
				Collect(Layout);
		}

		private void Collect(DependencyObject element)
		{
			if (element is ToolWindow window)
			{
				window.Attach(this, LogicalTreeHelper.GetParent(window) as ToolWindowContainer);
				mWindows.Add(window);
				return;
			}
			if (element is SplitContainer split)
				mSplitContainers.Add(split);
			foreach (object child in LogicalTreeHelper.GetChildren(element))
			{
				if (child is DependencyObject d)
					Collect(d);
			}
		}

		internal void OnWindowActivated(ToolWindow window)
		{
			WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
		}

		internal void AddAutoHideTab(ToolWindow window)
		{
			var tab = new Button { Content = window.Title, Padding = new Thickness(6.0, 2.0, 6.0, 2.0) };
			tab.Click += (sender, e) => OpenAutoHidePopup(window, tab);
			mAutoHideTabs[window] = tab;
			mAutoHideBar.Children.Add(tab);
		}

		internal void RemoveAutoHideTab(ToolWindow window)
		{
			if (mPopupTabs.Items.Contains(window))
			{
				mPopup.IsOpen = false;
				mPopupTabs.Items.Clear();
			}
			if (mAutoHideTabs.TryGetValue(window, out Button tab))
			{
				mAutoHideBar.Children.Remove(tab);
				mAutoHideTabs.Remove(window);
			}
		}

		/// <summary>
		/// Shows an auto-hidden window above its tab, a quarter of the site wide and half as high;
		/// a click elsewhere closes it.
		/// </summary>
		private void OpenAutoHidePopup(ToolWindow window, Button tab)
		{
			mPopup.IsOpen = false;
			mPopupTabs.Items.Clear();
			mPopupTabs.Items.Add(window);
			window.IsSelected = true;
			mPopupTabs.Width = Math.Max(200.0, ActualWidth / 4.0);
			mPopupTabs.Height = Math.Max(200.0, PrimaryDockHost.ActualHeight / 2.0);
			mPopup.PlacementTarget = tab;
			mPopup.IsOpen = true;
			WindowAutoHidePopupOpened?.Invoke(this, new DockingWindowEventArgs(window));
		}
	}
}
