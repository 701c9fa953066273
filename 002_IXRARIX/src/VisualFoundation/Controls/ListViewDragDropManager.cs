using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Lets the user reorder the items of a ListView by dragging them. The ListView's ItemsSource
    /// must be an ObservableCollection of T; a drop moves the dragged item to the drop position
    /// before the ListView's own Drop handlers run, and IsDragInProgress stays true until the drag
    /// has ended, so those handlers can tell a reorder from another drop.
    /// </summary>
    public class ListViewDragDropManager<T> where T : class
    {
        private readonly ListView mListView;
        private readonly bool mShowDragAdorner;
        private readonly bool mAutoScroll;
        /// <summary>
        /// This is set only when the press lands on an item, and null means no drag can start.
        /// </summary>
        private Point? mDragStart;
        private int mDragIndex = -1;
        private DragAdorner mAdorner;

        /// <param name="showDragAdorner">Draws the dragged item under the pointer.</param>
        /// <param name="autoScroll">Scrolls the list when the pointer nears its top or bottom;
        /// off where the owner scrolls the list itself.</param>
        public ListViewDragDropManager(ListView listView, bool showDragAdorner = true, bool autoScroll = true)
        {
            mListView = listView;
            mShowDragAdorner = showDragAdorner;
            mAutoScroll = autoScroll;
            mListView.AllowDrop = true;
            mListView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            mListView.PreviewMouseMove += OnPreviewMouseMove;
            mListView.DragOver += OnDragOver;
            mListView.DragLeave += OnDragLeave;
            mListView.Drop += OnDrop;
        }

        public bool IsDragInProgress { get; private set; }

        private ObservableCollection<T> Items => mListView.ItemsSource as ObservableCollection<T>;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position function is passed so each container is tested with the pointer in its
            // own coordinates.
            mDragIndex = IndexUnder(e.GetPosition);
            mDragStart = mDragIndex >= 0 ? e.GetPosition(mListView) : (Point?)null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // During a drag, a further move never starts a second one.
            if (mDragStart == null || IsDragInProgress || e.LeftButton != MouseButtonState.Pressed || Items == null)
                return;
            Vector moved = e.GetPosition(mListView) - mDragStart.Value;
            // A drag starts only after the pointer passes the system drag distance in either
            // direction.
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            // The pressed index may no longer be valid if the collection changed since the press.
            if (mDragIndex < 0 || mDragIndex >= Items.Count)
                return;

            T item = Items[mDragIndex];
            mListView.SelectedItem = item;
            IsDragInProgress = true;
            try
            {
                if (mShowDragAdorner)
                    ShowAdorner(mDragIndex);
                // DoDragDrop returns only after the drop or cancel, so the Drop handlers run while
                // IsDragInProgress is still true.
                DragDrop.DoDragDrop(mListView, new DataObject(typeof(T), item), DragDropEffects.Move);
            }
            finally
            {
                // The state is reset whether the drag dropped, was cancelled or threw.
                RemoveAdorner();
                IsDragInProgress = false;
                mDragStart = null;
                mDragIndex = -1;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Only drags started here and carrying a T are accepted, and any other drop is
            // refused.
            if (!IsDragInProgress || !e.Data.GetDataPresent(typeof(T)))
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            e.Effects = DragDropEffects.Move;
            Point p = e.GetPosition(mListView);
            mAdorner?.MoveTo(p);
            if (mAutoScroll)
            {
                var viewer = FindChild<ScrollViewer>(mListView);
                if (viewer != null)
                {
                    const double edge = 10.0;
                    // A 10-unit band at the top and bottom scrolls one line per DragOver event.
                    if (p.Y < edge)
                        viewer.LineUp();
                    else if (p.Y > mListView.ActualHeight - edge)
                        viewer.LineDown();
                }
            }
            e.Handled = true;
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            // The picture is parked off-screen rather than removed, so it reappears when the
            // pointer returns.
            mAdorner?.MoveTo(new Point(-10000, -10000));
        }

        /// <summary>
        /// Registered in the constructor, this runs before Drop handlers the owner adds later.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var items = Items;
            if (!IsDragInProgress || items == null || !(e.Data.GetData(typeof(T)) is T item))
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            // The index is looked up again because the list may have changed. -1 means the item is
            // gone, and nothing moves.
            int from = items.IndexOf(item);
            int to = IndexUnder(e.GetPosition);
            // Dropping on empty space moves the item to the end: with 5 items, to becomes 4.
            if (to < 0)
                to = items.Count - 1;
            if (from >= 0 && to != from)
                items.Move(from, to);
            mListView.SelectedItem = item;
            e.Effects = DragDropEffects.Move;
        }

        /// <summary>
        /// The index of the item under the pointer, or -1.
        /// </summary>
        private int IndexUnder(Func<IInputElement, Point> position)
        {
            // Only items with a realized container are tested. Items scrolled out of a virtualized
            // list have none and are skipped.
            for (int i = 0; i < mListView.Items.Count; i++)
            {
                if (mListView.ItemContainerGenerator.ContainerFromIndex(i) is ListViewItem container)
                {
                    Point p = position(container);
                    if (new Rect(0, 0, container.ActualWidth, container.ActualHeight).Contains(p))
                        return i;
                }
            }
            return -1;
        }

        private void ShowAdorner(int index)
        {
            var layer = AdornerLayer.GetAdornerLayer(mListView);
            // Without an adorner layer or container, no picture is shown, but the drag still
            // works.
            if (layer != null && mListView.ItemContainerGenerator.ContainerFromIndex(index) is ListViewItem container)
            {
                mAdorner = new DragAdorner(mListView, container);
                layer.Add(mAdorner);
            }
        }

        private void RemoveAdorner()
        {
            if (mAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(mListView)?.Remove(mAdorner);
                mAdorner = null;
            }
        }

        private static TChild FindChild<TChild>(DependencyObject parent) where TChild : DependencyObject
        {
            // This is a depth-first search, and the first match is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is TChild found)
                    return found;
                var deeper = FindChild<TChild>(child);
                if (deeper != null)
                    return deeper;
            }
            return null;
        }

        /// <summary>
        /// A faded picture of the dragged item that follows the pointer.
        /// </summary>
        private class DragAdorner : Adorner
        {
            private readonly System.Windows.Shapes.Rectangle mPicture;
            /// <summary>
            /// The picture starts off-screen until the first MoveTo.
            /// </summary>
            private Point mAt = new Point(-10000, -10000);

            public DragAdorner(UIElement owner, FrameworkElement item) : base(owner)
            {
                mPicture = new System.Windows.Shapes.Rectangle
                {
                    Width = item.ActualWidth,
                    Height = item.ActualHeight,
                    Fill = new VisualBrush(item) { Opacity = 0.7 }
                };
                // Hit testing is off so the drop reaches the list beneath the picture.
                IsHitTestVisible = false;
                AddVisualChild(mPicture);
            }

            public void MoveTo(Point p)
            {
                mAt = p;
                (Parent as AdornerLayer)?.Update(AdornedElement);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => mPicture;

            protected override Size MeasureOverride(Size constraint)
            {
                mPicture.Measure(constraint);
                return mPicture.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                mPicture.Arrange(new Rect(mPicture.DesiredSize));
                return finalSize;
            }

            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                var result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                // The picture's left edge sits at the pointer, centred on it vertically.
                result.Children.Add(new TranslateTransform(mAt.X, mAt.Y - mPicture.Height / 2));
                return result;
            }
        }
    }
}
