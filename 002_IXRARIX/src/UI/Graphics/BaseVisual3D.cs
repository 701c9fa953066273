using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Data;
using IXRARIX.UI.Filters;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The 3D picture of one data object. A visual keeps two model groups, one for the line views
	/// and one for the picture views, and shows the one the current drawing quality asks for.
	/// Derived visuals build the groups in RefreshGeometry and place them in SetTransformation;
	/// Update does both, then applies selection and visibility. A visual adds itself to its layer
	/// while it is visible and leaves it when it is not.
	/// </summary>
	public abstract partial class BaseVisual3D : ModelVisual3D, IDataVisual
	{
		public enum VisualObjectType
		{
			MODEL_OBJECT,
			RESULT_OBJECT,
			DESIGN_OBJECT
		}

		/// <summary>
		/// What a change touched, so a visual can redo only the part that depends on it. From
		/// JustLocation on, the changes move the object.
		/// </summary>
		public enum ETGraphicChangeType
		{
			DrawAttributes,
			Resolution,
			Transform,
			Shape,
			Geometry,
			UpdateList,
			JustLocation,
			Location,
			LocationAndOrientation,
			Position,
			Everything
		}

		/// <summary>
		/// Sizes and brushes a kind of visual is drawn with. PixelSize is the object's thickness on
		/// screen in pixels.
		/// </summary>
		public class PreferenceData
		{
			private readonly SolidColorBrush mSelectedBrush;
			private readonly SolidColorBrush mHighlightedBrush;
			private readonly double mHighlightedOpacity = 1.0;

			public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush materialBrush, double opacity = 1.0, SolidColorBrush highlightedBrush = null, double highlightedOpacity = 1.0)
			{
				PixelSize = pixelSize;
				NormalBrush = normalBrush;
				MaterialBrush = materialBrush;
				LineBrush = normalBrush;
				Opacity = opacity;
				mHighlightedBrush = highlightedBrush;
				mHighlightedOpacity = highlightedOpacity;
			}

			public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush materialBrush, SolidColorBrush selectedBrush, SolidColorBrush highlightedBrush)
				: this(pixelSize, normalBrush, materialBrush)
			{
				mSelectedBrush = selectedBrush;
				mHighlightedBrush = highlightedBrush;
			}

			public double PixelSize { get; }
			public double Opacity { get; }
			public SolidColorBrush NormalBrush { get; set; }
			public SolidColorBrush MaterialBrush { get; set; }
			public SolidColorBrush LineBrush { get; set; }

			/// <summary>
			/// The kind's own selection brush, or the shared selection colour.
			/// </summary>
			public SolidColorBrush SelectedBrush => mSelectedBrush ?? new SolidColorBrush(selectedMaterialColor);

			public SolidColorBrush HighlightedBrush
			{
				get
				{
					if (mHighlightedBrush == null)
						return new SolidColorBrush(highlightedColor);
					if (mHighlightedOpacity >= 1.0 || mHighlightedBrush.Opacity < 1.0)
						return mHighlightedBrush;
					var brush = mHighlightedBrush.Clone();
					brush.Opacity = mHighlightedOpacity;
					return brush;
				}
			}
		}

		#region Shared settings

		public static Color selectedMaterialColor = Colors.Red;
		public static Color highlightedColor = Colors.Gold;
		public static Color adornerColor = Colors.Blue;
		public static int AdornerPixelSize = 6;
		public static int loadArrowPixelLength = 30;
		public static int loadArrowPixelLineThickness = 2;
		public static int maximumLoadArrowCount = 10;
		public static double lineThickness = 2.0;

		/// <summary>
		/// A line of lineThickness pixels along local Z from 0 to 1, shared by every visual.
		/// </summary>
		public static MeshGeometry3D UnitLine = MakeUnitLine();

		private static readonly List<BaseVisual3D> sVisuals = new List<BaseVisual3D>();

		public static event EventHandler PreferencesChangedEvent
		{
			add { BaseGraphics.PreferencesChangedEvent += value; }
			remove { BaseGraphics.PreferencesChangedEvent -= value; }
		}

		private static MeshGeometry3D MakeUnitLine()
		{
			var line = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), lineThickness);
			line.Freeze();
			return line;
		}

		/// <summary>
		/// Rebuilds the shared objects from the shared settings; derived kinds set the settings
		/// first.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			UnitLine = MakeUnitLine();
		}

		/// <summary>
		/// A layer shows when it and every layer above it is visible.
		/// </summary>
		public static bool IsLayerVisible(GraphicObjectLayer layer)
		{
			for (var l = layer; l != null; l = l.Parent)
			{
				if (!l.Visible)
					return false;
			}
			return layer != null;
		}

		/// <summary>
		/// Rebuilds every live visual of one kind, e.g. all results after the displacement scale
		/// changed.
		/// </summary>
		public static void CreateVisualGeometry(VisualObjectType type)
		{
			foreach (var v in LiveVisuals().Where(v => v.ObjectType == type).ToList())
				v.Update();
		}

		/// <summary>
		/// After a project is loaded: the visuals of its objects stay, those of objects no longer
		/// in it leave their layers. Visuals without a data object (the mesh) are kept.
		/// </summary>
		internal static void KeepOnly(IEnumerable<BaseVisual3D> keep)
		{
			var set = new HashSet<BaseVisual3D>(keep);
			foreach (var v in sVisuals.ToList())
			{
				if (v.dataObject != null && !set.Contains(v))
				{
					v.RemoveVisual();
					sVisuals.Remove(v);
				}
			}
			foreach (var v in set)
			{
				if (!sVisuals.Contains(v))
					sVisuals.Add(v);
			}
		}

		/// <summary>
		/// Drops the visuals of every data object, before another project is opened.
		/// </summary>
		public static void ClearAllVisuals()
		{
			KeepOnly(Enumerable.Empty<BaseVisual3D>());
		}

		/// <summary>
		/// Visuals still in use: the current visual of their data object or placed in a layer.
		/// </summary>
		internal static List<BaseVisual3D> LiveVisuals()
		{
			sVisuals.RemoveAll(v => !v.IsLive);
			return sVisuals.ToList();
		}

		#endregion

		#region Fields

		protected BaseData dataObject;
		protected GraphicObjectLayer myLayer;
		protected Material myMaterial;
		protected Brush mGradientBrush;
		protected bool mAssignBackMaterial;

		protected Model3DGroup lineViewVisuals;
		protected Model3DGroup pictureViewVisuals;
		protected GeometryModel3D lineViewPlane;
		protected GeometryModel3D lineViewLines;
		protected GeometryModel3D pictureViewObject;
		protected GeometryModel3D pictureViewLines;

		protected VisualTransform lineViewTransform;
		protected VisualTransform pictureViewTransform;
		protected List<VisualTransform> additionalVisualTransforms = new List<VisualTransform>();

		/// <summary>
		/// Edges of picture-view solids, shown only in the picture views.
		/// </summary>
		protected BaseMultiLineVisual3D mWireFrame;

		private readonly List<VisualTransform> mPixelTransforms = new List<VisualTransform>();
		private List<Point3D> mSnapPoints = new List<Point3D>();
		private bool mBuilt;
		private GraphicObjectLayer.DrawingQualityType mBuiltQuality;
		private bool mHighlighted;

		#endregion

		protected BaseVisual3D(BaseData o, VisualObjectType type, GraphicObjectLayer layer)
		{
			dataObject = o;
			ObjectType = type;
			myLayer = layer;
			lineViewVisuals = new Model3DGroup();
			pictureViewVisuals = new Model3DGroup();
			mWireFrame = new BaseMultiLineVisual3D(this) { LineColor = Colors.Black, IsVisible = false };
			Children.Add(mWireFrame);
			InitializeClass();
			sVisuals.Add(this);
		}

		#region Properties

		public BaseData DataObject => dataObject;

		public VisualObjectType ObjectType { get; }

		public GraphicObjectLayer Layer => myLayer;

		protected abstract PreferenceData Preferences { get; }

		public virtual IBaseFilter Filter => null;

		public virtual GraphicMode ActiveViewType => BaseGraphics.ActiveViewType;

		/// <summary>
		/// The quality chosen in the model filter; model objects follow it.
		/// </summary>
		public virtual GraphicQuality ModelDrawingQuality => Filter?.DrawingQuality ?? GraphicQuality.LINE_VIEW;

		/// <summary>
		/// Picture or line view from the governing filter; model objects seen from another view
		/// are drawn transparent.
		/// </summary>
		public GraphicObjectLayer.DrawingQualityType DrawingQuality
		{
			get
			{
				GraphicQuality q = ObjectType == VisualObjectType.MODEL_OBJECT || Filter == null ? ModelDrawingQuality : Filter.DrawingQuality;
				bool picture = q == GraphicQuality.PICTURE_VIEW;
				if (ObjectType == VisualObjectType.MODEL_OBJECT && ActiveViewType != GraphicMode.Model)
					return picture ? GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY : GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY;
				return picture ? GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY : GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY;
			}
		}

		protected bool IsLineView
		{
			get
			{
				var q = DrawingQuality;
				return q == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || q == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY;
			}
		}

		/// <summary>
		/// The transform of the group the current quality shows.
		/// </summary>
		protected VisualTransform CurrentTransform => (IsLineView ? lineViewTransform : pictureViewTransform) ?? lineViewTransform ?? pictureViewTransform;

		public virtual bool FilterVisible => true;

		public virtual bool CurrentlyVisible => FilterVisible && IsLayerVisible(myLayer);

		/// <summary>
		/// How much result displacements are enlarged when drawn.
		/// </summary>
		protected virtual double DisplacementAmplificationFactor => 0.0;

		public virtual bool DrawLoadsAway => false;

		protected virtual bool HaveSnapPoints => false;

		public virtual bool CanHaveFlyBy => true;

		public virtual List<GraphicText> Text => new List<GraphicText>();

		public virtual string FlyOverText => dataObject?.Name;

		/// <summary>
		/// The visual's material; made from the preferences the first time it is asked for.
		/// </summary>
		public Material Material
		{
			get
			{
				if (myMaterial == null)
					SetMaterial(false);
				return myMaterial;
			}
		}

		protected virtual Brush DrawingBrush => IsLineView ? Preferences.LineBrush : Preferences.NormalBrush;

		public IReadOnlyList<Point3D> SnapPoints => mSnapPoints;

		internal bool IsLive => (dataObject != null && dataObject.Visual == this) || VisualTreeHelper.GetParent(this) != null;

		#endregion

		#region Building

		/// <summary>
		/// Sets up what every visual of the derived kind shares; runs in each constructor.
		/// </summary>
		protected virtual void InitializeClass()
		{
		}

		/// <summary>
		/// Places, builds, selects and shows the visual from its data.
		/// </summary>
		public virtual void Update()
		{
			SetTransformation(ETGraphicChangeType.Everything);
			RefreshGeometry();
			UpdateSelection();
			UpdateFilterVisibility();
		}

		/// <summary>
		/// Derived visuals build their groups first and call this last: it shows the group of the
		/// current quality, colours it and sizes its pixel parts.
		/// </summary>
		protected virtual void RefreshGeometry()
		{
			bool line = IsLineView;
			Content = line ? lineViewVisuals : pictureViewVisuals;
			mWireFrame.IsVisible = !line;
			mBuilt = true;
			mBuiltQuality = DrawingQuality;
			SetMaterial(mHighlighted);
			UpdatePixelTransforms();
		}

		/// <summary>
		/// Marks the transforms placed; derived visuals then place their geometry.
		/// </summary>
		protected virtual void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
		{
			if (lineViewTransform != null)
				lineViewTransform.HasBeenSet = true;
			if (pictureViewTransform != null)
				pictureViewTransform.HasBeenSet = true;
		}

		public virtual void UpdateSelection()
		{
			bool selected = dataObject != null && dataObject.IsSelected;
			lineViewTransform?.UpdateSelection(selected);
			if (pictureViewTransform != lineViewTransform)
				pictureViewTransform?.UpdateSelection(selected);
			foreach (var vt in additionalVisualTransforms)
				vt.UpdateSelection(selected);
			SetMaterial(mHighlighted);
		}

		/// <summary>
		/// Joins or leaves the layer as the visual becomes visible or hidden, building it first
		/// when it has never been built for the current quality.
		/// </summary>
		public virtual void UpdateFilterVisibility()
		{
			if (CurrentlyVisible)
			{
				if (!mBuilt || mBuiltQuality != DrawingQuality)
				{
					mBuilt = true;
					mBuiltQuality = DrawingQuality;
					Update();
					return;
				}
				AddIfNotInLayer();
			}
			else
			{
				TakeOutOfLayer();
			}
		}

		protected void AddIfNotInLayer()
		{
			if (myLayer == null)
				return;
			myLayer.Register(this);
			if (myLayer.Children.Contains(this))
				return;
			TakeOutOfLayer();
			myLayer.Children.Add(this);
		}

		private void TakeOutOfLayer()
		{
			if (VisualTreeHelper.GetParent(this) is ModelVisual3D parent)
				parent.Children.Remove(this);
		}

		/// <summary>
		/// Takes the visual off the screen and out of its layer.
		/// </summary>
		public virtual void RemoveVisual()
		{
			TakeOutOfLayer();
			myLayer?.Unregister(this);
		}

		#endregion

		#region Materials

		/// <summary>
		/// Chooses the brush: selection first, then highlight, then a result or unity brush, then
		/// the kind's colour for the filter's colour mode. Transparent qualities and the filter's
		/// highlight mode fade what is not selected.
		/// </summary>
		public void SetMaterial(bool highlighted = false)
		{
			mHighlighted = highlighted;
			bool selected = dataObject != null && dataObject.IsSelected;
			PreferenceData p = Preferences;
			Brush brush;
			if (selected)
				brush = p.SelectedBrush;
			else if (highlighted)
				brush = p.HighlightedBrush;
			else if (mGradientBrush != null)
				brush = mGradientBrush;
			else
				brush = DrawingBrush ?? p.NormalBrush;
			brush ??= Brushes.Gray;

			double opacity = brush.Opacity < 1.0 ? brush.Opacity : p.Opacity;
			var q = DrawingQuality;
			if (q == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY || q == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
				opacity *= 0.35;
			if (!selected && Filter != null && Filter.HighLightViewMode)
				opacity *= 0.3;

			Brush b = brush.Clone();
			b.Opacity = opacity;
			var material = new DiffuseMaterial(b);
			material.Freeze();
			myMaterial = material;
			AssignMaterials();
		}

		/// <summary>
		/// Colours the visual with a result or unity brush; null goes back to the normal colours.
		/// </summary>
		public void ReplaceNormalBrush(Brush brush)
		{
			mGradientBrush = brush;
			SetMaterial(mHighlighted);
		}

		internal void Highlight(bool on)
		{
			if (mHighlighted != on)
				SetMaterial(on);
		}

		protected virtual void AssignMaterials()
		{
			AssignMaterial(lineViewVisuals);
			if (pictureViewVisuals != lineViewVisuals)
				AssignMaterial(pictureViewVisuals);
			if (Content != null && Content != lineViewVisuals && Content != pictureViewVisuals)
				AssignMaterial(Content);
			AssignBackMaterials(Content);
		}

		protected virtual void AssignMaterial(Model3D m3)
		{
			if (m3 is Model3DGroup group)
			{
				foreach (Model3D child in group.Children)
					AssignMaterial(child);
			}
			else if (m3 is GeometryModel3D g && !g.IsFrozen)
			{
				g.Material = myMaterial;
			}
		}

		/// <summary>
		/// Gives every model a back face so open shapes show from both sides; with
		/// mAssignBackMaterial the back always follows the front.
		/// </summary>
		private void AssignBackMaterials(Model3D m3)
		{
			if (m3 is Model3DGroup group)
			{
				if (!group.IsFrozen)
				{
					foreach (Model3D child in group.Children)
						AssignBackMaterials(child);
				}
			}
			else if (m3 is GeometryModel3D g && !g.IsFrozen && (g.BackMaterial == null || mAssignBackMaterial))
			{
				g.BackMaterial = g.Material;
			}
		}

		#endregion

		#region Pixel sized parts

		/// <summary>
		/// Forgets the per-segment transforms of lines built earlier; callers clear the lines
		/// themselves.
		/// </summary>
		protected void ClearPixelTransformations()
		{
			mPixelTransforms.Clear();
		}

		/// <summary>
		/// Re-applies the pixel size to every pixel-sized part after a zoom.
		/// </summary>
		internal void UpdatePixelTransforms()
		{
			lineViewTransform?.UpdatePixelSize();
			if (pictureViewTransform != lineViewTransform)
				pictureViewTransform?.UpdatePixelSize();
			foreach (var vt in additionalVisualTransforms)
				vt.UpdatePixelSize();
			foreach (var vt in mPixelTransforms)
				vt.UpdatePixelSize();
			foreach (var lines in Children.OfType<BaseMultiLineVisual3D>())
				lines.UpdatePixelSize();
		}

		/// <summary>
		/// Joins the points with lines of the unit line's pixel thickness; more than two points
		/// make a closed outline.
		/// </summary>
		protected void CreateLines(List<Point3D> pts, MeshGeometry3D unitLine, ref Model3DGroup group)
		{
			group ??= new Model3DGroup();
			if (pts == null || pts.Count < 2)
				return;
			int count = pts.Count > 2 ? pts.Count : 1;
			for (int i = 0; i < count; i++)
			{
				Point3D a = pts[i];
				Point3D b = pts[(i + 1) % pts.Count];
				if ((b - a).Length == 0.0)
					continue;
				var vt = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
				vt.UpdateLineLocation(a, b, null);
				mPixelTransforms.Add(vt);
				group.Children.Add(new GeometryModel3D(unitLine, Material) { Transform = vt.Transform });
			}
		}

		/// <summary>
		/// Draws the edges of a solid made by sweeping the outlines (section coordinates) from p1
		/// to p2: the outline at both ends and the lengthwise edges at the corners. A curved
		/// section (front) keeps only every pointFrequency-th corner for the lengthwise edges.
		/// Back starts a new wire frame; false adds to the one already there.
		/// </summary>
		protected void AddWireFrame(List<List<Point>> outlines, Point3D p1, Point3D p2, Core.Interfaces.IVector3D localY, bool front, int pointFrequency, bool back)
		{
			var positions = new Point3DCollection();
			if (!back && mWireFrame.Positions != null)
			{
				foreach (var p in mWireFrame.Positions)
					positions.Add(p);
			}

			var vt = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
			vt.UpdateLineLocation(p1, p2, localY);
			Matrix3D m = vt.Transform.Value;
			double length = (p2 - p1).Length;

			foreach (var outline in outlines ?? new List<List<Point>>())
			{
				int n = outline.Count;
				int step = front && pointFrequency > 0 ? pointFrequency : 1;
				for (int i = 0; i < n; i++)
				{
					Point a = outline[i];
					Point b = outline[(i + 1) % n];
					positions.Add(m.Transform(new Point3D(a.X, a.Y, 0)));
					positions.Add(m.Transform(new Point3D(b.X, b.Y, 0)));
					positions.Add(m.Transform(new Point3D(a.X, a.Y, length)));
					positions.Add(m.Transform(new Point3D(b.X, b.Y, length)));
					if (i % step == 0)
					{
						positions.Add(m.Transform(new Point3D(a.X, a.Y, 0)));
						positions.Add(m.Transform(new Point3D(a.X, a.Y, length)));
					}
				}
			}
			positions.Freeze();
			mWireFrame.LineThickness = 1.0;
			mWireFrame.Positions = positions;
		}

		#endregion

		#region Snap points

		/// <summary>
		/// Snap points at the given points and at count evenly spaced points inside each span
		/// between them; more than two points make a closed outline. Null clears them.
		/// </summary>
		protected void CreateSnapPoints(List<Point3D> pts, double count)
		{
			mSnapPoints = new List<Point3D>();
			if (pts == null || pts.Count == 0)
				return;
			int inner = Math.Max(0, (int)count);
			int spans = pts.Count > 2 ? pts.Count : pts.Count - 1;
			if (spans == 0)
				mSnapPoints.Add(pts[0]);
			for (int i = 0; i < spans; i++)
			{
				Point3D a = pts[i];
				Point3D b = pts[(i + 1) % pts.Count];
				mSnapPoints.Add(a);
				for (int k = 1; k <= inner; k++)
					mSnapPoints.Add(a + (b - a) * (k / (double)(inner + 1)));
			}
			if (pts.Count == 2)
				mSnapPoints.Add(pts[1]);
		}

		public virtual void UpdateSnapPoints()
		{
		}

		#endregion

		#region Text

		/// <summary>
		/// Adds one label item to the two label lines: odd items go to the first line, even ones
		/// to the second, each line kept to maxLength characters.
		/// </summary>
		protected void addToBuffers(ref string buf1, ref string buf2, int maxLength, ref int sequence, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			text = text.Trim();
			if (sequence % 2 == 1)
				buf1 = Join(buf1, text, maxLength);
			else
				buf2 = Join(buf2, text, maxLength);
			sequence++;
		}

		private static string Join(string buffer, string text, int maxLength)
		{
			string joined = buffer.Length > 0 ? buffer + ", " + text : text;
			return joined.Length > maxLength ? joined.Substring(0, maxLength) : joined;
		}

		/// <summary>
		/// Where a model point lands on the text canvas; derived visuals may ask their window.
		/// </summary>
		protected virtual Point GetTextCanvasPoint(Point3D pt)
		{
			DependencyObject d = this;
			while (d != null && !(d is Viewport3DVisual))
				d = VisualTreeHelper.GetParent(d);
			Matrix3D m = GraphicsMathUtils.TryWorldToViewportTransform(d as Viewport3DVisual, out bool ok);
			if (!ok)
				return new Point(double.NaN, double.NaN);
			Point3D s = m.Transform(pt);
			return new Point(s.X, s.Y);
		}

		internal Point TextCanvasPoint(Point3D pt) => GetTextCanvasPoint(pt);

		#endregion
	}
}
