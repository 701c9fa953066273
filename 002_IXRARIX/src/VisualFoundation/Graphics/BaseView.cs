using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// A tab that shows the shared graphics window: while it is the active tab it holds the
	/// window, with a canvas over it for the shapes being drawn. It finds what lies under the
	/// mouse, snaps to snap points and grids, highlights the object under the mouse, zooms with
	/// the wheel and a dragged box, and builds its part of the context menu. Derived views decide
	/// what clicks and drags do.
	/// </summary>
	public class BaseView : UserControl
	{
		protected GraphicsViewport mView;
		protected readonly List<GraphicHit> mHitTestResult = new List<GraphicHit>();
		protected readonly List<GraphicHit> mLastHitTestResult = new List<GraphicHit>();
		protected readonly Canvas mRubberbandingScreenCanvas = new Canvas { IsHitTestVisible = false, Background = null };
		protected readonly RubberBanding mRubberBanding;
		protected readonly MouseLocation mMouseCurrentLocation;

		/// <summary>
		/// Where the left button went down, and whether it is still down.
		/// </summary>
		protected Point mMouseDownPoint;
		protected bool mMouseDownPointRecorded;

		/// <summary>
		/// The model point a drawing drag starts from.
		/// </summary>
		protected Point3D? mStartDragPoint;

		/// <summary>
		/// The axis a drag may move along.
		/// </summary>
		protected Cartesian mDirectionaDrag;

		private readonly Grid mRoot = new Grid();
		private readonly List<FrameworkElement> mContextMenuItems = new List<FrameworkElement>();
		private Point mMousePosition;
		private bool mZoomBox;

		public BaseView()
		{
			mRubberBanding = new RubberBanding(mRubberbandingScreenCanvas, p => mView != null ? mView.GetTextCanvasPoint(p) : new Point(double.NaN, double.NaN));
			mMouseCurrentLocation = new MouseLocation(this);
			mRoot.Children.Add(mRubberbandingScreenCanvas);
			Content = mRoot;
			Focusable = true;
		}

		/// <summary>
		/// The draw mode chosen in the model filter.
		/// </summary>
		protected DrawMode mDrawMode => ModelFilter.Filter.DrawMode;

		/// <summary>
		/// Whether clicks should land on the drawing plane's grid points.
		/// </summary>
		protected virtual bool WantGridAdorners => false;

		public void SetView(GraphicsViewport view)
		{
			mView = view;
		}

		/// <summary>
		/// Takes the shared window into this tab.
		/// </summary>
		public virtual void AdoptView()
		{
			if (mView == null)
				return;
			if (mView.Parent is Panel old && old != mRoot)
				old.Children.Remove(mView);
			if (!mRoot.Children.Contains(mView))
				mRoot.Children.Insert(0, mView);
			mView.CameraChanged -= View_CameraChanged;
			mView.CameraChanged += View_CameraChanged;
		}

		/// <summary>
		/// Gives the shared window up for another tab.
		/// </summary>
		public void ReleaseView()
		{
			Escape();
			if (mView == null)
				return;
			mView.CameraChanged -= View_CameraChanged;
			mView.ShowHover(null, new Point());
			mRoot.Children.Remove(mView);
		}

		private void View_CameraChanged(object sender, EventArgs e)
		{
			mRubberBanding.Redraw();
		}

		public virtual void OnChange(Data.Change change)
		{
			if (change.Type == Data.ChangeType.Data || change.Type == Data.ChangeType.Project)
				mHitTestResult.RemoveAll(h => h.Shape != null && h.Shape.DataObject != null && h.Shape.DataObject.Visual != h.Shape);
		}

		#region Context menu

		/// <summary>
		/// The items of the view's context menu, rebuilt on every read.
		/// </summary>
		public List<FrameworkElement> GetContextMenu
		{
			get
			{
				CreateContextMenu();
				return mContextMenuItems;
			}
		}

		protected virtual void CreateContextMenu()
		{
			mContextMenuItems.Clear();
			AddToMenuIfAvailable(UICommands.ZoomToFit);
			AddToMenuIfAvailable(UICommands.ZoomArea);
			mContextMenuItems.Add(new Separator());
		}

		/// <summary>
		/// Adds the command when it can run here.
		/// </summary>
		protected void AddToMenuIfAvailable(RoutedUICommand command)
		{
			if (command != null && command.CanExecute(null, this))
				mContextMenuItems.Add(new MenuItem { Command = command, CommandTarget = this });
		}

		#endregion

		#region What is under the mouse

		/// <summary>
		/// Finds what lies under the window point: the view cube alone, or the visuals nearest
		/// first and then the drawing plane when grids or grid adorners are in use.
		/// </summary>
		public void GetHits(Point p)
		{
			mLastHitTestResult.Clear();
			mLastHitTestResult.AddRange(mHitTestResult);
			mHitTestResult.Clear();
			if (mView == null || !mRoot.Children.Contains(mView))
				return;

			var cube = mView.ViewCube;
			if (cube.IsVisible)
			{
				Point inCube = TranslatePoint(p, cube);
				if (inCube.X >= 0 && inCube.Y >= 0 && inCube.X <= cube.ActualWidth && inCube.Y <= cube.ActualHeight)
				{
					mHitTestResult.Add(new GraphicHit(HitType.ViewCube, new Point3D(), new Point3D(), null));
					return;
				}
			}

			var shapes = new List<(double distance, BaseVisual3D visual, Point3D point)>();
			Point inViewport = TranslatePoint(p, mView.Viewport);
			VisualTreeHelper.HitTest(mView.Viewport, null, result =>
			{
				if (result is RayMeshGeometry3DHitTestResult hit)
				{
					var owner = Owner(hit.VisualHit);
					if (owner != null && owner.CurrentlyVisible && shapes.All(s => s.visual != owner))
						shapes.Add((hit.DistanceToRayOrigin, owner, hit.PointHit));
				}
				return HitTestResultBehavior.Continue;
			}, new PointHitTestParameters(inViewport));
			foreach (var s in shapes.OrderBy(s => s.distance))
				mHitTestResult.Add(new GraphicHit(HitType.Shape, s.point, s.point, s.visual));

			if ((mView.mGrids.HasVisibleGrids || WantGridAdorners) && PlanePoint(p) is Point3D plane)
			{
				Point3D snapped = mView.mGrids.HasVisibleGrids ? mView.mGrids.NearestGridPoint(plane.X, plane.Y, plane.Z) : plane;
				mHitTestResult.Add(new GraphicHit(HitType.Grid, plane, snapped, null));
			}
		}

		private static BaseVisual3D Owner(DependencyObject hit)
		{
			for (var d = hit; d != null; d = VisualTreeHelper.GetParent(d))
			{
				if (d is BaseMultiLineVisual3D lines && lines.Owner != null)
					return lines.Owner;
				if (d is BaseVisual3D visual)
					return visual;
			}
			return null;
		}

		/// <summary>
		/// Where the ray under the window point meets the plan (Z = 0).
		/// </summary>
		private Point3D? PlanePoint(Point p)
		{
			if (mView == null)
				return null;
			Point inViewport = TranslatePoint(p, mView.Viewport);
			if (mView.mCamera.GetMousePositionOnPlane(inViewport, new Point3D(), new Vector3D(0, 0, 1), out Point3D on))
				return on;
			return null;
		}

		/// <summary>
		/// The model point under the window point: on the nearest visual when useHits and one is
		/// there, otherwise on the plan.
		/// </summary>
		public Point3D? WorldFromScreen(Point p, bool useHits)
		{
			if (useHits)
			{
				GetHits(p);
				var shape = mHitTestResult.FirstOrDefault(h => h.Type == HitType.Shape);
				if (shape != null)
					return shape.PointHit;
			}
			return PlanePoint(p);
		}

		/// <summary>
		/// The snap point of a shown visual within a few pixels of the mouse, nearest first.
		/// </summary>
		public Point3D? GetSnapPoint()
		{
			if (mView == null)
				return null;
			double reach = Math.Max(6.0, BaseVisual3D.AdornerPixelSize * 1.5);
			Point3D? best = null;
			double bestDistance = double.MaxValue;
			foreach (var v in BaseVisual3D.LiveVisuals().Where(v => v.SnapPoints.Count > 0 && v.CurrentlyVisible))
			{
				foreach (var sp in v.SnapPoints)
				{
					Point s = mView.GetTextCanvasPoint(sp);
					double d = (s - mMousePosition).Length;
					if (d <= reach && d < bestDistance)
					{
						bestDistance = d;
						best = sp;
					}
				}
			}
			return best;
		}

		#endregion

		#region Commands from the window

		public void ZoomToObject(BaseData dataItem)
		{
			if (dataItem?.Visual is BaseVisual3D visual)
				mView?.ZoomToVisual(visual);
		}

		/// <summary>
		/// The next drag of the left button draws the box to zoom onto.
		/// </summary>
		public void StartZoomBox()
		{
			mZoomBox = true;
			Cursor = Cursors.Cross;
		}

		/// <summary>
		/// Drops whatever is being drawn.
		/// </summary>
		public void Escape()
		{
			mRubberBanding.EndRubberBanding();
			mZoomBox = false;
			mStartDragPoint = null;
			mMouseDownPointRecorded = false;
			Cursor = Cursors.Arrow;
		}

		#endregion

		#region Mouse

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			Focus();
			Point p = e.GetPosition(this);
			mMousePosition = p;
			mMouseDownPoint = p;
			mMouseDownPointRecorded = true;
			GetHits(p);
			if (mZoomBox && !IsControlOrMiddle(e))
			{
				mRubberBanding.StartDraggingScreenBox(p);
				e.Handled = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point p = e.GetPosition(this);
			mMousePosition = p;
			if (mView == null || IsControlOrMiddle(e))
				return;

			GetHits(p);
			var shape = mHitTestResult.FirstOrDefault(h => h.Type == HitType.Shape);
			mView.ShowHover(shape?.Shape, p);

			Point3D? world = GetSnapPoint() ?? (Point3D?)shape?.PointHit ?? PlanePoint(p);
			if (world.HasValue)
			{
				mMouseCurrentLocation.SetLocation(world.Value);
				if (mRubberBanding.DraggingLine || mRubberBanding.DraggingPolygon)
				{
					Point3D at = world.Value;
					if (mView.mGrids.HasVisibleGrids && GetSnapPoint() == null)
						at = mView.mGrids.NearestGridPoint(at.X, at.Y, at.Z);
					if (!mRubberBanding.DraggingLine)
						at.Z = mStartDragPoint?.Z ?? 0.0;
					mRubberBanding.DragTo(at);
				}
			}
			if (mRubberBanding.DraggingScreenBox)
				mRubberBanding.DragScreenBoxTo(p);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			mMouseDownPointRecorded = false;
			if (mZoomBox)
			{
				if (mRubberBanding.DraggingScreenBox)
				{
					mView?.ZoomToBox(mRubberBanding.ScreenBoxStart, e.GetPosition(this), mRubberbandingScreenCanvas.ActualWidth, mRubberbandingScreenCanvas.ActualHeight);
					mRubberBanding.EndRubberBanding();
				}
				mZoomBox = false;
				Cursor = Cursors.Arrow;
				e.Handled = true;
			}
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			base.OnMouseWheel(e);
			if (mView == null)
				return;
			double factor = e.Delta > 0 ? 1.0 / Data.Preferences.GraphicZoomFactor.DoubleValue : Data.Preferences.GraphicZoomFactor.DoubleValue;
			mView.ZoomByAt(factor, e.GetPosition(mView.Viewport));
			e.Handled = true;
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			mView?.ShowHover(null, new Point());
		}

		private static bool IsControlOrMiddle(MouseEventArgs e)
		{
			return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || e.MiddleButton == MouseButtonState.Pressed;
		}

		#endregion
	}
}
