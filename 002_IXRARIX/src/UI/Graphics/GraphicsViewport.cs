using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Cameras;
using Ab3d.DirectX;
using Ab3d.Utilities;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Management;
using Change = IXRARIX.VisualFoundation.Data.Change;
using MouseCameraController = IXRARIX.VisualFoundation.Graphics.MouseCameraController;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The 3D window shared by the model, result and design views: a Viewport3D shown through
	/// the DirectX view, looked at by a target-position camera that the mouse controller turns
	/// and pans, with the labels, sticky notes, title, legends, axes and view cube over it. It
	/// owns the model, result and design layers, shows those the active view needs and keeps the
	/// visuals in step with the project's change notices.
	/// </summary>
	public class GraphicsViewport : UserControl
	{
		public readonly TargetPositionCamera mCamera;
		public readonly DXViewportView mDXViewportView;
		public readonly GraphicGrids mGrids;

		private readonly Viewport3D mViewport3D = new Viewport3D { ClipToBounds = true };
		private readonly MouseCameraController mController;
		private readonly TextCanvas mTextCanvas = new TextCanvas();
		private readonly NotesCanvas mNotesCanvas = new NotesCanvas();
		private readonly TextBlock mTitle = new TextBlock { Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, IsHitTestVisible = false };
		private readonly StackPanel mLegends = new StackPanel { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(8) };
		private readonly ViewCube mViewCube;
		private readonly Border mFlyOver = new Border { Background = new SolidColorBrush(Color.FromArgb(230, 255, 255, 225)), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(4), IsHitTestVisible = false, Visibility = Visibility.Collapsed };
		private readonly TextBlock mFlyOverText = new TextBlock();
		private readonly Canvas mOverlay = new Canvas { IsHitTestVisible = false };
		private readonly ModelVisual3D mLights = new ModelVisual3D();
		private readonly ModelVisual3D mAxes = new ModelVisual3D();
		private readonly List<VisualTransform> mAxisTransforms = new List<VisualTransform>();

		private static GraphicsViewport sCurrent;

		private ModelLayers mModelLayers;
		private ResultLayers mResultLayers;
		private DesignLayers mDesignLayers;

		private GraphicMode mMode = GraphicMode.Model;
		private string mPrintTitle;
		private double mPrintTitleSize;
		private bool mPrinting;
		private bool mClosed;
		private BaseVisual3D mHovered;
		private object mShownProject;
		private (double width, double distance, double heading, double attitude, double bank, Point3D target, Vector3D offset, double w, double h) mLastCamera;

		public GraphicsViewport()
		{
			mCamera = new TargetPositionCamera { TargetViewport3D = mViewport3D, Distance = 10000.0, CameraWidth = 1000.0 };
			mDXViewportView = new DXViewportView { Content = mViewport3D };

			mController = new MouseCameraController { TargetCamera = mCamera, EventsSourceElement = this };
			mController.SetParent(this, true);

			var ambient = new AmbientLight(Color.FromRgb(110, 110, 110));
			var lights = new Model3DGroup();
			lights.Children.Add(ambient);
			lights.Children.Add(new DirectionalLight(Color.FromRgb(150, 150, 150), new Vector3D(-0.4, -0.5, -1.0)));
			lights.Children.Add(new DirectionalLight(Color.FromRgb(70, 70, 70), new Vector3D(0.5, 0.4, 1.0)));
			mLights.Content = lights;
			mViewport3D.Children.Add(mLights);
			mViewport3D.Children.Add(mAxes);

			mGrids = new GraphicGrids();
			mViewport3D.Children.Add(mGrids.Visual);

			mViewCube = new ViewCube(TurnCamera);
			mFlyOver.Child = mFlyOverText;
			mOverlay.Children.Add(mFlyOver);

			var root = new Grid { ClipToBounds = true };
			root.Children.Add(mDXViewportView);
			root.Children.Add(mTextCanvas);
			root.Children.Add(mNotesCanvas);
			root.Children.Add(mTitle);
			root.Children.Add(mLegends);
			root.Children.Add(mViewCube);
			root.Children.Add(mOverlay);
			Content = root;
			Background = Brushes.White;
			Focusable = true;

			MakeLayers();
			sCurrent = this;

			Loaded += GraphicsViewport_Loaded;
			SizeChanged += (s, e) => CheckCamera();
			CompositionTarget.Rendering += OnRendering;
		}

		#region Properties

		/// <summary>
		/// Whether the window shows one of its 3D views.
		/// </summary>
		public static bool IsActiveGraphicWindow => BaseGraphics.ActiveViewType == GraphicMode.Model || BaseGraphics.ActiveViewType == GraphicMode.Results || BaseGraphics.ActiveViewType == GraphicMode.Design;

		public static bool IsActiveModelView => BaseGraphics.ActiveViewType == GraphicMode.Model;

		public FrameworkElement ViewCube => mViewCube;

		/// <summary>
		/// The 3D scene, for hit tests.
		/// </summary>
		public Viewport3D Viewport => mViewport3D;

		/// <summary>
		/// Set while the window is not yet loaded, so the visuals are loaded when it is.
		/// </summary>
		public bool NeedLoadAllVisuals { get; set; }

		/// <summary>
		/// The bar sizes the slab reinforcement legend shows.
		/// </summary>
		public IEnumerable<double> DesignBarSteps => mDesignLayers.DesignBarSteps;

		/// <summary>
		/// Raised after the camera moved, turned or zoomed.
		/// </summary>
		public event EventHandler CameraChanged;

		#endregion

		#region Camera

		private void GraphicsViewport_Loaded(object sender, RoutedEventArgs e)
		{
			if (VisualTreeHelper.GetChildrenCount(mViewport3D) > 0)
				mNotesCanvas.Viewport = VisualTreeHelper.GetChild(mViewport3D, 0) as Viewport3DVisual;
			if (NeedLoadAllVisuals)
				LoadAllVisuals(true);
			CheckCamera();
		}

		private void OnRendering(object sender, EventArgs e)
		{
			if (!mClosed && IsLoaded)
				CheckCamera();
		}

		/// <summary>
		/// After any change of camera or window size: the new pixel size goes to every pixel-sized
		/// part, and the labels follow.
		/// </summary>
		private void CheckCamera()
		{
			var now = (mCamera.CameraWidth, mCamera.Distance, mCamera.Heading, mCamera.Attitude, mCamera.Bank, mCamera.TargetPosition, mCamera.Offset, mViewport3D.ActualWidth, mViewport3D.ActualHeight);
			if (now.Equals(mLastCamera))
				return;
			mLastCamera = now;
			if (mViewport3D.ActualWidth > 0.0)
				BaseGraphics.PixelSize = mCamera.CameraWidth / mViewport3D.ActualWidth;
			foreach (var v in BaseVisual3D.LiveVisuals())
				v.UpdatePixelTransforms();
			foreach (var vt in mAxisTransforms)
				vt.UpdatePixelSize();
			mGrids.UpdatePixelSize();
			RefreshText();
			CameraChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Where a model point shows in the window.
		/// </summary>
		public Point GetTextCanvasPoint(Point3D pt)
		{
			return mCamera.Point3DTo2D(pt);
		}

		private void TurnCamera(Vector3D look, Vector3D up)
		{
			look.Normalize();
			up -= look * Vector3D.DotProduct(up, look);
			CameraUtils.CalculateCameraAngles(up, look, out double heading, out double attitude, out double bank);
			mCamera.Heading = heading;
			mCamera.Attitude = attitude;
			mCamera.Bank = bank;
			ZoomToVisibleExtents();
		}

		/// <summary>
		/// Scales the width the camera shows: below 1 zooms in.
		/// </summary>
		public void ZoomBy(double factor)
		{
			if (factor > 0.0)
				mCamera.CameraWidth *= factor;
		}

		/// <summary>
		/// Zooms while keeping the model point under the given window point where it is.
		/// </summary>
		public void ZoomByAt(double factor, Point at)
		{
			if (!(factor > 0.0))
				return;
			Point3D center = mCamera.TargetPosition + mCamera.Offset;
			if (mCamera.GetMousePositionOnPlane(at, center, mCamera.LookDirection, out Point3D under))
				mCamera.Offset += (under - center) * (1.0 - factor);
			mCamera.CameraWidth *= factor;
		}

		/// <summary>
		/// Moves the view by fractions of the window's width and height.
		/// </summary>
		public void Pan(double horizontalPercentage, double verticalPercentage)
		{
			mController.MoveCamera(horizontalPercentage * ActualWidth, verticalPercentage * ActualHeight);
		}

		/// <summary>
		/// Turns the view by fractions of a full turn, about the screen's vertical and horizontal
		/// axes.
		/// </summary>
		public void Rotate(double leftRightPercentage, double topBottomPercentage)
		{
			// The controller turns the view an eighth of a degree per pixel of drag.
			mController.RotateCamera(leftRightPercentage * 360.0 * 8.0, topBottomPercentage * 360.0 * 8.0);
		}

		public void ZoomToVisibleExtents()
		{
			ZoomTo(VisibleBounds());
		}

		private static Rect3D VisibleBounds()
		{
			var bounds = Rect3D.Empty;
			foreach (var v in BaseVisual3D.LiveVisuals().Where(v => v.CurrentlyVisible && VisualTreeHelper.GetParent(v) != null))
				bounds.Union(VisualTreeHelper.GetDescendantBounds(v));
			return bounds;
		}

		public void ZoomToVisual(BaseVisual3D visual)
		{
			if (visual != null)
				ZoomTo(VisualTreeHelper.GetDescendantBounds(visual));
		}

		/// <summary>
		/// Centres the box and sizes the camera so it fills the window with a margin.
		/// </summary>
		private void ZoomTo(Rect3D box)
		{
			if (box.IsEmpty)
				return;
			var center = new Point3D(box.X + box.SizeX / 2.0, box.Y + box.SizeY / 2.0, box.Z + box.SizeZ / 2.0);
			Vector3D look = mCamera.LookDirection;
			Vector3D up = mCamera.CurrentCamera.UpDirection;
			Vector3D right = Vector3D.CrossProduct(look, up);
			right.Normalize();
			up.Normalize();

			double halfW = 0.0, halfH = 0.0;
			foreach (double x in new[] { box.X, box.X + box.SizeX })
				foreach (double y in new[] { box.Y, box.Y + box.SizeY })
					foreach (double z in new[] { box.Z, box.Z + box.SizeZ })
					{
						Vector3D d = new Point3D(x, y, z) - center;
						halfW = Math.Max(halfW, Math.Abs(Vector3D.DotProduct(d, right)));
						halfH = Math.Max(halfH, Math.Abs(Vector3D.DotProduct(d, up)));
					}

			double aspect = ActualHeight > 0.0 ? ActualWidth / ActualHeight : 1.0;
			double width = Math.Max(2.0 * halfW, 2.0 * halfH * aspect) * 1.15;
			double diagonal = new Vector3D(box.SizeX, box.SizeY, box.SizeZ).Length;
			mCamera.TargetPosition = center;
			mCamera.Offset = new Vector3D();
			mCamera.Distance = Math.Max(100.0, 2.0 * diagonal);
			mCamera.CameraWidth = width > 0.0 ? width : Math.Max(1.0, diagonal);
		}

		/// <summary>
		/// Zooms onto a box dragged on the window, whose size is width by height.
		/// </summary>
		public void ZoomToBox(Point p1, Point p2, double width, double height)
		{
			double dx = Math.Abs(p2.X - p1.X), dy = Math.Abs(p2.Y - p1.Y);
			if (dx < 2.0 || dy < 2.0 || !(width > 0.0) || !(height > 0.0))
				return;
			var mid = new Point((p1.X + p2.X) / 2.0, (p1.Y + p2.Y) / 2.0);
			mController.MoveCamera(mid.X - width / 2.0, mid.Y - height / 2.0);
			mCamera.CameraWidth *= Math.Max(dx / width, dy / height);
		}

		/// <summary>
		/// Selects every shown object that lies wholly inside the box dragged on the window.
		/// </summary>
		public void SelectWhatsInsideBox(Point p1, Point p2)
		{
			var box = new Rect(p1, p2);
			var inside = new List<BaseData>();
			foreach (var v in BaseVisual3D.LiveVisuals().Where(v => v.DataObject != null && v.CurrentlyVisible && VisualTreeHelper.GetParent(v) != null))
			{
				Rect3D b = VisualTreeHelper.GetDescendantBounds(v);
				if (b.IsEmpty)
					continue;
				bool all = true;
				foreach (double x in new[] { b.X, b.X + b.SizeX })
					foreach (double y in new[] { b.Y, b.Y + b.SizeY })
						foreach (double z in new[] { b.Z, b.Z + b.SizeZ })
							all &= box.Contains(GetTextCanvasPoint(new Point3D(x, y, z)));
				if (all && !inside.Contains(v.DataObject))
					inside.Add(v.DataObject);
			}
			if (inside.Count > 0)
				VF.Controller.ChangeSelection(inside);
		}

		public void Write(BinaryWriter stream)
		{
			stream.Write(mCamera.Heading);
			stream.Write(mCamera.Attitude);
			stream.Write(mCamera.Bank);
			stream.Write(mCamera.Distance);
			stream.Write(mCamera.CameraWidth);
			Point3D t = mCamera.TargetPosition;
			stream.Write(t.X);
			stream.Write(t.Y);
			stream.Write(t.Z);
			Vector3D o = mCamera.Offset;
			stream.Write(o.X);
			stream.Write(o.Y);
			stream.Write(o.Z);
		}

		public void Read(BinaryReader stream)
		{
			mCamera.Heading = stream.ReadDouble();
			mCamera.Attitude = stream.ReadDouble();
			mCamera.Bank = stream.ReadDouble();
			mCamera.Distance = stream.ReadDouble();
			mCamera.CameraWidth = stream.ReadDouble();
			mCamera.TargetPosition = new Point3D(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
			mCamera.Offset = new Vector3D(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
		}

		#endregion

		#region Views and layers

		/// <summary>
		/// Records the view the window now shows; every visual checks whether it still shows.
		/// </summary>
		public void UpdateGraphicViewType(GraphicMode mode)
		{
			BaseGraphics.ActiveViewType = mode;
			if (mode == GraphicMode.Model || mode == GraphicMode.Results || mode == GraphicMode.Design)
				mMode = mode;
			UpdateVisibility();
		}

		/// <summary>
		/// Shows the layers of a view: the model (whose loads also serve the other views) and the
		/// view's own layers and legends.
		/// </summary>
		public void UpdateLayers(GraphicMode mode)
		{
			mMode = mode;
			foreach (var layer in new GraphicObjectLayer[] { mModelLayers, mResultLayers, mDesignLayers })
				mViewport3D.Children.Remove(layer);
			mViewport3D.Children.Add(mModelLayers);
			mLegends.Children.Clear();

			if (VF.Controller.IsProjectOpen)
			{
				if (mode == GraphicMode.Results)
				{
					mViewport3D.Children.Add(mResultLayers);
					foreach (var bar in mResultLayers.ColorBars)
						mLegends.Children.Add(bar);
					mModelLayers.SetServiceCasesForResultsView(ResultFilter.Filter.VisibleResultCase);
					mResultLayers.SetResultCaseLayer(ResultFilter.Filter.VisibleResultCase);
					mResultLayers.UpdateAllLegendsAndDiagrams();
				}
				else if (mode == GraphicMode.Design)
				{
					mViewport3D.Children.Add(mDesignLayers);
					foreach (var bar in mDesignLayers.ColorBars)
						mLegends.Children.Add(bar);
					mDesignLayers.MakeMissingVisuals();
					mModelLayers.SetServiceCasesForDesignView();
					if (VF.Controller.Project.IsDesignDone)
						mDesignLayers.Reset();
				}
				else if (ModelFilter.Filter.VisibleServiceCase != null)
				{
					mModelLayers.SetServiceCaseLayer(ModelFilter.Filter.VisibleServiceCase);
				}
			}
			UpdateVisibility();
		}

		/// <summary>
		/// Every layer and visual checks whether it shows; the window's own parts follow the
		/// active filter.
		/// </summary>
		private void UpdateVisibility()
		{
			foreach (var layer in new GraphicObjectLayer[] { mModelLayers, mResultLayers, mDesignLayers })
				UpdateLayerTree(layer);
			foreach (var v in BaseVisual3D.LiveVisuals())
				v.UpdateFilterVisibility();
			UpdateWindowParts();
			mGrids.Refresh(VisibleBounds());
			RefreshText();
		}

		private static void UpdateLayerTree(GraphicObjectLayer layer)
		{
			layer.UpdateLayerVisibility();
			foreach (var child in layer.ChildLayers.ToList())
				UpdateLayerTree(child);
		}

		private BaseFilter ActiveFilter
		{
			get
			{
				switch (mMode)
				{
					case GraphicMode.Results:
						return ResultFilter.Filter;
					case GraphicMode.Design:
						return DesignFilter.Filter;
					default:
						return ModelFilter.Filter;
				}
			}
		}

		/// <summary>
		/// Title, axes, view cube and background from the filter and the preferences.
		/// </summary>
		private void UpdateWindowParts()
		{
			BaseFilter filter = ActiveFilter;
			Background = new SolidColorBrush(ProgramColors.WindowBackgroundPreference.ColorValue.ToMediaColor());
			mViewCube.Visibility = filter.ViewCube && !mPrinting ? Visibility.Visible : Visibility.Hidden;
			mAxes.Content = filter.ShowAxes ? Axes() : null;

			if (mPrinting)
			{
				mTitle.Text = mPrintTitle ?? (VF.Controller.IsProjectOpen ? VF.Controller.SmartProjectTitle : "");
				mTitle.FontSize = mPrintTitleSize;
				mTitle.Visibility = Visibility.Visible;
			}
			else
			{
				mTitle.Text = VF.Controller.IsProjectOpen ? VF.Controller.SmartProjectTitle : "";
				mTitle.FontSize = 14.0;
				mTitle.Visibility = filter.ShowProjectTitle ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The global axes at the origin: X, Y and Z arrows of a fixed size on screen.
		/// </summary>
		private Model3DGroup Axes()
		{
			mAxisTransforms.Clear();
			var group = new Model3DGroup();
			int length = Math.Max(10, GraphicSizes.GlobalAxisLength);
			int thickness = Math.Max(1, GraphicSizes.GlobalAxisThickness / 2);
			var axes = new[]
			{
				(new Vector3D(1, 0, 0), ProgramColors.AxisXColorPreference.ColorValue.ToMediaColor()),
				(new Vector3D(0, 1, 0), ProgramColors.AxisYColorPreference.ColorValue.ToMediaColor()),
				(new Vector3D(0, 0, 1), ProgramColors.AxisZColorPreference.ColorValue.ToMediaColor())
			};
			foreach (var (dir, color) in axes)
			{
				var vt = new IXRARIX.UI.Graphics.VisualTransform(IXRARIX.UI.Graphics.VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM);
				vt.UpdatePosition(0, 0, 0);
				mAxisTransforms.Add(vt);
				var material = new DiffuseMaterial(new SolidColorBrush(color));
				group.Children.Add(new GeometryModel3D(BaseVisual3D.Arrow(dir, length, thickness, false, 3), material) { BackMaterial = material, Transform = vt.Transform });
			}
			return group;
		}

		/// <summary>
		/// Shows the grids while the view draws on them.
		/// </summary>
		public void ShowGridLines(bool show)
		{
			mGrids.Show(show);
		}

		/// <summary>
		/// Puts a title over the picture for printing: the given one, or the project's when null.
		/// </summary>
		public void MoveTitleBlockForPrinting(string title, int fontSize)
		{
			mPrinting = true;
			mPrintTitle = title;
			mPrintTitleSize = fontSize;
			UpdateWindowParts();
			UpdateLayout();
		}

		public void RestoreTitleBlock()
		{
			mPrinting = false;
			mPrintTitle = null;
			UpdateWindowParts();
		}

		/// <summary>
		/// Redraws the labels of the shown visuals and the sticky notes.
		/// </summary>
		public void RefreshText()
		{
			mTextCanvas.UpdateText(BaseVisual3D.LiveVisuals().Where(v => v.CurrentlyVisible && VisualTreeHelper.GetParent(v) != null));
			if (mNotesCanvas.Viewport != null && VF.Controller.IsProjectOpen)
				mNotesCanvas.UpdateText(mMode);
		}

		/// <summary>
		/// Hover feedback: the object under the mouse is highlighted and, where the filter allows,
		/// its fly-over text shown beside the mouse.
		/// </summary>
		public void ShowHover(BaseVisual3D visual, Point at)
		{
			if (mHovered != visual)
			{
				mHovered?.Highlight(false);
				mHovered = visual;
				mHovered?.Highlight(true);
			}

			string text = visual != null && visual.CanHaveFlyBy && ActiveFilter.FlyByTips ? visual.FlyOverText : null;
			if (string.IsNullOrEmpty(text))
			{
				mFlyOver.Visibility = Visibility.Collapsed;
				return;
			}
			mFlyOverText.Text = text.Trim('\n');
			Canvas.SetLeft(mFlyOver, at.X + 16);
			Canvas.SetTop(mFlyOver, at.Y + 16);
			mFlyOver.Visibility = Visibility.Visible;
		}

		#endregion

		#region Project changes

		/// <summary>
		/// Builds every visual afresh from the open project.
		/// </summary>
		public void LoadAllVisuals(bool zoomToExtents)
		{
			NeedLoadAllVisuals = false;
			if (!VF.Controller.IsProjectOpen)
				return;

			var objects = VF.Controller.Project.AllSelectableObjects.ToList();
			mModelLayers.MakeMissingVisuals(objects);
			BaseVisual3D.KeepOnly(objects.Select(o => o.Visual).OfType<BaseVisual3D>());
			foreach (var v in BaseVisual3D.LiveVisuals())
				v.Update();
			mModelLayers.DrawMeshedPlates();
			UpdateLayers(mMode);
			if (zoomToExtents)
				ZoomToVisibleExtents();
		}

		/// <summary>
		/// Brings the visuals in line with a change of the project.
		/// </summary>
		public void OnChange(Change change)
		{
			if (mClosed || change == null || !VF.Controller.IsProjectOpen)
				return;

			switch (change.Type)
			{
				case ChangeType.Project:
				{
					// A project that was not shown before is a new or opened one: it is shown whole.
					bool newProject = !ReferenceEquals(VF.Controller.Project, mShownProject);
					mShownProject = VF.Controller.Project;
					BaseGraphics.RaisePreferencesChanged();
					if (newProject)
					{
						mResultLayers.ClearLayers();
						mModelLayers.DeleteMesh();
					}
					if (IsLoaded)
						LoadAllVisuals(newProject);
					else
						NeedLoadAllVisuals = true;
					return;
				}

				case ChangeType.MeshingDone:
					mModelLayers.DrawMeshedPlates();
					break;

				case ChangeType.AnalysisDone:
					// The new results made their visuals as they joined the project.
					if (mMode == GraphicMode.Results)
						UpdateLayers(mMode);
					break;

				case ChangeType.DesignDone:
					mDesignLayers.MakeMissingVisuals();
					if (mMode == GraphicMode.Design)
						mDesignLayers.Reset();
					break;

				case ChangeType.Selection:
					foreach (var v in BaseVisual3D.LiveVisuals())
						v.UpdateSelection();
					break;
			}

			foreach (var removed in change.Removed)
				(removed?.Visual as BaseVisual3D)?.RemoveVisual();
			var touched = change.Added.Concat(change.Modified).Where(o => o != null).ToList();
			mModelLayers.MakeMissingVisuals(touched);
			if (change.Type != ChangeType.Selection)
			{
				foreach (var data in touched)
					data.Visual?.Update();
			}

			if (change.DeleteMesh)
				mModelLayers.DeleteMesh();
			if (change.DeleteAnalysisResults)
				mResultLayers.ClearLayers();
			if (change.DeleteUnityChecks)
				mDesignLayers.DeleteUnityChecks();
			if (touched.Count > 0 || change.Removed.Any())
				mModelLayers.DrawColumnLines?.Invoke();

			UpdateWindowParts();
			mGrids.Refresh(Rect3D.Empty);
			RefreshText();
		}

		/// <summary>
		/// The filters start afresh after a project closes, so the layers that follow them are made
		/// anew and the closed project's visuals dropped.
		/// </summary>
		public static void OnProjectClosed()
		{
			sCurrent?.ResetLayers();
		}

		private void ResetLayers()
		{
			foreach (var layer in new GraphicObjectLayer[] { mModelLayers, mResultLayers, mDesignLayers })
			{
				layer.UnsubscribeAllHandlers();
				mViewport3D.Children.Remove(layer);
			}
			BaseVisual3D.KeepOnly(Enumerable.Empty<BaseVisual3D>());
			mShownProject = null;
			MakeLayers();
			UpdateLayers(mMode);
		}

		private void MakeLayers()
		{
			mModelLayers = new ModelLayers();
			mResultLayers = new ResultLayers();
			mDesignLayers = new DesignLayers();
		}

		/// <summary>
		/// Stops drawing; the window is being dropped.
		/// </summary>
		public void Close()
		{
			mClosed = true;
			if (sCurrent == this)
				sCurrent = null;
			CompositionTarget.Rendering -= OnRendering;
			foreach (var layer in new GraphicObjectLayer[] { mModelLayers, mResultLayers, mDesignLayers })
				layer.UnsubscribeAllHandlers();
			mViewport3D.Children.Clear();
		}

		#endregion
	}
}
