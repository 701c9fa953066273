/*
 * Handles mouse input for the design view, turning a left press and drag into either an
 * axis-aligned rubber-band line or, when Shift is held over empty space, a screen box. A left
 * press records the screen point and a world start point. That start point is a grid hit's snapped
 * point, or the projected mouse position moved to the nearest visible grid point. The press then
 * selects the hit shape or clears the selection. Moves past a 5-pixel threshold start the line and
 * keep its end on the X or Y axis through the start. Release zooms to or selects inside the box,
 * or passes the finished line to the plate design diagram window.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data;
using Point = System.Windows.Point;

#endregion

namespace IXRARIX.VisualFoundation.Graphics
{
    /// <summary>
    /// The drag and selection state used below (mRubberBanding, mStartDragPoint, mMouseDownPoint,
    /// mHitTestResult) is inherited from BaseView and shared by the three mouse handlers.
    /// </summary>
    public class DesignView : BaseView
    {
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Ctrl or a pressed middle button leaves the move to the base handler, so no line drag
            // starts or updates while either is held.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || 
                (e.MiddleButton == MouseButtonState.Pressed))
                return;
            
            // A line drag can only begin once a press has been recorded, a world start point
            // exists and plates are shown in the design filter.
            if (!mRubberBanding.DraggingLine && 
                mMouseDownPointRecorded &&
                mStartDragPoint.HasValue && 
                DesignFilter.Filter.ShowPlates)
            {
                if (mStartDragPoint.HasValue)
                {
                    var mousePosition = e.GetPosition(this);
                    // The 5-pixel threshold in either direction keeps an ordinary click from
                    // becoming a drag: a move from (100,100) to (103,104) does nothing, while a
                    // move to (106,100) starts the line.
                    if (Math.Abs(mousePosition.X - mMouseDownPoint.X) > 5 ||
                        Math.Abs(mousePosition.Y - mMouseDownPoint.Y) > 5)
                    {
                        mRubberBanding.StartDraggingLine(
                            mStartDragPoint.Value);
                        UpdateCursor();
                    }
                }
            }
            else if (mRubberBanding.DraggingLine && mStartDragPoint.HasValue)
            {
                var mousePosition = e.GetPosition(this);

                // This refreshes mHitTestResult for the current position. Only the first hit's
                // point is used, and with no hit the line end stays where it was.
                GetHits(mousePosition); 
                if (mHitTestResult.Count > 0)
                {
                    var v = mHitTestResult[0].PointHit;
                    mMouseCurrentLocation.SetLocation(v);
                    var p = v;
                    // The end snaps to the dominant axis through the start so the line is
                    // horizontal or vertical in plan: with start (0,0) and hit (10,3,2), the end
                    // becomes (10,0,0).
                    if (Math.Abs(p.X - mStartDragPoint.Value.X) >
                        Math.Abs(p.Y - mStartDragPoint.Value.Y))
                        p.Y = mStartDragPoint.Value.Y;
                    else
                        p.X = mStartDragPoint.Value.X;
                    p.Z = 0;
                    mRubberBanding.DragLineTo(p);
                }
                
            }
            else if (!mRubberBanding.DraggingLine)
                UpdateCursor();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var mousePosition = e.GetPosition(this);
            // Shift selects whatever lies inside the box; otherwise the view zooms to the box and
            // the selection is cleared.
            if (mRubberBanding.DraggingScreenBox)
            {
                // zoom window
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    mView.SelectWhatsInsideBox(mMouseDownPoint, mousePosition);
                else
                {
                    mView.ZoomToBox(mMouseDownPoint, mousePosition, mRubberbandingScreenCanvas.ActualWidth, mRubberbandingScreenCanvas.ActualHeight);
                    VisualFoundation.Management.VF.Controller.UnselectAll();
                }
                mRubberBanding.EndRubberBanding();
            }

            // The line is read before EndRubberBanding is called and then handed to
            // CreatePlateDesignDiagram, which ignores lines shorter than 1; a zero-length line
            // only ends the drag.
            if (mRubberBanding.DraggingLine && mRubberBanding.CurrentDraggingLine.Length > 0)
            {
                Line3D l = mRubberBanding.CurrentDraggingLine;
                mRubberBanding.EndRubberBanding();
                CreatePlateDesignDiagram(l);
            }
            else if (mRubberBanding.DraggingLine)
                mRubberBanding.EndRubberBanding();

        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Double clicks stop here, so the second press records no point and changes no
            // selection.
            if (e.ClickCount > 1)
            {
                return;
            }

            if (e.Handled)
                return;
            // Presses on the view cube neither record a drag start nor change the selection.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.ViewCube)
                return;
            var mousePosition = e.GetPosition(this);

            mMouseDownPoint = mousePosition;

            // A grid hit supplies its snapped point directly. Otherwise the screen point is
            // projected to world space and, when grids are visible, moved to the nearest grid
            // point; the start stays null if projection yields nothing.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Grid)
                mStartDragPoint = mHitTestResult[0].SnappedPointHit;
            else
            {
                 var p = WorldFromScreen(mousePosition, false); 
                mStartDragPoint = mView.mGrids.HasVisibleGrids && p.HasValue ? mView.mGrids.NearestGridPoint(p.Value.X, p.Value.Y, p.Value.Z) : p;
            }

            var setSelection = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            // A shape hit selects the shape's data object, and any other hit clears the selection.
            // A shape hit whose Shape is null leaves the selection unchanged.
            if (mHitTestResult.Count > 0)
            {
                if (mHitTestResult[0].Type == HitType.Shape)
                {
                    var possibleCAD = mHitTestResult[0].Shape;
                    if (possibleCAD != null)
                    {
                        VisualFoundation.Management.VF.Controller.ChangeSelection(possibleCAD.DataObject);
                        return;
                    }
                }
                else
                {
                    VisualFoundation.Management.VF.Controller.UnselectAll();
                    return;
                }
            }
            else
            {
                // On empty space, a press without Shift clears the selection. A Shift press starts
                // the screen box that OnMouseLeftButtonUp resolves.
                if (!setSelection)
                {
                    VisualFoundation.Management.VF.Controller.UnselectAll();
                    return;
                }
                mRubberBanding.StartDraggingScreenBox(mousePosition);
            }
            
        }

        public override void AdoptView()
        {
            base.AdoptView();
            // Grid lines are hidden when this view is adopted; the null-conditional skips this
            // when no view is attached.
            mView?.ShowGridLines(false);
        }

        private void UpdateCursor()
        {
            // The stress-line cursor shows only while a line is dragged without Shift, and every
            // other case restores the arrow. Each assignment is skipped when the cursor already
            // matches.
            if (mRubberBanding.DraggingLine && !Keyboard.IsKeyDown(Key.LeftShift) &&
                !Keyboard.IsKeyDown(Key.RightShift) && Cursor != MainWindow.StressLineCursor)
            {
                Cursor = MainWindow.StressLineCursor;
                return;
            }
            if (Cursor != System.Windows.Input.Cursors.Arrow)
                Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private static void CreatePlateDesignDiagram(ILine3D l)
        {
            // No diagram is shown for lines shorter than 1, when plates are hidden, or when the
            // project has no completed design with plate checks.
            if(l.Length < 1 || !DesignFilter.Filter.ShowPlates || 
                !VisualFoundation.Management.VF.Controller.Project.IsDesignDone || 
                !VisualFoundation.Management.VF.Controller.Project.Design.HavePlateChecks)
                return;

            // The dragged line is stored on the graph filter before the window is displayed.
            ConcretePlateDesignGraphFilter.Filter.SetLocation(l);
            var singleMat = VisualFoundation.Management.VF.Controller.Project.Design.DesignPlates.Any(p => !p.Check.IsSingleMat);
            ConcretePlateDesignGraphWindow.Display(
                VisualFoundation.Management.VF.Controller.FullFileNameAndPath,
                new Polygon3D(VisualFoundation.Management.VF.Controller.Project.Model.Foundation.OutsideBoundary),
                DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X,
                DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top,
                singleMat, 
                VisualFoundation.Management.VF.Controller.Project.Criteria.ConcreteCriteria.UnitWidth == Data.Design.SlabUnitWidth.PerMeter,
                pt =>
                {
                    // For a sampled point, the callback takes the first design plate containing
                    // it. It returns the largest required reinforcement for the filter's layer and
                    // direction, and the largest shear factor, with 0 passed to MaxOrValue as the
                    // fallback. It returns zeros when no plate contains the point.
                    var found = VisualFoundation.Management.VF.Controller.Project.Design.DesignPlates.FirstOrDefault(p => p.Plate.IsPointContained(pt));
                    var r = found?.Check.Map( c =>
                        new ConcretePlateDesignGraphWindow.LocationResult(c.AsRequired(ConcretePlateDesignGraphFilter.Filter.IsTopReinforcement(),
                      ConcretePlateDesignGraphFilter.Filter.XDirectionReinforcement()).Select(i => i.Item2).MaxOrValue( 0),
                        c.ShearFactors.Select(i => i.Item2).MaxOrValue( 0)));
                    return r ?? new ConcretePlateDesignGraphWindow.LocationResult(0, 0);
                }, 
             VisualFoundation.Management.VF.Controller.UnitsChange);
        }

        protected override void CreateContextMenu()
        {
            // The base context menu is extended with the report and plate design diagram commands.
            base.CreateContextMenu();
            AddToMenuIfAvailable(UICommands.ReportSelectedItems);
            AddToMenuIfAvailable(UICommands.ShowPlateDesignDiagram); 
        }
    }
}
