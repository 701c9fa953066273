/*
 * Handles mouse input for the result view, letting a left press and drag draw an axis-aligned line
 * across the slab and opening a plate moment and shear diagram along it. A left press records the
 * screen point and a world start point, taken from a snap point, a grid hit or the projected mouse
 * position moved to the nearest visible grid point. The press then selects a hit result object or
 * clears the selection. Moves past a 5-pixel threshold start the line and keep its end on the X or
 * Y axis through the start, and release ends the drag. A double click reports the visible result
 * case, and an AnalysisDone change empties the cached hit tests.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics.Plotting;
using Point = System.Windows.Point;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Management;

#endregion

namespace IXRARIX.VisualFoundation.Graphics
{
    public class ResultView : BaseView
    {
        public ResultView()
        {
        }

        public override void OnChange(Data.Change change)
        {
            base.OnChange(change);
            // Both cached hit-test lists are emptied when an analysis completes, so no hit
            // recorded before it is reused.
            if (change.Type == Data.ChangeType.AnalysisDone)
            {
                mLastHitTestResult.Clear();
                mHitTestResult.Clear();
            }
        }

        public override void AdoptView()
        {
            base.AdoptView();
            // Grid lines are hidden on adoption; the null-conditional skips this when no view is
            // attached.
            mView?.ShowGridLines(false);
        }

        private void ResetView(Data.Change change)
        {
            if (change.Type == Data.ChangeType.AnalysisDone)
            {
                mView.OnChange(change);
            }
        }

        private void UpdateCursor()
        {
            // Unlike the design view, any rubber-band drag, not only a line, shows the stress-line
            // cursor, and Shift is not checked.
            if (mRubberBanding.DraggingAnything && Cursor != MainWindow.StressLineCursor)
            {
                Cursor = MainWindow.StressLineCursor;
                return;
            }
            if (Cursor != System.Windows.Input.Cursors.Arrow)
                Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private static void CreatePlateMomentShearDiagram(ILine3D l)
        {
            // Nothing opens for lines shorter than 1 or when no result case is visible. The
            // visible case's FullName goes into the label text passed to the window.
            if (l.Length < 1 || ResultFilter.Filter.VisibleResultCase == null)
                return;
            var e = new Polygon3D(VisualFoundation.Management.VF.Controller.Project.Model.Foundation.OutsideBoundary);
            PlateResultGraphFilter.Filter.SetLocation(l);
            // The window receives the foundation's outside boundary together with
            // VisiblePlateResultAtPoint as its value source.
            PlateResultGraphWindow.Display(VisualFoundation.Management.VF.Controller.FullFileNameAndPath,
                    "Result Case: " + ResultFilter.Filter.VisibleResultCase.FullName, e,
                        ResultFilter.Filter.VisiblePlateResultAtPoint,
                VisualFoundation.Management.VF.Controller.UnitsChange);
        }

        protected override void CreateContextMenu()
        {
            base.CreateContextMenu();

            AddToMenuIfAvailable(UICommands.ReportSelectedItems);
            AddToMenuIfAvailable(UICommands.ShowPlateResultDiagrams);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Ctrl or a pressed middle button hands the move entirely to the base handler.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
                (e.MiddleButton == MouseButtonState.Pressed))
                return;
            
            // Here a line drag requires slabs to be shown in the result filter, rather than
            // plates.
            if (!mRubberBanding.DraggingLine &&
                mMouseDownPointRecorded &&
                mStartDragPoint.HasValue &&
                ResultFilter.Filter.ShowSlab)
            {
                var mousePosition = e.GetPosition(this);
                // A move must exceed 5 pixels in X or Y from the press point: (50,50) to (54,50)
                // does nothing, while (50,56) starts the line.
                if (mStartDragPoint.HasValue && (Math.Abs(mousePosition.X - mMouseDownPoint.X) > 5 ||
                        Math.Abs(mousePosition.Y - mMouseDownPoint.Y) > 5))
                {
                    mRubberBanding.StartDraggingLine(
                        mStartDragPoint.Value);
                    UpdateCursor();
                }
            }
            else if (mRubberBanding.DraggingLine && mStartDragPoint.HasValue)
            {
                var mousePosition = e.GetPosition(this);

                // Only the first hit is used; without a hit, the line end is left unchanged.
                GetHits(mousePosition); 
                if (mHitTestResult.Count > 0)
                {
                    var v = mHitTestResult[0].PointHit;
                    mMouseCurrentLocation.SetLocation(v);
                    var p = v;
                    // The end keeps only the larger offset from the start: with start (2,5) and
                    // hit (3,12,1), dx is 1 and dy is 7, so X is reset and the end becomes
                    // (2,12,0).
                    if (Math.Abs(p.X - mStartDragPoint.Value.X) >
                        Math.Abs(p.Y - mStartDragPoint.Value.Y))
                        p.Y = mStartDragPoint.Value.Y;
                    else
                        p.X = mStartDragPoint.Value.X;
                    p.Z = 0;
                    mRubberBanding.DragLineTo(p);
                }
                
            }
            else if(!mRubberBanding.DraggingLine)
                UpdateCursor();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var mousePosition = e.GetPosition(this);
            var snapPoint = GetSnapPoint();
            if (snapPoint == null)
            {
                if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Grid)
                {
                    if (mView.mGrids.HasVisibleGrids)
                        mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
                }
                else
                {
                    var p = WorldFromScreen(mousePosition, false);
                    if (p != null && mView.mGrids.HasVisibleGrids)
                        mView.mGrids.NearestGridPoint(p.Value.X, p.Value.Y, p.Value.Z);
                }
            }

            // The line is captured before EndRubberBanding and then passed on; a zero-length drag
            // is just ended.
            if (mRubberBanding.DraggingLine && mRubberBanding.CurrentDraggingLine.Length > 0)
            {
                Line3D l = mRubberBanding.CurrentDraggingLine;
                mRubberBanding.EndRubberBanding();
                CreatePlateMomentShearDiagram(l);
            }
            else if (mRubberBanding.DraggingLine)
                mRubberBanding.EndRubberBanding();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Double clicks stop here and are handled by OnMouseDoubleClick instead.
            if (e.ClickCount > 1)
            {
                return;
            }

            if (e.Handled)
                return;
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.ViewCube)
                return;
            var mousePosition = e.GetPosition(this);

            mMouseDownPoint = mousePosition;

            // A snap point wins over a grid hit's snapped point, which wins over the projected
            // mouse position.
            var snapPoint = GetSnapPoint();
            if (snapPoint != null)
                mStartDragPoint = snapPoint;
            else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Grid)
            {
                var hitPoint = mHitTestResult[0].SnappedPointHit;
                mStartDragPoint = hitPoint;
            }
            else
            {
                var World = WorldFromScreen(mousePosition, false); 
                if (mView.mGrids.HasVisibleGrids && World != null)
                {
                    mStartDragPoint =
                        mView.mGrids.NearestGridPoint(World.Value.X, World.Value.Y, World.Value.Z);
                }
                else
                    mStartDragPoint = World;
            }

            // Only shapes tagged RESULT_OBJECT are selected, and other shapes leave the selection
            // unchanged. Any non-shape hit, or no hit at all, clears the selection unless Ctrl is
            // held.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape)
            {
                var possibleCAD = mHitTestResult[0].Shape;
                if (possibleCAD != null && possibleCAD.ObjectType == IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT)
                {
                    VisualFoundation.Management.VF.Controller.ChangeSelection(possibleCAD.DataObject);
                    return;
                }
            }
            else
            {
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    VisualFoundation.Management.VF.Controller.UnselectAll();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Double clicks open a report for the visible result case, and e.Handled is set
            // whether or not a case is visible.
            if (IXRARIX.VisualFoundation.ResultFilter.Filter.VisibleResultCase != null)
            {
                VisualFoundation.Management.VF.Controller.CreateSelectedResultReport(IXRARIX.VisualFoundation.ResultFilter.Filter.VisibleResultCase);
            }

            e.Handled = true;
        }
    }
}
