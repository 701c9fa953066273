/*
 * Draws a pier as a vertical member in the 3D scene. In line view it uses one shared unit-length
 * line mesh that a transform stretches into place; in picture view it uses an extruded
 * cross-section with a wireframe. The size, colour, preferences and line mesh are static, shared
 * by every pier visual, and rebuilt whenever graphics preferences change. Position changes
 * recompute the end points and feed both view transforms, while shape changes rebuild the
 * cross-section only in picture view. Labels and fly-over text are built from the pier name and
 * its shape dimensions, formatted through Unit.show.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

using IXRARIX.Core.Geometry;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Units;

using Shape = IXRARIX.VisualFoundation.Data.Structure.PierShape;
using TransformType = IXRARIX.UI.Graphics.VisualTransform.ETTransformType;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

using IXRARIX.VisualFoundation.Management;
using IXRARIX.UI.Utilities;

using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Graphics
{
	public class PierVisual : VFBaseVisual3D
	{
		public static int pierSize;
        public static Color pierColor;
		protected double maxMemberDimension;
		protected Vector3D extrudeVector = new Vector3D();
		protected Pier mPier;

		/// <summary>
		/// Shared by every pier visual, so replacing it here affects all of them at once.
		/// </summary>
		public static BaseVisual3D.PreferenceData pierPreferences;
		protected static MeshGeometry3D pierLine = null;  // used for the line view quality

		private bool refreshing = false;

		static PierVisual()
		{
			// pierSize and pierColor have no initializers, so these preferences hold their default
			// values until UpdateStaticObjects replaces them.
			pierPreferences = new BaseVisual3D.PreferenceData(pierSize, Brushes.DimGray,
                new SolidColorBrush(pierColor), 0.8);
			// A single static subscription means one preference change rebuilds the shared objects
			// once for all piers, rather than once per instance.
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		private static void OnPreferencesChange(object sender, System.EventArgs args)
		{
			UpdateStaticObjects();
		}

		public static void UpdateStaticObjects()
		{
			// The pier is drawn three times thicker than an ordinary member; for example, a member
			// thickness of 2 gives a pierSize of 6.
			pierSize = GraphicSizes.MemberThickness * 3;
            pierColor = ProgramColors.ColumnColorPreference.ColorValue.ToMediaColor();
            pierPreferences = new BaseVisual3D.PreferenceData(
                pierSize, Brushes.DimGray, new SolidColorBrush(pierColor), 0.8);
			// Builds a unit-length line along Z from the origin, which the line view transform
			// stretches between the pier's end points. Freezing the mesh and its collections makes
			// it unmodifiable so the same instance can be shared by every pier visual.
			pierLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), pierSize, 16, true, false);
			pierLine.Positions.Freeze();
			pierLine.TriangleIndices.Freeze();
			pierLine.Freeze();
		}

        public PierVisual(Pier c, VisualObjectType type, GraphicObjectLayer myLayer)
            : base(c, type, myLayer)
        {
            mPier = c;
            maxMemberDimension = c.LongestSide;
            Construct();
        }

		/// <summary>
		/// Builds the shared mesh lazily when no preference change has happened yet, so pierLine is
		/// not null when line view geometry is assigned.
		/// </summary>
		protected override void InitializeClass()
		{
			if (pierLine == null)
				UpdateStaticObjects();
		}

		private void Construct()
		{
			// The line view combines pixel sizing, line placement and offset. The picture view
			// combines shape-line placement with the offset, because its geometry is already built
			// to real size.
			lineViewTransform = new VisualTransform((TransformType.PIXEL_XY_TRANSFORM | TransformType.LINE_TRANSFORM | TransformType.OFFSET_TRANSFORM));
			pictureViewTransform = new VisualTransform(
				(TransformType.SHAPE_LINE_TRANSFORM | TransformType.OFFSET_TRANSFORM));
		}

		#region Properties

		protected override BaseVisual3D.PreferenceData Preferences
		{
			get
			{
                // Same lazy guard as InitializeClass, because preferences may be read before the
                // class is initialized.
                if (pierLine == null)
                    UpdateStaticObjects();
				if (mPier != null)
                {
                    Color c = pierColor;
					// Rebuilds the brush only when the colour differs. The line brush is set to
					// the same brush instance, so both always show the pier colour.
					if (pierPreferences.NormalBrush.Color != c)
					{
						pierPreferences.NormalBrush = new SolidColorBrush(c);
						pierPreferences.LineBrush = pierPreferences.NormalBrush;
					}
				}
				return pierPreferences;
			}
		}

		#endregion

		/// <summary>
		/// Rebuilds the picture view geometry: the pier's local section becomes a single outer loop
		/// with no holes, extruded by PierLength. A wireframe is then added along the full-length
		/// end points.
		/// </summary>
		private void SetupCrossSection()
		{
			// Set offset so we can have local coordinates
			modelOffset.X = mPier.X;
			// Z stays at 0, so the extrusion starts at the base plane and the height comes only
			// from the extrusion and end points.
			modelOffset.Y = mPier.Y;
			modelOffset.Z = 0;

			if (pictureViewObject == null)
                pictureViewObject = new GeometryModel3D();

			List<List<Point>> shape = new List<List<Point>>();
			List<Point> points = new List<Point>();

			foreach (var v in mPier.LocalSection)
				points.Add(new Point(v.X, v.Y));
			shape.Add(points);

			MeshGeometry3D extrudedMesh = IXRARIX.UI.Graphics.BaseVisual3D.CreateExtrudedMeshGeometry(
				shape, new List<List<Point>>(), true, PierLength, false, 0);
			pictureViewObject.Geometry = extrudedMesh;
			pictureViewObject.Material = Material;
			pictureViewObject.Transform = pictureViewTransform.Transform;

			// We need to refresh the picture view
			pictureViewVisuals.Children.Clear();
			pictureViewVisuals.Children.Add(pictureViewObject);

			Point3D p1, p2;
			// forcePictureView is true so the wireframe spans the real pier length even when the
			// current quality is a line view.
			EndPoints(out p1, out p2, true);
			AddWireFrame(new List<List<Point>>() { points }, p1, p2, localY,
						 mPier.Shape == Shape.Circle, 4, true);
			ClearPixelTransformations();
		}

		protected override void RefreshGeometry()
		{
			// The flag suppresses Shape-triggered cross-section rebuilds in SetTransformation
			// while this refresh runs; it is reset at the end.
			refreshing = true;
			if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
				DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
			{
				// Each refresh creates a new model but reuses the frozen shared pierLine mesh; its
				// own transform gives each pier its location and length.
				GeometryModel3D modelAppearance = new GeometryModel3D();
				SetMaterial(false);
                lineViewVisuals.Children.Clear();
				modelAppearance.Material = Material;
				modelAppearance.Geometry = pierLine;
				modelAppearance.Transform = lineViewTransform.Transform;
				lineViewVisuals.Children.Add(modelAppearance);
			}
			base.RefreshGeometry();
			UpdateSnapPoints();
			refreshing = false;
		}

		#region Protected Properties
		public double PierLength
		{
			get { return CalcPierLength(mPier); }
		}
		#endregion

		/// <summary>
		/// Adds half the floor thickness to the pier length; for example, a length of 300 with a
		/// thickness of 20 gives 310.
		/// </summary>
		public static double CalcPierLength(Pier p)
		{
			double len = p.Length;
			double floorThickness = VF.Controller.Project.Model.Thickness(p);

			return len + floorThickness / 2.0;
		}

		#region Properties
		private IXRARIX.Core.Geometry.Vector3D localY
		{
			get { return new IXRARIX.Core.Geometry.Vector3D(0, 1.0, 0); }
		}
		#endregion

		private void EndPoints(out Point3D p1, out Point3D p2, bool forcePictureView)
		{
			EndPoints(modelOffset, PierLength, DrawingQuality, forcePictureView, out p1, out p2);
        }

        /// <summary>
        /// Computes the bottom and top points of the pier. When a boundary exists at the pier's
        /// X/Y, the bottom is lowered by half the boundary mesh thickness.
        /// </summary>
        public static void EndPoints(Vector3D offset, double length, GraphicObjectLayer.DrawingQualityType quality, bool forcePictureView, out Point3D p1, out Point3D p2)
        {
            double offsetTop = 0;
            if (VF.Controller.Project.HasBoundaryAt(offset.X, offset.Y))
            {
                 var b = VF.Controller.Project.BoundaryAt(offset.X, offset.Y);
                offsetTop = (b.Mesh.Thickness) / 2.0;
            }

            // The +- added values is to make the length draw better without overlapping issues
            p1 = new Point3D(offset.X, offset.Y, offset.Z - offsetTop - 0.5);
            p2 = new Point3D(offset.X, offset.Y, offset.Z + length + 1);

            if (!forcePictureView)
            {
                // The picture view is set already in the setupCrossSection method
                if (quality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                    quality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                {
                    // In line views the Z values become 0 and 1 while X and Y keep the pier
                    // location.
                    p1.Z = 0;
                    p2.Z = 1.0;
                }
            }
        }


		/// <summary>
		/// Base is called with the given type on every call. "Everything" is then split into a
		/// Shape call followed by a Position call, so base runs three times in that case.
		/// </summary>
		protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
		{
			// Transform is frozen before base is called.
			Transform.Freeze();
			base.SetTransformation(type);
            if (type == BaseVisual3D.ETGraphicChangeType.Everything)
            {
                SetTransformation(BaseVisual3D.ETGraphicChangeType.Shape);
                SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
            }
            else
            {
                switch (type)
                {
                    case BaseVisual3D.ETGraphicChangeType.Position:
                        Point3D p1, p2;
                        // The same end points feed both transforms so the line and picture views
                        // stay aligned. Because forcePictureView is false, the line view receives
                        // the 0-to-1 Z range.
                        this.EndPoints(out p1, out p2, false);
                        lineViewTransform.UpdateLineLocation(p1, p2, localY, false, false, 1.0);
                        pictureViewTransform.UpdateLineLocation(p1, p2, localY, false, false, 1.0);
                        break;
                    case BaseVisual3D.ETGraphicChangeType.Shape:
                        // Only picture view needs the extruded section, and rebuilding is skipped
                        // during RefreshGeometry.
                        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY &&
                            !refreshing )
                        {
                            SetupCrossSection();
                        }
                        break;
                }// switch(type)
            }
        }

		public override void Update()
		{
			// Rebuilds the cross-section whatever the quality, then lets the base class finish the
			// update.
			SetupCrossSection();
			base.Update();
		}

        public override List<GraphicText> Text
        {
            get
            {
                // The list stays empty when neither name nor shape text is produced; otherwise it
                // holds one label.
                List<GraphicText> retval = new List<GraphicText>();
                string buf1, buf2;
                GetMemberPropertyBuffers(out buf1, out buf2);
                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    GraphicText gt = new GraphicText();
                    gt.Vector = new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
                    Point3D sPoint = mPier.ToMediaPoint3D();
                    Point3D ePoint = new Point3D(sPoint.X, sPoint.Y, sPoint.Z);
                    ePoint.Z += PierLength;
                    // The label sits at the midpoint between the pier's point and that point
                    // raised by PierLength.
                    Point3D center = new Point3D((sPoint.X + ePoint.X) / 2.0, (sPoint.Y + ePoint.Y) / 2.0,
                        (sPoint.Z + ePoint.Z) / 2.0);
                    // Picture view spaces the lines by 1.5 times the longest side of the section;
                    // other views use a pixel-based spacing.
                    if (Filter.DrawingQuality == IXRARIX.UI.Filters.GraphicQuality.PICTURE_VIEW)
                        gt.LineSpacing = maxMemberDimension * 1.5;
                    else
                        gt.LineSpacing = this.Preferences.PixelSize * BaseGraphics.PixelSize * 2.0;
                    gt.Location3D = center;

                    // The paragraph holds one or two lines, depending on which buffers are
                    // non-empty.
                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        gt.Paragraph = new string[2];
                        gt.Paragraph[0] = buf1;
                        gt.Paragraph[1] = buf2;
                        retval.Add(gt);
                    }
                    else if (buf1.Length > 0)
                    {
                        gt.Paragraph = new string[1];
                        gt.Paragraph[0] = buf1;
                        retval.Add(gt);
                    }
                    else if (buf2.Length > 0)
                    {
                        gt.Paragraph = new string[1];
                        gt.Paragraph[0] = buf2;
                        retval.Add(gt);
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Each enabled filter item is passed in order, name first and then shape, to addToBuffers
        /// with a limit of 256.
        /// </summary>
        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
            int descriptionLength = 1;
            var filter = ModelFilter.Filter;
            var rf = ResultFilter.Filter;
            if (filter.ShowPierName)
            {
                string dataBuffer = this.mPier.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref descriptionLength, dataBuffer);
            }
            if (filter.ShowPierShape)
            {
                string dataBuffer = "";
                ETShowUnit showType = ETShowUnit.SHOW_UNIT;
                // Circles and octagons show a radius and squares a single width; every other shape
                // shows width and height.
                if (mPier.Shape == Shape.Circle || mPier.Shape == Shape.Octagon)
                    dataBuffer += " Rad. - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Radius,
                                                        ETUnitFormat.NICE_UNIT, -1, showType);
                else if (mPier.Shape == Shape.Square)
                    dataBuffer += " Sq. - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Width,
                                                        ETUnitFormat.NICE_UNIT, -1, showType);
                else
                    dataBuffer = " W - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Width,
                                            ETUnitFormat.NICE_UNIT, -1, showType) +
                       ", H - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Height, ETUnitFormat.NICE_UNIT, -1, showType);
                addToBuffers(ref buf1, ref buf2, 256, ref descriptionLength, dataBuffer);
            }
        }

		public override void UpdateSelection()
		{
			// Position transforms are recomputed before the base selection update runs.
			SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
			base.UpdateSelection();
		}

		public override string FlyOverText
		{
			get
			{
				ETShowUnit showType = ETShowUnit.SHOW_UNIT;
                // Shapes other than circle, octagon, square and rectangle get only this name line.
                string retval = "Pier: " + this.dataObject.Name + "\n";
				if (mPier.Shape == Shape.Circle || mPier.Shape == Shape.Octagon)
					retval += " Radius = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Radius,
													ETUnitFormat.NICE_UNIT, -1, showType);
				else if (mPier.Shape == Shape.Square)
					retval += " Size = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Width,
													ETUnitFormat.NICE_UNIT, -1, showType);
				else if (mPier.Shape == Shape.Rectangle)
					retval += " Width = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Width,
                                        ETUnitFormat.NICE_UNIT, -1, showType) +
                       "\n Height = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPier.Height,
                                        ETUnitFormat.NICE_UNIT, -1, showType);

				return retval;
			}
		}
	}
}
