/*
 * Overlays the project's sticky notes as text on top of a 3D graphics view. UpdateText clears the
 * canvas, fills in any note positions not yet set, and adds a TextBlock for each note that belongs
 * to the current graphic mode, plus a leader line for relative notes. Each block gets mouse
 * handlers for dragging (release commits a new location) and for double-click editing in a popup;
 * both changes go through VF.Controller.ModifyNote on a copy of the note. Screen-to-world
 * conversion runs through the static viewport, which all canvases share. mTextBlocks records where
 * each block was placed for HitTest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class NotesCanvas : Canvas
    {
        /// <summary>
        /// Text color priority: selected, then highlighted, then red for result-view notes,
        /// otherwise black.
        /// </summary>
        private static Color highlightColor = Colors.Aqua;
        private static Color selectedColor = Colors.YellowGreen;
        private static Color normalColor = Colors.Black;
        private static Color resultColor = Colors.Red;

        private SolidColorBrush highlightBrush;
        private SolidColorBrush selectedBrush;
        private SolidColorBrush normalBrush;
        private SolidColorBrush resultBrush;

        /// <summary>
        /// One entry per drawn note, in drawing order, rebuilt on every UpdateText; HitTest reads
        /// it.
        /// </summary>
        private List<(Rect rect, StickeyNote sn)> mTextBlocks;

        /// <summary>
        /// Static, so assigning Viewport on any canvas changes the viewport used by every canvas
        /// and by Get2DPoint.
        /// </summary>
        private static Viewport3DVisual m3DGraphicsViewport = null;

        /// <summary>
        /// Set while UpdateNotePositions modifies notes, so a re-entrant UpdateText triggered by
        /// those modifications returns at once.
        /// </summary>
        private bool updatingNotes = false;
        /// <summary>
        /// Records the mode of an UpdateText call made while the canvas was not loaded or not
        /// visible, so the Loaded handler can replay it.
        /// </summary>
        private bool needsDelayedUpdate = false;
        private GraphicMode delayViewType;

        public Viewport3DVisual Viewport
        {
            get { return m3DGraphicsViewport; }
            set { m3DGraphicsViewport = value; }
        }


        public NotesCanvas()
        {
            highlightBrush = new SolidColorBrush(highlightColor);
            selectedBrush = new SolidColorBrush(selectedColor);
            normalBrush = new SolidColorBrush(normalColor);
            resultBrush = new SolidColorBrush(resultColor);

            this.Loaded += NotesCanvas_Loaded;
        }

        private void NotesCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            if (needsDelayedUpdate)
                UpdateText(delayViewType);
            needsDelayedUpdate = false;
        }

        public StickeyNote HitTest(Point p)
        {
            if (mTextBlocks != null && mTextBlocks.Count > 0)
            {
                // Returns the first recorded note whose rectangle contains the point, edges
                // included; a point over no note returns null.
                foreach ((Rect rect, StickeyNote sn) in mTextBlocks)
                {
                    if (p.X >= rect.Left && p.X <= rect.Right && p.Y >= rect.Top && p.Y <= rect.Bottom)
                    {
                        return sn;
                    }
                }
            }
            return null;
        }


        public void UpdateText(GraphicMode viewType)
        {
            // Guards against re-entry while note positions are being written back through the
            // controller.
            if (updatingNotes)
                return;

            if (!this.IsLoaded || !this.IsVisible)
                SetDelayedUpdate(viewType);

            // Notes are drawn only when a camera exists and it is not a perspective camera.
            if (m3DGraphicsViewport.Camera == null || m3DGraphicsViewport.Camera is PerspectiveCamera)
                return;

            // Every call starts from an empty canvas and an empty hit-test list.
            this.Children.Clear();
            this.mTextBlocks = new List<(Rect rect, StickeyNote sn)>();
            var notes = VF.Controller.Project.Notes.ToList();

            // Runs before the drawing loop so that uninitialized notes already have proper
            // locations when projected.
            UpdateNotePositions(viewType);

            foreach (StickeyNote sn in notes)
            {
                // A note is skipped only when its view type names a different mode: design notes
                // appear only in Design, model notes only in Model, result notes only in Results;
                // any other view type is always shown.
                if (!(sn.ViewType == StickeyNote.NoteView.DesignViewNote && viewType != GraphicMode.Design))
                {
                    if (!(sn.ViewType == StickeyNote.NoteView.ModelViewNote && viewType != GraphicMode.Model))
                    {
                        if (!(sn.ViewType == StickeyNote.NoteView.ResultViewNote && viewType != GraphicMode.Results))
                        {
                            // 2D notes use their stored location as pixels; 3D notes are projected
                            // through the viewport.
                            Point pt = GetNoteScreenLocation(sn);

                            TextBlock tb = new TextBlock();

                            tb.CacheMode = new BitmapCache();
                            tb.Text = sn.Text;
                            tb.FontFamily = TextCanvas.ff;
                            tb.FontSize = TextCanvas.FontSize;
                            tb.FontStyle = TextCanvas.fs;
                            tb.FontStretch = TextCanvas.fst;
                            tb.FontWeight = TextCanvas.fw;

                            // Checks run in a fixed order, so a note that is both selected and
                            // highlighted shows the selected color.
                            if (sn.IsSelected)
                                tb.Foreground = selectedBrush;
                            else if (sn.IsHighlighted)
                                tb.Foreground = highlightBrush;
                            else if (sn.ViewType == StickeyNote.NoteView.ResultViewNote)
                                tb.Foreground = resultBrush;
                            else
                                tb.Foreground = normalBrush;

                            tb.Background = Brushes.Transparent;
                            tb.HorizontalAlignment = HorizontalAlignment.Left;
                            tb.VerticalAlignment = VerticalAlignment.Top;
                            tb.TextAlignment = TextAlignment.Left;
                            // Positioned by a render transform, not by Canvas.Left/Top, so the
                            // drag handler can move it by replacing the transform.
                            tb.RenderTransform = new TranslateTransform(pt.X, pt.Y);

                            // This rectangle becomes the note's hit-test area in mTextBlocks.
                            Rect rect = new Rect(pt.X, pt.Y, tb.ActualWidth, tb.ActualHeight);

                            // Only relative notes with a connected object that has an annotation
                            // point get a leader line to that point.
                            if (sn.Type == StickeyNote.NoteType.Relative2D || sn.Type == StickeyNote.NoteType.Relative3D)
                            {
                                if (sn.ConnectedTo != null && sn.ConnectedTo.AnnotationPoint != null)
                                {
                                    Point pt2d = Get2DPoint(sn.ConnectedTo.AnnotationPoint.ToMediaPoint3D());
                                    Line l = new Line();
                                    Point spt = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

                                    l.X1 = spt.X;
                                    l.Y1 = spt.Y;
                                    l.X2 = pt2d.X;
                                    l.Y2 = pt2d.Y;

                                    double midx = pt2d.X - spt.X;
                                    double midy = pt2d.Y - spt.Y;
                                    double mag = Math.Sqrt((double)(midx * midx + midy * midy));
                                    // hyp is half the block's diagonal. For example, a 40×30 block
                                    // gives hyp = 25; the line starts 25 pixels from the block
                                    // center toward the target, so it begins near the text edge.
                                    double hyp = Math.Sqrt((double)(rect.Width * rect.Width + rect.Height * rect.Height)) / 2.0;

                                    // The line is drawn only when the target is more than 5 pixels
                                    // past that half-diagonal; a target at distance 28 with hyp 25
                                    // gets no line.
                                    if (mag > 5 + hyp)
                                    {
                                        l.X1 += (hyp * midx / mag);
                                        l.Y1 += (hyp * midy / mag);

                                        l.Stroke = tb.Foreground;
                                        l.StrokeThickness = 2;
                                        l.HorizontalAlignment = HorizontalAlignment.Center;
                                        l.VerticalAlignment = VerticalAlignment.Center;
                                        this.Children.Add(l);
                                    }
                                }
                            }

                            // Starting point for drag offsets until a left-button press replaces
                            // it.
                            var startMouseLocation = Mouse.GetPosition(this);

                            // Shared by the handlers of this block, so the release handler sees
                            // the offset the last move produced.
                            double moveX = 0, moveY = 0;
                            tb.MouseMove += (s, e) =>
                            {
                                if (e.LeftButton == MouseButtonState.Pressed)
                                {
                                    Point movePoint = e.GetPosition(this);
                                    moveX = movePoint.X - startMouseLocation.X;
                                    moveY = movePoint.Y - startMouseLocation.Y;

                                    // Manhattan distance over 4 starts the visual drag: the block
                                    // captures the mouse, follows the pointer and switches to the
                                    // normal color.
                                    if (Math.Abs(moveX) + Math.Abs(moveY) > 4)
                                    {
                                        tb.CaptureMouse();
                                        tb.RenderTransform = new TranslateTransform(pt.X + moveX, pt.Y + moveY);
                                        tb.Foreground = normalBrush;
                                        tb.UpdateLayout();                        
                                    }
                                }
                                e.Handled = true;
                            }; // end of MouseMove eventhandler

                            tb.MouseLeftButtonUp += (s, e) =>
                            {
                                tb.ReleaseMouseCapture();

                                // A release only commits a move when the offset is over 8; smaller
                                // movements, including 4 to 8 pixels that moved the block on
                                // screen, are treated as a click that changes the selection.
                                if (Math.Abs(moveX) + Math.Abs(moveY) > 8)
                                {
                                    // The original note is left as it is; the controller receives
                                    // the original and a relocated copy, and only when
                                    // SetNoteLocation could resolve a location.
                                    StickeyNote moveSn = new StickeyNote(sn);
                                    var finalMoveLoc = new Point(pt.X + moveX, pt.Y + moveY);
                                    if (SetNoteLocation(moveSn, finalMoveLoc))
                                    {
                                        VF.Controller.ModifyNote(sn, moveSn);
                                        sn.PrivateProjectSelect(BaseData.SelectAction.Unset);
                                    }
                                }
                                else
                                    VF.Controller.ChangeSelection(sn);
                            }; // end of MouseUp eventhandler

                            tb.MouseLeftButtonDown += (s, e) =>
                            {
                                startMouseLocation = e.GetPosition(this);

                                // A double click opens an inline editor at the note's position
                                // instead of starting a drag.
                                if (e.ClickCount == 2)
                                {
                                    TextBox tb1 = new TextBox();
                                    Popup msgPopup = new Popup();
                                    msgPopup.Placement = PlacementMode.Relative;
                                    msgPopup.PlacementTarget = this;

                                    Point p = this.PointToScreen(pt);
                                    // The popup sits at the note's canvas position, and the cursor
                                    // is moved to the matching screen point with the Win32 call.
                                    SetCursorPos((int)p.X, (int)p.Y);

                                    tb1.AcceptsReturn = true;
                                    tb1.BorderBrush = Brushes.Black;
                                    tb1.BorderThickness = new Thickness(2);
                                    tb1.Text = sn.Text;

                                    msgPopup.Child = tb1;
                                    msgPopup.IsEnabled = true;
                                    // StaysOpen false closes the popup when focus leaves it, which
                                    // triggers the Closed handler that saves the edit.
                                    msgPopup.StaysOpen = false;
                                    msgPopup.IsOpen = true;

                                    msgPopup.HorizontalOffset = pt.X;
                                    msgPopup.VerticalOffset = pt.Y;

                                    tb1.Focus();

                                    //  When the msgPopup is closed, we're going to see if we modified the note.  If so, the Controller will
                                    //  notify it's observers (i.e. ProjectExplorerModel), that will in turn fire the even ModelContentChange,
                                    //  which will call the UpdateText member of this canvas.
                                    msgPopup.Closed += (send, args) =>
                                    {
                                        // Empty text discards the edit; otherwise the copy takes
                                        // the popup offset as its location and the new text before
                                        // being sent to the controller.
                                        if (tb1.Text.Count() > 0)
                                        {
                                            Point newPoint = new Point(msgPopup.HorizontalOffset, msgPopup.VerticalOffset);
                                            StickeyNote modNote = new StickeyNote(sn);
                                            if (SetNoteLocation(modNote, newPoint))
                                            {
                                                modNote.Text = tb1.Text;
                                                VF.Controller.ModifyNote(sn, modNote);
                                                sn.PrivateProjectSelect(BaseData.SelectAction.Unset);
                                            }
                                        }
                                    };
                                }

                                e.Handled = true;
                            };

                            this.Children.Add(tb);
                            this.mTextBlocks.Add((rect, sn));
                        }
                    }
                }
            }

            // Shows the canvas after the rebuild.
            this.Visibility = Visibility.Visible;
        }

        //  This function updates the note locations as a function of the notes
        //  type if the location has not been initialized.
        private void UpdateNotePositions(GraphicMode viewType)
        {
            // Sets the guard while ModifyNote may trigger observers that call back into
            // UpdateText.
            updatingNotes = true;
            foreach (StickeyNote sn in VF.Controller.Project.Notes.ToList())
            {
                if (!(sn.ViewType == StickeyNote.NoteView.DesignViewNote && viewType != GraphicMode.Design))
                {
                    if (!(sn.ViewType == StickeyNote.NoteView.ModelViewNote && viewType != GraphicMode.Model))
                    {
                        if (!(sn.ViewType == StickeyNote.NoteView.ResultViewNote && viewType != GraphicMode.Results))
                        {
                            // For a shown note whose location was never initialized, its stored X
                            // and Y are read as a screen point and converted into the note's
                            // proper coordinates through SetNoteLocation.
                            if (!sn.LocationHasBeenInitialized)
                            {
                                var view = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;

                                StickeyNote modNote = new StickeyNote(sn);
                                var currentLoc = new System.Windows.Point(sn.Location.X, sn.Location.Y);
                                if (SetNoteLocation(modNote, currentLoc))
                                {
                                    VF.Controller.ModifyNote(sn, modNote);
                                    sn.PrivateProjectSelect(BaseData.SelectAction.Unset);
                                }
                            }
                        }
                    }
                }
            }
            updatingNotes = false;
        }

        private void SetDelayedUpdate(GraphicMode viewType)
        {
            needsDelayedUpdate = true;
            delayViewType = viewType;
        }

        public static Point Get2DPoint(Point3D p3d)
        {
            bool canTransform;

            // Without a usable world-to-viewport transform, every projection falls back to (0,0).
            var matrix = GraphicsMathUtils.TryWorldToViewportTransform(m3DGraphicsViewport, out canTransform);

            if (!canTransform)
                return new Point(0, 0);

            // The projected Z is dropped; only X and Y are screen pixels.
            Point3D p2d = matrix.Transform(p3d);
            Point val = new Point(p2d.X, p2d.Y);
            return val;
        }

        public static bool SetNoteLocation(StickeyNote sn, Point center)
        {
            var view = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;

            // The point is clamped to 5 pixels from the top-left and 10 pixels from the right and
            // bottom of the active view. For example, in an 800×600 view (900,-3) becomes (790,5).
            if (center.X < 5)
                center.X = 5;
            if (center.Y < 5)
                center.Y = 5;
            // With no active view only the lower bounds apply.
            if (view != null)
            {
                if (center.X > ((BaseView)view).ActualWidth - 10)
                    center.X = ((BaseView)view).ActualWidth - 10;
                if (center.Y > ((BaseView)view).ActualHeight - 10)
                    center.Y = ((BaseView)view).ActualHeight - 10;
            }

            Point3D? worldPoint;

            worldPoint = null;

            // 3D notes need the active view to turn the screen point into a world point; 2D notes
            // store the screen point with Z = 0.
            if (view != null && (sn.Type == StickeyNote.NoteType.Absolute3D
                    || sn.Type == StickeyNote.NoteType.Relative3D))
            {
                worldPoint = view.WorldFromScreen(center, true);
            }
            else if (sn.Type == StickeyNote.NoteType.Absolute2D || sn.Type == StickeyNote.NoteType.Relative2D)
            {
                worldPoint = new Point3D(center.X, center.Y, 0);
            }

            // Returns false, leaving the note as it was, when no world point was found: a 3D note
            // without a view, a failed world lookup, or another note type.
            if (worldPoint != null)
            {
                sn.Location = new IXRARIX.Core.Geometry.Point3D(worldPoint.Value.X, worldPoint.Value.Y, worldPoint.Value.Z);
                return true;
            }
            return false;
        }

        public static Point GetNoteScreenLocation(StickeyNote sn)
        {
            Point p = new Point();
            // Note types outside these four cases return (0,0).
            switch (sn.Type)
            {
                case StickeyNote.NoteType.Absolute2D:
                case StickeyNote.NoteType.Relative2D:
                    p.X = sn.Location.X;
                    p.Y = sn.Location.Y;
                    break;
                case StickeyNote.NoteType.Absolute3D:
                case StickeyNote.NoteType.Relative3D:
                    p = Get2DPoint(sn.Location.ToMediaPoint3D());
                    break;
            }
            return p;
        }

        /// <summary>
        /// Win32 call that moves the mouse cursor to a screen position; used when opening the edit
        /// popup.
        /// </summary>
        [DllImport("User32.dll", SetLastError = false)]
        private static extern bool SetCursorPos(int X, int Y);
    }
}
