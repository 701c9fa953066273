// Stand-in for the docking library's split container: its panes side by side with splitters between.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
	/// <summary>
	/// A workspace pane takes the room left over; other panes start 250 units wide (all share the
	/// room when there is no workspace). A collapsed pane gets no room and keeps its width for
	/// when it shows again.
	/// </summary>
	public class SplitContainer : Grid
	{
		private const double PaneWidth = 250.0;

		private readonly List<UIElement> mPanes = new List<UIElement>();
		private readonly List<GridSplitter> mSplitters = new List<GridSplitter>();
		private readonly List<GridLength> mWidths = new List<GridLength>();

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			mPanes.AddRange(Children.Cast<UIElement>());
			bool haveWorkspace = mPanes.Any(p => p is Workspace);
			for (int i = 0; i < mPanes.Count; i++)
			{
				GridLength width = (mPanes[i] is Workspace || !haveWorkspace) ? new GridLength(1.0, GridUnitType.Star) : new GridLength(PaneWidth);
				mWidths.Add(width);
				ColumnDefinitions.Add(new ColumnDefinition { Width = width });
				SetColumn(mPanes[i], 2 * i);
				if (i < mPanes.Count - 1)
				{
					ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
					var splitter = new GridSplitter
					{
						Width = 4.0,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						ResizeBehavior = GridResizeBehavior.PreviousAndNext
					};
					SetColumn(splitter, 2 * i + 1);
					mSplitters.Add(splitter);
					Children.Add(splitter);
				}
			}
			UpdatePanes();
		}

		/// <summary>
		/// The pane widths, a collapsed pane's as it was before it collapsed.
		/// </summary>
		internal IReadOnlyList<GridLength> PaneWidths
		{
			get
			{
				SaveWidths();
				return mWidths.ToList();
			}
			set
			{
				if (value.Count != mPanes.Count)
					return;
				for (int i = 0; i < mPanes.Count; i++)
				{
					mWidths[i] = value[i];
					if (mPanes[i].Visibility != Visibility.Collapsed)
						ColumnDefinitions[2 * i].Width = value[i];
				}
			}
		}

		private void SaveWidths()
		{
			for (int i = 0; i < mPanes.Count; i++)
			{
				if (mPanes[i].Visibility != Visibility.Collapsed)
					mWidths[i] = ColumnDefinitions[2 * i].Width;
			}
		}

		internal void UpdatePanes()
		{
			for (int i = 0; i < mPanes.Count; i++)
			{
				ColumnDefinition column = ColumnDefinitions[2 * i];
				bool shown = mPanes[i].Visibility != Visibility.Collapsed;
				bool hasRoom = !(column.Width.IsAbsolute && column.Width.Value == 0.0);
				if (!shown && hasRoom)
				{
					mWidths[i] = column.Width;
					column.Width = new GridLength(0.0);
				}
				else if (shown && !hasRoom)
				{
					column.Width = mWidths[i];
				}
			}
			for (int i = 0; i < mSplitters.Count; i++)
			{
				bool between = mPanes[i].Visibility != Visibility.Collapsed && mPanes[i + 1].Visibility != Visibility.Collapsed;
				mSplitters[i].Visibility = between ? Visibility.Visible : Visibility.Collapsed;
			}
		}
	}
}
