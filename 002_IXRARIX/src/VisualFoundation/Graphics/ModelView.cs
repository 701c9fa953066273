/*
 * Turns mouse input in a 3D model view into model edits. Hovering finds the column line under the
 * cursor and sets the cursor and drag axis. Pressing the left button resolves a snapped start
 * point and selects any hit shape. Moving more than five pixels starts a rubber-band shape that
 * matches the draw mode, and releasing or double-clicking turns the finished shape into walls,
 * grade beams, piles, piers, boundaries, areas, area loads or column-line edits through
 * VF.Controller. UpdateCursor fills mLastColumnLine for the button handlers, and CreateContextMenu
 * stores the point that AddColumnLine later uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;

using IXRARIX.Data.Management;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Dialogs;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Data.UI;
using Point3D = System.Windows.Media.Media3D.Point3D;


namespace IXRARIX.VisualFoundation.Graphics
{
    /// <summary>
    /// View used for drawing and editing the foundation model. It reads the draw mode through
    /// mDrawMode and ModelFilter.Filter, and it changes the project only through VF.Controller.
    /// </summary>
    public class ModelView : BaseView
    {
        /// <summary>
        /// Column line found under the cursor by the last hover update, or null. Pressing,
        /// dragging, releasing and double-clicking all read it to decide whether the gesture moves
        /// or edits that line instead of drawing.
        /// </summary>
        private ColumnLineXY mLastColumnLine;
        /// <summary>
        /// World point under the mouse when the context menu was last built. It is null if the
        /// screen point did not map into the world, in which case AddColumnLine does nothing.
        /// </summary>
        private Point3D? mContextMenuDownPoint = null;


        public ModelView()
            : base()
        {
        }
        /// <summary>
        /// Turns grid lines on once the base view has been adopted, and only if a view object
        /// exists.
        /// </summary>
        public override void AdoptView()
        {
            base.AdoptView();
            if (mView != null)
                mView.ShowGridLines(true);


        }
        /// <summary>
        /// Returns the column line under the first hit-test result, using the same test as
        /// UpdateCursor but without changing any state. It returns null when column lines are
        /// hidden, the project has none, or nothing was hit.
        /// </summary>
        public ColumnLineXY ColumnLineHit
        {
            get
            {
                // All three conditions are needed: the filter must show column lines, the project
                // must have them, and there must be at least one hit to take the point from.
                if (ModelFilter.Filter.ShowColumnLines && VF.Controller.Project.ColumnLines != null && this.mHitTestResult.Count >= 1)
                {
                    var hit = mHitTestResult[0].PointHit;
                    return ((ColumnLineVisual)VF.Controller.Project.ColumnLines.Visual).HitTest(hit);
                }
                return null;
            }
        }


        /// <summary>
        /// Picks the cursor from what is under the mouse. A hovered column line wins: it sets a
        /// resize cursor, records the line and chooses the drag axis. Otherwise the cursor follows
        /// the current draw mode.
        /// </summary>
        private void UpdateCursor()
        {
            // While any rubber band is being dragged, the cursor and mLastColumnLine are left
            // alone, so the line being dragged stays the one that OnMouseLeftButtonUp moves.
            if (mRubberBanding.DraggingAnything)
                return;
            if (ModelFilter.Filter.ShowColumnLines && VF.Controller.Project.ColumnLines != null && this.mHitTestResult.Count >= 1)
            {
                var hit = mHitTestResult[0].PointHit;
                var line = ((ColumnLineVisual)VF.Controller.Project.ColumnLines.Visual).HitTest(hit);
                if (line != null)
                {
                    // A Y-direction line can only slide left or right, so it gets the west–east
                    // cursor. An X-direction line slides up or down.
                    if (line.Direction == ColumnLineXY.ETGridLineXYDir.Y)
                        this.Cursor = Cursors.SizeWE;
                    else if (line.Direction == ColumnLineXY.ETGridLineXYDir.X)
                        this.Cursor = Cursors.SizeNS;
                }
                // This is set even when the hit test returned null, so leaving a line clears the
                // remembered line.
                mLastColumnLine = line;
                if (mLastColumnLine != null)
                {
                    // The drag axis is the one across the line: an X-direction line moves along Y,
                    // and any other direction moves along X. The early return keeps the draw-mode
                    // cursor from replacing the resize cursor.
                    if (mLastColumnLine.Direction == ColumnLineXY.ETGridLineXYDir.X)
                    {
                        mDirectionaDrag = Cartesian.Y;
                    }
                    else
                    {
                        mDirectionaDrag = Cartesian.X;
                    }
                    return;
                }
            }
            // No column line is under the mouse, so the cursor comes from the draw mode. Modes not
            // listed, including drawing nothing, get the arrow.
            mLastColumnLine = null;
            switch (ModelFilter.Filter.DrawMode)
            {

                case DrawMode.DRAW_RECTANGLE_BOUNDARY:
                    this.Cursor = MainWindow.RectangleCursor;
                    break;
                case DrawMode.DRAW_CIRCLE_BOUNDARY:
                    this.Cursor = MainWindow.CircleCursor;
                    break;
                case DrawMode.DRAW_POLYGON_BOUNDARY:
                    this.Cursor = MainWindow.PolygonCursor;
                    break;
                case DrawMode.DRAW_AREAS:
                    this.Cursor = MainWindow.SlabCursor;
                    break;
                case DrawMode.DRAW_GRADEBEAMS:
                    this.Cursor = MainWindow.BeamCursor;
                    break;
                case DrawMode.DRAW_WALLS:
                    this.Cursor = MainWindow.WallCursor;
                    break;
                case DrawMode.DRAW_RECTANGULAR_WALLS:
                    this.Cursor = MainWindow.RectangleCursor;
                    break;
                case DrawMode.DRAW_CIRCULAR_WALLS:
                    this.Cursor = MainWindow.CircleCursor;
                    break;
                case DrawMode.PLACE_PILES:
                    this.Cursor = MainWindow.PileCursor;
                    break;
                case DrawMode.PLACE_PIERS:
                    this.Cursor = MainWindow.PierCursor;
                    break;
                case DrawMode.DRAW_RECTANGLE_LOAD:
                case DrawMode.DRAW_CIRCLE_LOAD:
                case DrawMode.DRAW_TUBE_LOAD:
                case DrawMode.DRAW_RING_LOAD:
                    this.Cursor = MainWindow.LoadCursor;
                    break;
                default:
                    this.Cursor = Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// Grid adorners are wanted whenever any draw mode other than DRAW_NOTHING is active.
        /// </summary>
        protected override bool WantGridAdorners
        {
            get
            {
                return ((DrawMode)mDrawMode != DrawMode.DRAW_NOTHING);
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// The mouse position is turned into a world point before the menu is built. AddColumnLine
        /// runs later from a menu command, when the mouse has already moved to the menu.
        /// </summary>
        protected override void CreateContextMenu()
        {
            var p =  Mouse.GetPosition(this);
            mContextMenuDownPoint = WorldFromScreen(p, false);
            base.CreateContextMenu();
            this.AddToMenuIfAvailable(UICommands.CreateLoad);
            this.AddToMenuIfAvailable(UICommands.CreateFullBoundaryLoad);
            this.AddToMenuIfAvailable(UICommands.CopySelectedLoadsToOtherCases);
            this.AddToMenuIfAvailable(UICommands.CopySelectedLoadsToOtherObjects);
            this.AddToMenuIfAvailable(UICommands.GenerateCopies);
            this.AddToMenuIfAvailable(UICommands.AddVerticalColumnLine);
            this.AddToMenuIfAvailable(UICommands.AddHorizontalColumnLine);
            this.AddToMenuIfAvailable(UICommands.InsertVertex);
       
            this.AddToMenuIfAvailable(UICommands.MergeSelectedAreas);
            this.AddToMenuIfAvailable(UICommands.Move);
            this.AddToMenuIfAvailable(UICommands.Rotate);

            this.AddToMenuIfAvailable(UICommands.Rename);
            this.AddToMenuIfAvailable(UICommands.ReportSelectedItems);
        }

        /// <summary>
        /// A window-level filter change to the DrawMode property refreshes the cursor at once, so
        /// it changes without waiting for the mouse to move. Every change is still passed on to the
        /// base view.
        /// </summary>
        public override void OnChange(IXRARIX.VisualFoundation.Data.Change change)
        {
            if (change.Type == ChangeType.Window && change is FilterChange && (change as FilterChange).ChangedProperty == "DrawMode")
                UpdateCursor();
            base.OnChange(change);
        }
        /// <summary>
        /// Creates a column line through the point saved when the context menu opened and lets the
        /// user edit it in a dialog. The project changes only if the dialog returns true.
        /// </summary>
        public void AddColumnLine(bool isVertical)
        {
            if (mContextMenuDownPoint != null)
            {
                ColumnLineXY line;
                // Only X and Y of the saved point are kept. Column lines are placed at Z = 0.
                IXRARIX.Core.Geometry.Point3D downPt = new IXRARIX.Core.Geometry.Point3D(mContextMenuDownPoint.Value.X, mContextMenuDownPoint.Value.Y, 0);
                if (isVertical)
                {
                    // A vertical line uses the Y direction. This matches UpdateCursor, which gives
                    // Y-direction lines the west–east cursor.
                    line = new ColumnLineXY(downPt, 120, ColumnLineXY.ETGridLineXYDir.Y, "new line", VF.Controller.Project.ColumnLines);
                }
                else
                {
                    line = new ColumnLineXY(downPt, 120, ColumnLineXY.ETGridLineXYDir.X, "new line", VF.Controller.Project.ColumnLines);
                }
                line.UserModified = true;
                EditColumnlineDialog d = new EditColumnlineDialog(App.Current.MainWindow, line);
                bool? result = d.ShowDialog();
                if (result.HasValue && result.Value)
                {

                    // The dialog's edited data is added, not the line built above, so the user's
                    // changes in the dialog are what gets stored.
                    VF.Controller.AddColumnLine(d.Data);
                }
            }
        }

        /// <summary>
        /// After the base handling, this either starts a rubber band once the press has turned into
        /// a real drag, or, when no drag is in progress, updates the hover cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {

            base.OnMouseMove(e);

            // Holding Ctrl or the middle button skips all drawing and hover logic here and leaves
            // the mouse to the base view.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl)
                                                 || e.MiddleButton == MouseButtonState.Pressed)
                return;

            // A drag can start only when no screen box, line or polygon is already being dragged
            // and the press recorded both a screen point and a start point.
            if (!mRubberBanding.DraggingScreenBox && !mRubberBanding.DraggingLine && !mRubberBanding.DraggingPolygon &&
                mMouseDownPointRecorded && mStartDragPoint.HasValue)
            {
                var p = e.GetPosition(this);

                // The drag starts only after the mouse moves more than 5 pixels on either axis.
                // Example: pressed at (100,100), a move to (104,103) does nothing, while a move to
                // (106,100) starts the drag.
                if (mStartDragPoint.HasValue && mStartDragPoint.HasValue && (Math.Abs(p.X - mMouseDownPoint.X) > 5 || Math.Abs(p.Y - mMouseDownPoint.Y) > 5))
                {
                    // A hovered column line takes priority over the draw mode. It is dragged as a
                    // line between its own end points, and the line object is passed along so the
                    // drag belongs to it.
                    if (mLastColumnLine != null)
                        mRubberBanding.StartDraggingLine(mLastColumnLine.StartPos.ToMediaPoint3D(), mLastColumnLine.EndPos.ToMediaPoint3D(), mLastColumnLine);
                    else if (mDrawMode == DrawMode.DRAW_GRADEBEAMS || mDrawMode == DrawMode.DRAW_WALLS)
                        mRubberBanding.StartDraggingLine(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_AREAS)
                        mRubberBanding.StartDraggingPolygon(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_RECTANGLE_BOUNDARY || mDrawMode == DrawMode.DRAW_RECTANGLE_LOAD ||
                             mDrawMode == DrawMode.DRAW_RECTANGULAR_WALLS)
                        mRubberBanding.StartDraggingRectangle(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_CIRCLE_BOUNDARY || mDrawMode == DrawMode.DRAW_CIRCLE_LOAD ||
                             mDrawMode == DrawMode.DRAW_CIRCULAR_WALLS)
                        mRubberBanding.StartDraggingCircle(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_POLYGON_BOUNDARY)
                        mRubberBanding.StartDraggingEqualPolygon(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_TUBE_LOAD)
                        mRubberBanding.StartDraggingTube(mStartDragPoint.Value);
                    else if (mDrawMode == DrawMode.DRAW_RING_LOAD)
                        mRubberBanding.StartDraggingRing(mStartDragPoint.Value);

                    // When drawing starts in any mode, the areas currently selected are passed to
                    // ToggleSelection. Nothing is called if none are selected.
                    if (mDrawMode != DrawMode.DRAW_NOTHING)
                    {
                        var areas = VF.Controller.Project
                            .Areas
                            .Where(a => a.IsSelected)
                            .ToList();
                        if (areas.Any())
                        {
                            VF.Controller.ToggleSelection(areas);
                        }
                    }
                }
            }
            else if (!mRubberBanding.DraggingScreenBox && !mRubberBanding.DraggingLine && !mRubberBanding.DraggingPolygon)
                this.UpdateCursor();
        }

        /// <summary>
        /// Resolves where a draw action starts and handles selection. The start point comes from,
        /// in order: a snap handle, a grid hit in a draw mode, or the projected screen point. A hit
        /// shape is selected. Otherwise a click either adds a vertex to an area polygon or fixes
        /// the second point of a two-click shape.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // With no column line under the mouse, the drag axis is reset to Z. This undoes the X
            // or Y axis that UpdateCursor picked for a column line earlier.
            if (mLastColumnLine == null)
                this.mDirectionaDrag = Cartesian.Z;
            // Double clicks stop here and are handled in OnMouseDoubleClick.
            if (e.ClickCount > 1)
                return;

            if (e.Handled)
                return;

            // Clicks on the view cube are left to the base view.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.ViewCube)
                return;

            var p = e.GetPosition(this);
            // Cleared first, so the value from a previous press cannot survive if no point can be
            // resolved below.
            mStartDragPoint = null;

            // A snap handle takes priority over any grid or projected point.
            var snappingHandlePoint = this.GetSnapPoint();
            if (snappingHandlePoint.HasValue)
            {
                mStartDragPoint = new Point3D(snappingHandlePoint.Value.X, snappingHandlePoint.Value.Y, snappingHandlePoint.Value.Z);
            }
            else if (mDrawMode != DrawMode.DRAW_NOTHING && mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Grid)
            {
                // When grids are visible or column lines are shown, the point snaps to the grid
                // point nearest any of the hit points. Otherwise the hit's own snapped point is
                // used.
                var hitPoint = mHitTestResult[0].SnappedPointHit;
                if (mView.mGrids.HasVisibleGrids || ModelFilter.Filter.ShowColumnLines)
                    mStartDragPoint = mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
                else
                    mStartDragPoint = hitPoint;
            }
            else
            {
                // This runs when nothing was hit usefully. The point is the screen point projected
                // into the world, snapped to the nearest grid point only if grids are visible. It
                // may stay null.
                var point = WorldFromScreen(p, false);
                if (mView.mGrids.HasVisibleGrids && point.HasValue)
                    mStartDragPoint = mView.mGrids.NearestGridPoint(point.Value.X, point.Value.Y, point.Value.Z);
                else
                    mStartDragPoint = point;
            }
        

            // Shape selection runs only when the first hit is a shape and no line or polygon is
            // being drawn, so clicks that place vertices never change the selection.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape && !mRubberBanding.DraggingLine && !mRubberBanding.DraggingPolygon)
            {
                var shape1 = mHitTestResult[0].Shape;
                if (shape1 != null)
                {
                    // Clicking on the column lines object clears the selection and then selects
                    // only the hovered line.
                    if (mLastColumnLine != null && shape1.DataObject is ColumnLines)
                    {
                        VF.Controller.UnselectAll();
                        ((ColumnLines)shape1.DataObject).SelectGridLine(mLastColumnLine);
                    }
                    // When both a pier and a vertex are under the click, the first of each is
                    // selected together and the single-object selection below is skipped.
                    var pxi = mHitTestResult.Any(ho => ho.Shape is PierVisual);
                    if (pxi)
                    {
                        var p1 = mHitTestResult.Any(o => o.Shape is VertexVisual);
                        if (p1)
                        {
                            var av = mHitTestResult.First(ho => ho.Shape is PierVisual);
                            var bv = mHitTestResult.First(o => o.Shape is VertexVisual);
                            var source = new List<IXRARIX.Data.BaseData>() { bv.Shape.DataObject, av.Shape.DataObject };
                            VF.Controller.ChangeSelection(source);
                            return;
                        }
                    }
                    // The data object of the first hit shape becomes the selection.
                    VF.Controller.ChangeSelection(shape1.DataObject);
                }
            }
            else
            {
                // Clicking empty space clears the selection unless a Ctrl key is held.
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    VF.Controller.UnselectAll();

                // In area mode a click adds the start point as the next polygon vertex. This only
                // happens once a polygon drag is running, because OnMouseMove starts that drag.
                if (mDrawMode == DrawMode.DRAW_AREAS && mStartDragPoint.HasValue)
                {
                    if (mRubberBanding.DraggingPolygon)
                    {
                        var Points = mRubberBanding.GetPolygonPoints(true);

                        var lastPoint = Points[Points.Count - 1];

                        // The vertex is added only if it differs from the last polygon point by
                        // more than 0.1 on some axis. Example: last point (5, 5, 0) and click
                        // (5.05, 5, 0) adds nothing, while a click at (5.2, 5, 0) adds a vertex.
                        if (Math.Abs(lastPoint.X - mStartDragPoint.Value.X) > 0.1 ||
                            Math.Abs(lastPoint.Y - mStartDragPoint.Value.Y) > 0.1 ||
                            Math.Abs(lastPoint.Z - mStartDragPoint.Value.Z) > 0.1)
                            mRubberBanding.SetPolygonPoint(mStartDragPoint.Value);
                    }
                    // Area mode always returns here, so the shape branches below are never reached
                    // for it.
                    return;
                }
                else if (mDrawMode == DrawMode.DRAW_RECTANGLE_BOUNDARY && mStartDragPoint.HasValue && mRubberBanding.DraggingPolygon)
                {
                    // For rectangle, circle, polygon, ring and tube modes, a click while the shape
                    // is already being dragged moves its free point to the click. Releasing the
                    // button then finishes the shape.
                    mRubberBanding.DragRectangleTo(mStartDragPoint.Value);
                    return;
                }
                else if (mDrawMode == DrawMode.DRAW_CIRCLE_BOUNDARY && mStartDragPoint.HasValue && mRubberBanding.DraggingPolygon)
                {
                    mRubberBanding.DragCircleTo(mStartDragPoint.Value);
                    return;
                }
                else if (mDrawMode == DrawMode.DRAW_POLYGON_BOUNDARY && mStartDragPoint.HasValue && mRubberBanding.DraggingPolygon)
                {
                    mRubberBanding.DragEqualPolygonTo(mStartDragPoint.Value);
                    return;
                }
                else if (mDrawMode == DrawMode.DRAW_RING_LOAD && mStartDragPoint.HasValue && mRubberBanding.DraggingPolygon)
                {
                    mRubberBanding.DragRingTo(mStartDragPoint.Value);
                    return;
                }
                else if (mDrawMode == DrawMode.DRAW_TUBE_LOAD && mStartDragPoint.HasValue && mRubberBanding.DraggingPolygon)
                {
                    mRubberBanding.DragTubeTo(mStartDragPoint.Value);
                    return;
                }
            }
        }

        /// <summary>
        /// Finishes the gesture that is in progress. It resolves the release point, then either
        /// moves a dragged column line or completes the shape for the current draw mode and hands
        /// it to VF.Controller. Most finishing branches end the rubber band, clear the start point
        /// and reset the cursor.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.ViewCube)
                return;

            var clickPoint = e.GetPosition(this);

            // The release point is resolved with nearly the same order as in the press handler. If
            // nothing resolves, it keeps the default Point3D value.
            Point3D snappingHandlePoint = new Point3D();
            var pt = GetSnapPoint();
            if (pt != null)
            {
                snappingHandlePoint = pt.Value;
            }
            else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Grid)
            {
                var hitPoint3d = mHitTestResult[0].SnappedPointHit;
                // Here a grid hit always snaps to the nearest grid point when grids are visible.
                // The draw mode and column-line visibility are not checked.
                if (mView.mGrids.HasVisibleGrids)
                {
                    var point = mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
                    snappingHandlePoint = point;
                }
                else
                    snappingHandlePoint = hitPoint3d;
                
            }
            else
            {
                var _point = WorldFromScreen(clickPoint, false);
                if (_point != null && mView.mGrids.HasVisibleGrids)
                {
                    var point = mView.mGrids.NearestGridPoint(_point.Value.X, _point.Value.Y, _point.Value.Z);
                    snappingHandlePoint = point;
                }
                else if (_point != null)
                    snappingHandlePoint = _point.Value;
            }

            // Finishing a column-line drag takes priority over every draw mode.
            if (mRubberBanding.DraggingLine && mLastColumnLine != null)
            {
                var line = mRubberBanding.CurrentDraggingLine;
                // The offset is measured across the line: along X by default, and along Y for an
                // X-direction line. Example: an X-direction line starting at Y = 10 dragged to Y =
                // 25 gives diff = 15, so it is moved. A diff of 0.0005 leaves it in place.
                double diff = line.StartPoint.X - mLastColumnLine.StartPos.X;
                if (mLastColumnLine.Direction == ColumnLineXY.ETGridLineXYDir.X)
                {
                    diff = line.StartPoint.Y - mLastColumnLine.StartPos.Y;
                }
                if (Math.Abs(diff) > 0.001)
                    VF.Controller.MoveColumnLine(mLastColumnLine, line.EndPoint);

                // The rubber band ends whether or not the line was moved.
                mRubberBanding.EndRubberBanding();
                return;

            }

            // Walls and grade beams need a line drag of non-zero length. Otherwise the release
            // falls through to the branches below, none of which match these modes.
            if (mDrawMode == DrawMode.DRAW_GRADEBEAMS || mDrawMode == DrawMode.DRAW_WALLS)
            {
                if (mRubberBanding.DraggingLine && mRubberBanding.CurrentDraggingLine.Length > 0)
                {
                    var currentDraggingLine = mRubberBanding.CurrentDraggingLine;
                    var point = new IXRARIX.Core.Geometry.Point3D(snappingHandlePoint.X, snappingHandlePoint.Y, snappingHandlePoint.Z);
                    // The segment runs from the drag's start to the resolved release point, not to
                    // the rubber band's end. It is skipped when IsZero treats the squared distance
                    // between them as zero.
                    if (!currentDraggingLine.StartPoint.DistanceSquaredTo(point).IsZero())
                    {
                        // Any mode other than DRAW_GRADEBEAMS, which here can only be DRAW_WALLS,
                        // adds a wall.
                        if (mDrawMode != DrawMode.DRAW_GRADEBEAMS)
                        {
                            VF.Controller.AddWall(currentDraggingLine.StartPoint, point);
                        }
                        else
                        {
                            VF.Controller.AddGradeBeam(currentDraggingLine.StartPoint, point);
                        }
                    }
                    mRubberBanding.EndRubberBanding();
                    return;
                }
            }

            // Piles and piers are placed only where the model reports a boundary at the release
            // point's X and Y. Otherwise the release does nothing in these modes.
            if (mDrawMode == DrawMode.PLACE_PILES)
            {
                if (VF.Controller.Project.Model.HasBoundaryAt(snappingHandlePoint.X, snappingHandlePoint.Y))
                {
                    VF.Controller.AddPile(new IXRARIX.Core.Geometry.Point3D(snappingHandlePoint.X, snappingHandlePoint.Y, snappingHandlePoint.Z));
                    return;
                }
            }
            else if (mDrawMode == DrawMode.PLACE_PIERS)
            {
                if (VF.Controller.Project.Model.HasBoundaryAt(snappingHandlePoint.X, snappingHandlePoint.Y))
                {
                    VF.Controller.AddPier(new IXRARIX.Core.Geometry.Point3D(snappingHandlePoint.X, snappingHandlePoint.Y, snappingHandlePoint.Z));
                    return;
                }
            }
            else if (mDrawMode == DrawMode.DRAW_AREAS)
            {
                // Releasing in area mode only matters when it closes the polygon. The last point
                // must return to the first within 1E-5.
                var Points = mRubberBanding.GetPolygonPoints(true);
                // At least four points are needed, for example three corners plus a closing point
                // equal to the first. This leaves a triangle once the duplicate is removed.
                if (Points.Count >= 4)
                {
                    snappingHandlePoint = Points[Points.Count - 1];

                    var dx = (Points[0].X - snappingHandlePoint.X);
                    var dy = (Points[0].Y - snappingHandlePoint.Y);
                    var dz = (Points[0].Z - snappingHandlePoint.Z);

                    if (Math.Sqrt(dx * dx + dy * dy + dz * dz) < 1E-5)
                    {
                        // The closing point duplicates the first vertex, so it is dropped before
                        // the area is built.
                        mRubberBanding.RemovePolygonPoint(Points.Count() - 1);

                        EndAreaDrawing();

                        mRubberBanding.EndRubberBanding();
                        mStartDragPoint = null;
                        Cursor = Cursors.Arrow;
                        return;
                    }
                }
            }
            else if (mDrawMode == DrawMode.DRAW_RECTANGLE_BOUNDARY && mRubberBanding.DraggingPolygon)
            {
                // For boundaries and loads, the geometry is read out before EndRubberBanding ends
                // the drag state it comes from.
                IPoint3D center;
                double width, height;
                mRubberBanding.GetRectangle(out center, out width, out height);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                // A rectangle with zero width or height is thrown away without a message.
                if (width > 0 && height > 0)
                {
                    VF.Controller.AddRectangleBoundary(center, width, height);
                }
                return;
            }
            else if (mDrawMode == DrawMode.DRAW_CIRCLE_BOUNDARY && mRubberBanding.DraggingPolygon)
            {
                double radius;
                IPoint3D center;
                mRubberBanding.GetCircle(out center, out radius);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                if (radius > 0)
                {
                    VF.Controller.AddCircleBoundary(center, radius);
                }
                return;
            }
            else if (mDrawMode == DrawMode.DRAW_POLYGON_BOUNDARY && mRubberBanding.DraggingPolygon)
            {
                IPoint3D center;
                double radius;
                int noSides;
                double orientation;
                mRubberBanding.GetEquaPolygon(out center, out radius, out noSides, out orientation);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                if (radius > 0 && noSides > 2)
                {
                    VF.Controller.AddEqualSidePolygon(center, radius, noSides, orientation);
                }
                return;
            }
            else if (mDrawMode == DrawMode.DRAW_RING_LOAD && mRubberBanding.DraggingPolygon)
            {
                double r0, r1;
                IPoint3D center;
                mRubberBanding.GetRing(out center, out r0, out r1);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;
                if (r0 > 0 && r1 > 0)
                {
                    // A ring load is built from its two radii, passed as a tuple, with the model's
                    // area-load geometry generator.
                    var load = new AreaLoad(center,
                        new Tuple<double, double>(r0, r1), VF.Controller.Project.Model.AreaLoadGeometryGenerator);
                    // The load is added to the visible service case only when IsValid returns
                    // null. Any other result drops it silently.
                    if (load.IsValid() == null)
                    {
                        VF.Controller.AddLoad(load, ModelFilter.Filter.VisibleServiceCase);
                    }
                }
                return;
            }
            else if (mDrawMode == DrawMode.DRAW_TUBE_LOAD && mRubberBanding.DraggingPolygon)
            {
                double r0, r1, thickness;
                IPoint3D center;
                mRubberBanding.GetTube(out center, out r0, out r1, out thickness);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                if (r0 > 0 && r1 > 0 && thickness > 0)
                {
                    // A tube load needs both radii and the thickness to be positive before it is
                    // built and validated.
                    var load = new AreaLoad(center, r0, r1, thickness, VF.Controller.Project.Model.AreaLoadGeometryGenerator);
                    if (load.IsValid() == null)
                    {
                        VF.Controller.AddLoad(load, ModelFilter.Filter.VisibleServiceCase);
                    }
                }
                return;
            }
            else if (mDrawMode == DrawMode.DRAW_RECTANGLE_LOAD && mRubberBanding.DraggingPolygon)
            {
                double width, height;
                IPoint3D center;
                mRubberBanding.GetRectangle(out center, out width, out height);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                if (width > 0 && height > 0)
                {
                    // Rectangle and circle loads have no return, but no code follows this chain,
                    // so the method ends here anyway.
                    var load = new AreaLoad(center, width, height, VF.Controller.Project.Model.AreaLoadGeometryGenerator);
                    if (load.IsValid() == null)
                    {
                        VF.Controller.AddLoad(load, ModelFilter.Filter.VisibleServiceCase);
                    }
                }
            }
            else if (mDrawMode == DrawMode.DRAW_CIRCLE_LOAD && mRubberBanding.DraggingPolygon)
            {
                double radius;
                IPoint3D center;
                mRubberBanding.GetCircle(out center, out radius);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                if (radius > 0)
                {
                    var load = new AreaLoad(center, radius, VF.Controller.Project.Model.AreaLoadGeometryGenerator);
                    if (load.IsValid() == null)
                    {
                        VF.Controller.AddLoad(load, ModelFilter.Filter.VisibleServiceCase);
                    }
                }
            }
            else if (mDrawMode == DrawMode.DRAW_RECTANGULAR_WALLS && mRubberBanding.DraggingPolygon)
            {
                double width, height;
                IPoint3D center;
                mRubberBanding.GetRectangle(out center, out width, out height);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                // A wall group needs both sides longer than CompoundWall.DefaultThickness plus 3.
                // A smaller rectangle gets a warning box and no walls.
                if (width > (CompoundWall.DefaultThickness + 3) && height > (CompoundWall.DefaultThickness + 3))
                {
                    VF.Controller.AddCompoundWall(center, width, height);
                }
                else
                {
                    System.Windows.MessageBox.Show("Rectangle size is too small to create a wall group.", IXRARIX.Data.Management.Controller<IXRARIX.VisualFoundation.Data.Project, IXRARIX.VisualFoundation.Data.Change>.ProductName, MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }
            }
            else if (mDrawMode == DrawMode.DRAW_CIRCULAR_WALLS && mRubberBanding.DraggingPolygon)
            {
                double radius;
                IPoint3D center;
                mRubberBanding.GetCircle(out center, out radius);
                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;

                // For circles the same limit applies to the diameter, radius * 2, not to the
                // radius.
                if (radius * 2 > (CompoundWall.DefaultThickness + 3))
                {
                    VF.Controller.AddCompoundWall(center, radius);
                }
                else
                {
                    System.Windows.MessageBox.Show("Circle diameter is too small to create a wall " +
                        "group.", IXRARIX.Data.Management.Controller<IXRARIX.VisualFoundation.Data.Project, IXRARIX.VisualFoundation.Data.Change>.ProductName, MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }
            }
            
      
        }

        /// <summary>
        /// A double click ends area drawing, and it also opens the edit dialog for a column line
        /// under the mouse. Both can happen in one double click.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // This ends the area polygon without the closing click that OnMouseLeftButtonUp looks
            // for. EndAreaDrawing ignores polygons with fewer than three points.
            if (mDrawMode == DrawMode.DRAW_AREAS)
            {
                EndAreaDrawing();

                mRubberBanding.EndRubberBanding();
                mStartDragPoint = null;
                Cursor = Cursors.Arrow;
            }
            // Accepted dialog data replaces the hovered line's data through ModifyColumnLine.
            // Cancelling changes nothing.
            if (mLastColumnLine != null)
            {
                EditColumnlineDialog d = new EditColumnlineDialog(App.Current.MainWindow, mLastColumnLine);
                bool? result = d.ShowDialog();
                if (result.HasValue && result.Value)
                {

                    VF.Controller.ModifyColumnLine(mLastColumnLine, d.Data);
                }
                // Cleared so the following press does not act on a line that was just edited. The
                // next hover update sets it again.
                mLastColumnLine = null;
            }
        }

        /// <summary>
        /// Builds an area from the current rubber-band polygon. It needs more than two points, so a
        /// line or a single point adds nothing.
        /// </summary>
        private void EndAreaDrawing()
        {
            var points = mRubberBanding.GetPolygonPoints(true);
            if (points.Count > 2)
            {
                List<IXRARIX.Core.Geometry.Point3D> pts = new List<IXRARIX.Core.Geometry.Point3D>();
                foreach (Point3D p in points)
                {
                    // Each vertex is flattened to Z = 0 when copied into the core geometry points
                    // that AddArea receives.
                    pts.Add(new IXRARIX.Core.Geometry.Point3D(p.X, p.Y, 0));
                }
                VF.Controller.AddArea(pts);
            }
        }
    }
}
