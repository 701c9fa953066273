/*
 * Draws a project's column grid and, when that filter is on, dimension lines along the edges of
 * areas that have a visual, all into one 3D model group used by both the line and picture views.
 * Shared sizes, color, preference data and a frozen unit line mesh live in static fields.
 * UpdateStaticObjects rebuilds them on first use and whenever BaseGraphics raises its
 * preferences-changed event. UpdateGeometry clears and rebuilds the whole group, and
 * RefreshGeometry, UpdateSelection and HandleHighlight all go through it. HandleHighlight passes
 * in the grid line that the ModelView reports as hit, so that line is drawn highlighted, and
 * HitTest finds which grid line a 3D point touches.
 */
using System;
using System.Collections.Generic;
using IXRARIX.UI.Utilities;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows;
using IXRARIX.UI.Graphics;
using IXRARIX.Data.UI;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Design;
using static IXRARIX.VisualFoundation.Data.ProgramColors;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;


namespace IXRARIX.VisualFoundation.Graphics
{
    public class ColumnLineVisual : VFBaseVisual3D
    {
        //static objects for memory sharing
        public static double columnSize;
        /// <summary>
        /// columnSize and columnColor are shared by every instance and are assigned only inside
        /// UpdateStaticObjects.
        /// </summary>
        public static Color columnColor;

        public static double columnLineFontSize;
        protected double maxMemberDimension;

        protected Vector3D extrudeVector;

        //Own properties
        protected ColumnLines mColumLines;
        /// <summary>
        /// Static initializers run in textual order before UpdateStaticObjects has ever run, so
        /// this first instance is built from a columnSize of 0 and a default Color.
        /// UpdateStaticObjects later replaces it with one that also takes a black brush and a
        /// trailing 0.
        /// </summary>
        public static PreferenceData columnPreferences = new PreferenceData(columnSize, Brushes.DimGray, new System.Windows.Media.SolidColorBrush(columnColor), 0.8);

        /// <summary>
        /// Null until the first UpdateStaticObjects call; InitializeClass and the Preferences
        /// getter test it to decide whether the static state still needs building.
        /// </summary>
        protected static MeshGeometry3D columnLine = null;

        public static void UpdateStaticObjects()
        {
            // The grid line width is the preference thickness enlarged by a third: a
            // ColumnLineThickness of 3 gives 3.99.
            columnSize = GraphicSizes.ColumnLineThickness * 1.33;
            columnColor = ColorUtility.ToMediaColor(ColumnLineColorPreference.ColorValue);
            columnLineFontSize = GraphicSizes.ColumnLineFontSize;
            columnPreferences = new PreferenceData(columnSize, Brushes.DimGray, new System.Windows.Media.SolidColorBrush(columnColor), 0.8, new SolidColorBrush(Colors.Black), 0);
            // A unit segment along Z from the origin, sized by columnSize, rebuilt on every
            // preference change.
            columnLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), columnSize, 4, false, false);
            columnLine.Positions.Freeze();
            columnLine.TriangleIndices.Freeze();
            // Freezing the collections and the mesh makes the shared mesh immutable so every
            // instance can use the one object; any later attempt to modify it throws.
            columnLine.Freeze();
        }
        //static event catcher to handle change in preferences
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        //constructor to set-up basic structure and listen for preference changes
        static ColumnLineVisual()
        {
            // One static subscription keeps the shared fields current for all instances; this
            // handler updates only the statics, not any instance's geometry.
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        //constructor to set object specific information
        public ColumnLineVisual(IXRARIX.Data.UI.ColumnLines c, IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer)
            : base(c, type, myLayer)
        {
            mColumLines = c;
            // Each view gets its own LINE_TRANSFORM object, although UpdateGeometry later makes
            // both views use one visual group.
            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.LINE_TRANSFORM);
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.LINE_TRANSFORM);
        }
        protected override void InitializeClass()
        {
            // Builds the shared state only if no earlier instance or preference change has already
            // done so.
            if (ColumnLineVisual.columnLine == null) ColumnLineVisual.UpdateStaticObjects();
        }

        protected override PreferenceData Preferences
        {
            get
            {
                //The preferences for this object need to be dynamic
                if (ColumnLineVisual.columnLine == null) ColumnLineVisual.UpdateStaticObjects();
                if (mColumLines != null)
                {
                    Color c = columnColor;
                    // When columnColor no longer matches the normal brush, a new brush replaces it
                    // and the line brush is pointed at that same brush instance.
                    if (columnPreferences.NormalBrush.Color != c)
                    {
                        columnPreferences.NormalBrush = new SolidColorBrush(c);
                        columnPreferences.LineBrush = columnPreferences.NormalBrush;
                    }
                }
                return columnPreferences;
            }
        }

        /// <summary>
        /// Label size scaled by BaseGraphics.PixelSize: a preference of 12 with a PixelSize of 0.5
        /// gives 6. It is used both for drawing and for hit testing.
        /// </summary>
        private double FontSize { get { return columnLineFontSize * BaseGraphics.PixelSize; } }

        /// <summary>
        /// Rebuilds from scratch each call. It draws the grid when ShowColumnLines is set, and when
        /// ShowDimensionLines is set it draws the grid dimensions plus one dimension line per
        /// distinct area edge. A non-null highlightColumnLine is handed to the grid drawing
        /// together with the selected and highlighted colors.
        /// </summary>
        private void UpdateGeometry(ColumnLineXY highlightColumnLine = null)
        {
            pictureViewVisuals.Children.Clear();

            if (mColumLines != null)
            {
                // The two ModelFilter flags are checked independently; with both off the group is
                // left empty.
                if (ModelFilter.Filter.ShowColumnLines)
                {
                    ColumnLineDrawing.DrawColumnLines(mColumLines, pictureViewVisuals, columnSize, columnColor, this, FontSize, BaseGraphics.PixelSize, this.Preferences.SelectedBrush.Color, this.Preferences.HighlightedBrush.Color, highlightColumnLine);
                }

                if (ModelFilter.Filter.ShowDimensionLines)
                {
                    ColumnLineDrawing.DrawColumnLineDimensions(mColumLines, pictureViewVisuals, columnSize, columnColor, this, FontSize, BaseGraphics.PixelSize, Core.Units.ETUnit.LENGTH_LARGE_UNIT);

                    // drawn holds edges already accepted across all areas, so duplicates are
                    // caught between areas as well as within one area. placed collects the
                    // matching dimension lines, which are drawn after the loop.
                    List<Core.Interfaces.ILine3D> drawn = new List<Core.Interfaces.ILine3D>();
                    List<DimensionLine> placed = new List<DimensionLine>();
                    foreach (Area area in VF.Controller.Project.Areas)
                    {
                        if (area.HasVisual)
                        {
                            // LINQ OrderBy is a stable sort, so the second OrderBy becomes the
                            // primary key: edges are visited by midpoint X, with ties ordered by
                            // midpoint Y.
                            foreach (Core.Interfaces.ILine3D line in area.OutsideBoundary.Sides.ToList().OrderBy(l => l.MidPoint().Y).OrderBy(l => l.MidPoint().X))
                            {
                                //sometimes areas come in twice as slightly miss matched. check if it is alreay drawn
                                bool isDupe = false;
                                // An edge is treated as a duplicate when its length matches and it
                                // is parallel to an already drawn edge. It must also match end to
                                // end, or have endpoints equally spaced from both ends of that
                                // edge and share its midpoint.
                                foreach (var dline in drawn)
                                {
                                    if (DoubleUtility.Equals(dline.Length, line.Length))
                                    {
                                        if (line.IsParallel(dline))
                                        {
                                            if (line.StartPoint.IsSameLocation(dline.StartPoint) && line.EndPoint.IsSameLocation(dline.EndPoint))
                                            {
                                                isDupe = true;
                                                break;
                                            }
                                            else if (line.StartPoint.IsSameLocation(dline.EndPoint) && line.EndPoint.IsSameLocation(dline.StartPoint))
                                            {
                                                isDupe = true;
                                                break;
                                            }
                                            else
                                            {
                                                //check if it has the same midpoint and length ....
                                                double distStart = line.StartPoint.DistanceSquaredTo(dline.StartPoint) + line.StartPoint.DistanceSquaredTo(dline.EndPoint);
                                                double distEnd = line.EndPoint.DistanceSquaredTo(dline.StartPoint) + line.EndPoint.DistanceSquaredTo(dline.EndPoint);
                                                // distStart and distEnd are sums of squared
                                                // distances from each endpoint to both ends of the
                                                // drawn edge. Equal length, equal sums and a shared
                                                // midpoint mark the edge as a duplicate even when
                                                // its endpoints do not coincide with the drawn
                                                // edge's endpoints.
                                                if (DoubleUtility.Equals(distStart, distEnd)
                                                    && DoubleUtility.Equals(line.MidPoint().X, dline.MidPoint().X)
                                                    && DoubleUtility.Equals(line.MidPoint().Y, dline.MidPoint().Y))
                                                {
                                                    isDupe = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (!isDupe)
                                {
                                    //Calculate target direction
                                    IXRARIX.Core.Interfaces.IPoint3D p1 = line.StartPoint;
                                    IXRARIX.Core.Interfaces.IPoint3D p2 = line.EndPoint;

                                    IXRARIX.Core.Geometry.Vector3D globalDir = new IXRARIX.Core.Geometry.Vector3D(p2, p1);
                                    IXRARIX.Core.Interfaces.IVector3D normal = area.NormalDirection;
                                    // Crossing the edge direction with the area normal gives a
                                    // vector perpendicular to the edge in the area's plane, and
                                    // that vector decides which side the dimension sits on.
                                    globalDir = globalDir.Cross(normal);

                                    //figure out which direction to go
                                    IXRARIX.Core.Geometry.Point3D midPoint = new IXRARIX.Core.Geometry.Point3D((p1.X + p2.X) / 2.0, (p1.Y + p2.Y) / 2.0, 0);
                                    midPoint.X += globalDir.X;
                                    midPoint.Y += globalDir.Y;
                                    // The midpoint, with Z forced to 0, is stepped along that
                                    // vector and hit-tested. If it lands inside the area the
                                    // vector is flipped, so the dimension is placed outside the
                                    // area.
                                    if (area.HitTest(midPoint) != ETAreaHit.NO_HIT)
                                    {
                                        globalDir.X = -globalDir.X;
                                        globalDir.Y = -globalDir.Y;
                                    }

                                    // The dimension line takes the edge's endpoints and the chosen
                                    // side vector.
                                    DimensionLine dl = new DimensionLine(p1, p2, globalDir);
                                    placed.Add(dl);
                                    // Only kept edges enter drawn, so each later edge is compared
                                    // against accepted ones.
                                    drawn.Add(line);
                                }
                            }
                        }
                    }

                    //first get all the current lines. lines can be dupes and at different lengths to resolve that going to 
                    //offset the line lengths a bit. doing this by adding a alpha value and overriding the line weight
                    var cLines = DimensionLine.CurrentLines.ToList();
                    // Each placed line is drawn with alpha 0.75 when it overlaps any other line in
                    // DimensionLine.CurrentLines, otherwise with 0. The snapshot of current lines
                    // is taken once, before this loop.
                    foreach (DimensionLine line in placed)
                    {
                        double alpha = 0.0;
                        var dLine = new IXRARIX.Core.Geometry.Line3D(line.Start, line.End);
                        foreach (DimensionLine cLine in cLines)
                        {
                            // Skips the line itself if it also appears in the snapshot.
                            if (cLine != line)
                            {
                                var dcLine = new IXRARIX.Core.Geometry.Line3D(cLine.Start, cLine.End);
                                if (dLine.SegmentCompare(dcLine) == Core.Interfaces.SegmentRelation.Overlap)
                                {
                                    alpha = .75;
                                }
                            }
                        }
                        ColumnLineDrawing.DrawDimensionLine(line, pictureViewVisuals, columnSize, columnColor, this, alpha, Core.Units.ETUnit.LENGTH_LARGE_UNIT);
                    }
                }
            }


            // Both views now reference the same group, so the Clear at the top of this method
            // empties both.
            lineViewVisuals = pictureViewVisuals;
        }

        protected override void RefreshGeometry()
        {
            // The group is rebuilt first so that SetMaterial and the base refresh act on the new
            // children.
            this.UpdateGeometry();

            SetMaterial(false);
            base.RefreshGeometry();
        }

        /// <summary>
        /// Returns the first grid line in GridLines order for which ColumnLineDrawing.Hits, given
        /// FontSize, reports a hit at pt, or null when none does.
        /// </summary>
        public ColumnLineXY HitTest(System.Windows.Media.Media3D.Point3D pt)
        {
            foreach (ColumnLineXY cl in mColumLines.GridLines)
            {
                if (ColumnLineDrawing.Hits(cl, pt, FontSize))
                {
                    return cl;
                }
            }
            return null;
        }

        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> retVal = new List<GraphicText>();
                string buf1;
                string buf2;
                this.GetMemberPropertyBuffers(out buf1, out buf2);
                return retVal;
            }
        }

        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
        }
        public override void UpdateSelection()
        {
            // Positions are refreshed first, then the geometry is rebuilt with no highlight, which
            // drops any highlighted grid line.
            this.SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
            this.UpdateGeometry(null);
        }
        /// <summary>
        /// Redraws with a highlighted line and returns true only in Model view, and only when the
        /// ModelView reports a hit grid line. Otherwise the geometry is left as it is and false is
        /// returned.
        /// </summary>
        public bool HandleHighlight(DiffuseMaterial mat)
        {
            if (BaseGraphics.ActiveViewType == GraphicMode.Model)
            {
                ModelView mv = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.ModelView;
                if (mv != null)
                {
                    ColumnLineXY hl = mv.ColumnLineHit;
                    if (hl != null)
                    {
                        this.UpdateGeometry(hl);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
