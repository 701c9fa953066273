/*
 * Draws simple line charts on a Canvas from plain arrays, clearing and rebuilding every child
 * element on each Redraw. Callers fill Curves and XMarks and set the style properties, then call
 * Redraw; the SizeChanged handler redraws again on each resize. Redraw finds one data range over
 * all curves, maps data to pixels inside fixed margins, then adds frame, grid, labels, marks and
 * curves in that order, so later elements draw over earlier ones. The At extension places an
 * element at a canvas position and returns it, so it can be added inline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Gigasoft.ProEssentials.Enums;

namespace IXRARIX.UI.Graphics.Plotting
{
	/// <summary>
	/// One x-y chart drawn with WPF shapes: axes with grid lines, one or more curves, marks at
	/// chosen x positions, and optionally the data points and labels at the extreme values. It
	/// redraws itself whenever its size or data change.
	/// </summary>
	internal class ChartCanvas : Canvas
	{
		/// <summary>
		/// X and Y pair up by index; entries past the shorter array are ignored, and a null array
		/// leaves the series out.
		/// </summary>
		internal class Series
		{
			public double[] X;
			public double[] Y;
			public Brush Stroke;
		}

		/// <summary>
		/// Pixel margins round the plot area, leaving room for y labels on the left, the title
		/// above and x labels below.
		/// </summary>
		private const double LEFT = 70, RIGHT = 16, TOP = 24, BOTTOM = 28;

		public ChartCanvas()
		{
			ClipToBounds = true;
			Background = Brushes.White;
			SizeChanged += (s, e) => Redraw();
		}

		public string Title { get; set; } = "";
		public string XLabel { get; set; } = "";
		public Func<double, string> FormatX { get; set; } = v => v.ToString("G4", CultureInfo.CurrentCulture);
		public Func<double, string> FormatY { get; set; } = v => v.ToString("G4", CultureInfo.CurrentCulture);
		public List<Series> Curves { get; } = new List<Series>();
		public List<(double x, string text)> XMarks { get; } = new List<(double, string)>();
		public GridStyle GridLines { get; set; } = GridStyle.Dotted;
		public bool ShowDataPoints { get; set; }
		public bool ShowExtremes { get; set; } = true;
		public DataShadows Shadow { get; set; } = DataShadows.None;
		public double LineThickness { get; set; } = 2.0;
		public bool FillArea { get; set; }
		public FontFamily Font { get; set; } = new FontFamily("Arial");
		public double TitleSize { get; set; } = 12.0;
		public double DataSize { get; set; } = 10.0;
		public string Note { get; set; }

		public void Redraw()
		{
			Children.Clear();
			double w = ActualWidth, h = ActualHeight;
			// Too small for the margins plus 10 pixels each way, so the canvas stays empty.
			if (w < LEFT + RIGHT + 10 || h < TOP + BOTTOM + 10)
				return;

			AddText(Title, w / 2, 4, TitleSize, FontWeights.Bold, 0.5);
			if (!string.IsNullOrEmpty(Note))
				AddText(Note, w - RIGHT, 4, DataSize, FontWeights.Normal, 1.0).Foreground = Brushes.DarkRed;

			// Points with a NaN or infinite y are dropped; x values are not checked.
			var points = Curves.Where(c => c.X != null && c.Y != null).SelectMany(c => c.X.Zip(c.Y, (x, y) => (x, y))).Where(p => !double.IsNaN(p.y) && !double.IsInfinity(p.y)).ToList();
			if (points.Count == 0)
				return;

			double xMin = points.Min(p => p.x), xMax = points.Max(p => p.x);
			// The y range always includes zero, so the zero line drawn later lies inside the plot;
			// y from 3 to 7 gives 0 to 7.
			double yMin = Math.Min(0.0, points.Min(p => p.y)), yMax = Math.Max(0.0, points.Max(p => p.y));
			// A single x value or a flat range would divide by zero in sx or sy, so the range is
			// widened.
			if (xMax - xMin < 1e-12)
				xMax = xMin + 1.0;
			if (yMax - yMin < 1e-12)
			{
				yMax += 1.0;
				yMin -= 1.0;
			}
			// An 8% margin above and below: 0 to 7 gives a pad of 0.56, so -0.56 to 7.56.
			double pad = (yMax - yMin) * 0.08;
			yMax += pad;
			yMin -= pad;

			double plotW = w - LEFT - RIGHT, plotH = h - TOP - BOTTOM;
			Func<double, double> sx = x => LEFT + (x - xMin) / (xMax - xMin) * plotW;
			// Canvas y grows downward, so yMax maps to TOP and yMin to TOP + plotH.
			Func<double, double> sy = y => TOP + (yMax - y) / (yMax - yMin) * plotH;

			Children.Add(new Rectangle { Width = plotW, Height = plotH, Stroke = Brushes.Black, StrokeThickness = 1 }.At(LEFT, TOP));

			// Six evenly spaced grid lines and labels per axis, both ends included.
			const int ticks = 5;
			for (int i = 0; i <= ticks; i++)
			{
				double y = yMin + (yMax - yMin) * i / ticks;
				double py = sy(y);
				AddGridLine(LEFT, py, LEFT + plotW, py);
				// Right-aligned 4 pixels left of the frame, raised by 0.7 of the font size to sit
				// about level with its line.
				AddText(FormatY(y), LEFT - 4, py - DataSize * 0.7, DataSize, FontWeights.Normal, 1.0);
			}
			for (int i = 0; i <= ticks; i++)
			{
				double x = xMin + (xMax - xMin) * i / ticks;
				double px = sx(x);
				AddGridLine(px, TOP, px, TOP + plotH);
				AddText(FormatX(x), px, TOP + plotH + 2, DataSize, FontWeights.Normal, 0.5);
			}
			Children.Add(new Line { X1 = LEFT, X2 = LEFT + plotW, Y1 = sy(0.0), Y2 = sy(0.0), Stroke = Brushes.Gray, StrokeThickness = 1 });

			foreach (var (x, text) in XMarks)
			{
				double px = sx(x);
				Children.Add(new Line { X1 = px, X2 = px, Y1 = TOP, Y2 = TOP + plotH, Stroke = Brushes.SteelBlue, StrokeThickness = 1, StrokeDashArray = new DoubleCollection { 2, 2 } });
				AddText(text, px, TOP + 2, DataSize, FontWeights.Bold, 0.5).Foreground = Brushes.SteelBlue;
			}

			foreach (var curve in Curves.Where(c => c.X != null && c.Y != null))
			{
				var line = new PointCollection();
				for (int i = 0; i < Math.Min(curve.X.Length, curve.Y.Length); i++)
				{
					if (!double.IsNaN(curve.Y[i]) && !double.IsInfinity(curve.Y[i]))
						line.Add(new Point(sx(curve.X[i]), sy(curve.Y[i])));
				}
				if (line.Count == 0)
					continue;

				Shape shape;
				if (FillArea)
				{
					// The area is closed by dropping from the last point to the zero line and back
					// under the first point.
					var area = new PointCollection(line) { new Point(line[line.Count - 1].X, sy(0.0)), new Point(line[0].X, sy(0.0)) };
					// Cloned so the lowered opacity does not reach the curve's own brush, which
					// the outline, dots and labels also use.
					var fill = curve.Stroke.Clone();
					fill.Opacity = 0.35;
					shape = new Polygon { Points = area, Fill = fill, Stroke = curve.Stroke, StrokeThickness = LineThickness };
				}
				else
				{
					shape = new Polyline { Points = line, Stroke = curve.Stroke, StrokeThickness = LineThickness };
				}
				if (Shadow != DataShadows.None)
					shape.Effect = new DropShadowEffect { ShadowDepth = Shadow == DataShadows._3D ? 5 : 2, Opacity = 0.5, BlurRadius = Shadow == DataShadows._3D ? 2 : 4 };
				Children.Add(shape);

				if (ShowDataPoints)
				{
					foreach (var p in line)
						Children.Add(new Ellipse { Width = 5, Height = 5, Fill = curve.Stroke }.At(p.X - 2.5, p.Y - 2.5));
				}

				if (ShowExtremes)
				{
					// Never empty here, since line got at least one point under the same test.
					var valid = Enumerable.Range(0, Math.Min(curve.X.Length, curve.Y.Length)).Where(i => !double.IsNaN(curve.Y[i]) && !double.IsInfinity(curve.Y[i])).ToList();
					int iMax = valid.OrderByDescending(i => curve.Y[i]).First();
					int iMin = valid.OrderBy(i => curve.Y[i]).First();
					// A flat curve has the same first index for both orderings, so it gets a
					// single label.
					foreach (int i in iMax == iMin ? new[] { iMax } : new[] { iMax, iMin })
					{
						double py = sy(curve.Y[i]);
						// The maximum's label sits 1.6 font sizes above its point, the minimum's 2
						// pixels below.
						AddText(FormatY(curve.Y[i]), sx(curve.X[i]), py + (i == iMax ? -DataSize * 1.6 : 2), DataSize, FontWeights.Bold, 0.5).Foreground = curve.Stroke;
					}
				}
			}

			if (!string.IsNullOrEmpty(XLabel))
				AddText(XLabel, LEFT + plotW, TOP + plotH + DataSize + 4, DataSize, FontWeights.Normal, 1.0);
		}

		private void AddGridLine(double x1, double y1, double x2, double y2)
		{
			var line = new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.LightGray };
			// Any other style gets a thin solid line of 0.5.
			switch (GridLines)
			{
				case GridStyle.Thick:
					line.StrokeThickness = 1.5;
					break;
				case GridStyle.Dotted:
					line.StrokeThickness = 1;
					line.StrokeDashArray = new DoubleCollection { 1, 2 };
					break;
				case GridStyle.Dashed:
					line.StrokeThickness = 1;
					line.StrokeDashArray = new DoubleCollection { 4, 3 };
					break;
				default:
					line.StrokeThickness = 0.5;
					break;
			}
			Children.Add(line);
		}

		/// <summary>
		/// Text whose anchor is at (x, y): align 0 puts its left edge there, 0.5 its centre, 1 its
		/// right edge.
		/// </summary>
		private TextBlock AddText(string text, double x, double y, double size, FontWeight weight, double align)
		{
			var tb = new TextBlock { Text = text ?? "", FontFamily = Font, FontSize = size, FontWeight = weight };
			// Measured with unlimited space so DesiredSize gives the full text width used for
			// alignment.
			tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			SetLeft(tb, x - tb.DesiredSize.Width * align);
			SetTop(tb, y);
			Children.Add(tb);
			return tb;
		}
	}

	internal static class ChartCanvasExtensions
	{
		/// <summary>
		/// Returns the element itself so placement and adding fit in one expression.
		/// </summary>
		public static T At<T>(this T element, double left, double top) where T : UIElement
		{
			Canvas.SetLeft(element, left);
			Canvas.SetTop(element, top);
			return element;
		}
	}
}
