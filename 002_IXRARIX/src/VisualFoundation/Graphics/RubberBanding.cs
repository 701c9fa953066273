using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.UI;
using Line3D = IXRARIX.Core.Geometry.Line3D;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// The shape being drawn with the mouse, shown as a dashed outline over the 3D view: a box on
	/// the screen, a line, a polygon placed corner by corner, or a rectangle, circle, regular
	/// polygon, rectangular tube or ring spanned from its first point to the mouse. Model points
	/// lie in the plan; the outline is projected onto the screen afresh after every camera move.
	/// </summary>
	public class RubberBanding
	{
		private enum Kind
		{
			None,
			ScreenBox,
			Line,
			ColumnLine,
			Polygon,
			Rectangle,
			Circle,
			EqualPolygon,
			Tube,
			Ring
		}

		/// <summary>
		/// Sides of a regular polygon drawn with the mouse.
		/// </summary>
		private const int POLYGON_SIDES = 6;

		/// <summary>
		/// Wall thickness of a tube or ring drawn with the mouse, as a part of its smaller size.
		/// </summary>
		private const double WALL_RATIO = 0.25;

		private readonly Canvas mCanvas;
		private readonly Func<Point3D, Point> mToScreen;
		private Kind mKind;
		private Point mBoxStart;
		private Point mBoxEnd;
		private Point3D mStart;
		private Point3D mEnd;
		private Point3D mCurrent;
		private ColumnLineXY mColumnLine;
		private List<Point3D> mPoints = new List<Point3D>();

		public RubberBanding(Canvas canvas, Func<Point3D, Point> toScreen)
		{
			mCanvas = canvas;
			mToScreen = toScreen;
		}

		public bool DraggingScreenBox => mKind == Kind.ScreenBox;
		public bool DraggingLine => mKind == Kind.Line || mKind == Kind.ColumnLine;
		public bool DraggingPolygon => mKind >= Kind.Polygon;
		public bool DraggingAnything => mKind != Kind.None;

		/// <summary>
		/// The line being dragged (a moved column line keeps its length).
		/// </summary>
		public Line3D CurrentDraggingLine => new Line3D(Core(mStart), Core(mEnd));

		#region Starting and dragging

		public void StartDraggingScreenBox(Point p)
		{
			Start(Kind.ScreenBox, new Point3D());
			mBoxStart = mBoxEnd = p;
			Redraw();
		}

		public void DragScreenBoxTo(Point p)
		{
			mBoxEnd = p;
			Redraw();
		}

		public Point ScreenBoxStart => mBoxStart;

		public void StartDraggingLine(Point3D start) => Start(Kind.Line, start);

		/// <summary>
		/// Moves a column line from start to end across its own direction.
		/// </summary>
		public void StartDraggingLine(Point3D start, Point3D end, ColumnLineXY line)
		{
			Start(Kind.ColumnLine, start);
			mEnd = end;
			mColumnLine = line;
			Redraw();
		}

		/// <summary>
		/// A line ends at the point; a column line moves through it, keeping its direction.
		/// </summary>
		public void DragLineTo(Point3D p)
		{
			if (mKind == Kind.ColumnLine && mColumnLine != null)
			{
				if (mColumnLine.Direction == ColumnLineXY.ETGridLineXYDir.X)
				{
					mStart.Y = p.Y;
					mEnd.Y = p.Y;
				}
				else
				{
					mStart.X = p.X;
					mEnd.X = p.X;
				}
			}
			else
			{
				mEnd = p;
			}
			Redraw();
		}

		public void StartDraggingPolygon(Point3D p)
		{
			Start(Kind.Polygon, p);
			mPoints = new List<Point3D> { p };
			mCurrent = p;
			Redraw();
		}

		/// <summary>
		/// Places the next corner of the polygon.
		/// </summary>
		public void SetPolygonPoint(Point3D p)
		{
			mPoints.Add(p);
			mCurrent = p;
			Redraw();
		}

		/// <summary>
		/// The corners placed so far, and the one following the mouse unless placedOnly.
		/// </summary>
		public List<Point3D> GetPolygonPoints(bool placedOnly)
		{
			var points = mPoints.ToList();
			if (!placedOnly && mKind == Kind.Polygon)
				points.Add(mCurrent);
			return points;
		}

		public void RemovePolygonPoint(int index)
		{
			if (index >= 0 && index < mPoints.Count)
				mPoints.RemoveAt(index);
			Redraw();
		}

		public void StartDraggingRectangle(Point3D p) => Start(Kind.Rectangle, p);
		public void StartDraggingCircle(Point3D p) => Start(Kind.Circle, p);
		public void StartDraggingEqualPolygon(Point3D p) => Start(Kind.EqualPolygon, p);
		public void StartDraggingTube(Point3D p) => Start(Kind.Tube, p);
		public void StartDraggingRing(Point3D p) => Start(Kind.Ring, p);

		public void DragRectangleTo(Point3D p) => DragShapeTo(p);
		public void DragCircleTo(Point3D p) => DragShapeTo(p);
		public void DragEqualPolygonTo(Point3D p) => DragShapeTo(p);
		public void DragTubeTo(Point3D p) => DragShapeTo(p);
		public void DragRingTo(Point3D p) => DragShapeTo(p);

		/// <summary>
		/// Moves whatever is being drawn to the model point under the mouse.
		/// </summary>
		public void DragTo(Point3D p)
		{
			if (DraggingLine)
				DragLineTo(p);
			else if (mKind == Kind.Polygon)
			{
				mCurrent = p;
				Redraw();
			}
			else if (DraggingPolygon)
				DragShapeTo(p);
		}

		private void DragShapeTo(Point3D p)
		{
			mEnd = p;
			Redraw();
		}

		private void Start(Kind kind, Point3D p)
		{
			mKind = kind;
			mStart = p;
			mEnd = p;
			mCurrent = p;
			mPoints = new List<Point3D>();
			mColumnLine = null;
			Redraw();
		}

		public void EndRubberBanding()
		{
			mKind = Kind.None;
			mPoints = new List<Point3D>();
			mColumnLine = null;
			mCanvas.Children.Clear();
		}

		#endregion

		#region Shapes

		/// <summary>
		/// The rectangle with corners at the first point and the mouse.
		/// </summary>
		public void GetRectangle(out IPoint3D center, out double width, out double height)
		{
			center = Core(new Point3D((mStart.X + mEnd.X) / 2.0, (mStart.Y + mEnd.Y) / 2.0, mStart.Z));
			width = Math.Abs(mEnd.X - mStart.X);
			height = Math.Abs(mEnd.Y - mStart.Y);
		}

		/// <summary>
		/// The circle about the first point through the mouse.
		/// </summary>
		public void GetCircle(out IPoint3D center, out double radius)
		{
			center = Core(mStart);
			radius = PlanDistance(mStart, mEnd);
		}

		/// <summary>
		/// The regular polygon about the first point with a corner at the mouse; the orientation
		/// (radians) is the direction of that corner.
		/// </summary>
		public void GetEquaPolygon(out IPoint3D center, out double radius, out int noSides, out double orientation)
		{
			center = Core(mStart);
			radius = PlanDistance(mStart, mEnd);
			noSides = POLYGON_SIDES;
			orientation = Math.Atan2(mEnd.Y - mStart.Y, mEnd.X - mStart.X);
		}

		/// <summary>
		/// The rectangular tube about the first point reaching to the mouse: its width, height and
		/// wall thickness.
		/// </summary>
		public void GetTube(out IPoint3D center, out double width, out double height, out double thickness)
		{
			center = Core(mStart);
			width = 2.0 * Math.Abs(mEnd.X - mStart.X);
			height = 2.0 * Math.Abs(mEnd.Y - mStart.Y);
			thickness = Math.Min(width, height) * WALL_RATIO;
		}

		/// <summary>
		/// The ring about the first point out to the mouse: its radius and width.
		/// </summary>
		public void GetRing(out IPoint3D center, out double radius, out double thickness)
		{
			center = Core(mStart);
			radius = PlanDistance(mStart, mEnd);
			thickness = radius * WALL_RATIO;
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Projects the outline onto the screen again.
		/// </summary>
		public void Redraw()
		{
			mCanvas.Children.Clear();
			switch (mKind)
			{
				case Kind.ScreenBox:
					var box = new Rectangle { Width = Math.Abs(mBoxEnd.X - mBoxStart.X), Height = Math.Abs(mBoxEnd.Y - mBoxStart.Y), Stroke = Brushes.Black, StrokeDashArray = new DoubleCollection { 4, 2 }, Fill = new SolidColorBrush(Color.FromArgb(30, 0, 0, 255)) };
					Canvas.SetLeft(box, Math.Min(mBoxStart.X, mBoxEnd.X));
					Canvas.SetTop(box, Math.Min(mBoxStart.Y, mBoxEnd.Y));
					mCanvas.Children.Add(box);
					break;
				case Kind.Line:
				case Kind.ColumnLine:
					Outline(new[] { mStart, mEnd }, false);
					break;
				case Kind.Polygon:
					Outline(GetPolygonPoints(false), false);
					break;
				case Kind.Rectangle:
					Outline(Corners(mStart.X, mStart.Y, mEnd.X, mEnd.Y), true);
					break;
				case Kind.Circle:
					Outline(Regular(PlanDistance(mStart, mEnd), 48, 0.0), true);
					break;
				case Kind.EqualPolygon:
					Outline(Regular(PlanDistance(mStart, mEnd), POLYGON_SIDES, Math.Atan2(mEnd.Y - mStart.Y, mEnd.X - mStart.X)), true);
					break;
				case Kind.Tube:
				{
					GetTube(out _, out double w, out double h, out double t);
					Outline(Corners(mStart.X - w / 2, mStart.Y - h / 2, mStart.X + w / 2, mStart.Y + h / 2), true);
					Outline(Corners(mStart.X - w / 2 + t, mStart.Y - h / 2 + t, mStart.X + w / 2 - t, mStart.Y + h / 2 - t), true);
					break;
				}
				case Kind.Ring:
				{
					GetRing(out _, out double r, out double t);
					Outline(Regular(r, 48, 0.0), true);
					Outline(Regular(r - t, 48, 0.0), true);
					break;
				}
			}
		}

		private void Outline(IEnumerable<Point3D> points, bool closed)
		{
			var screen = new PointCollection(points.Select(mToScreen));
			if (screen.Count < 2 || screen.Any(p => double.IsNaN(p.X) || double.IsNaN(p.Y)))
				return;
			if (closed)
				screen.Add(screen[0]);
			mCanvas.Children.Add(new Polyline { Points = screen, Stroke = Brushes.Black, StrokeThickness = 1.5, StrokeDashArray = new DoubleCollection { 4, 2 } });
		}

		private IEnumerable<Point3D> Corners(double x0, double y0, double x1, double y1)
		{
			double z = mStart.Z;
			return new[] { new Point3D(x0, y0, z), new Point3D(x1, y0, z), new Point3D(x1, y1, z), new Point3D(x0, y1, z) };
		}

		private IEnumerable<Point3D> Regular(double radius, int sides, double start)
		{
			for (int i = 0; i < sides; i++)
			{
				double a = start + 2.0 * Math.PI * i / sides;
				yield return new Point3D(mStart.X + radius * Math.Cos(a), mStart.Y + radius * Math.Sin(a), mStart.Z);
			}
		}

		private static double PlanDistance(Point3D a, Point3D b) => Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));

		private static IXRARIX.Core.Geometry.Point3D Core(Point3D p) => new IXRARIX.Core.Geometry.Point3D(p.X, p.Y, p.Z);

		#endregion
	}
}
