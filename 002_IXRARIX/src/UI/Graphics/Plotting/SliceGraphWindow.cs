using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Graphics.Plotting
{
	/// <summary>
	/// A window of diagrams along a straight cut across the foundation: the settings on the left
	/// (with a units button), the foundation's plan with the cut on top and one chart per result
	/// below. The cut runs along global X at a Y, or along global Y at an X, across the whole
	/// foundation; results are sampled at evenly spaced points, and points off the slab show no
	/// value.
	/// </summary>
	internal abstract class SliceGraphWindow : Window
	{
		protected const int SAMPLES = 121;

		private readonly UIObject mFilter;
		private readonly Canvas mPlan = new Canvas { Height = 160, Background = Brushes.White, ClipToBounds = true, Margin = new Thickness(4) };
		private readonly System.Windows.Controls.Primitives.UniformGrid mCharts = new System.Windows.Controls.Primitives.UniformGrid { Columns = 1 };
		protected IPolygon3D mFoundation;
		protected Action mUnitsChanged;

		protected SliceGraphWindow(UIObject filter)
		{
			mFilter = filter;
			Width = 900;
			Height = 700;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			if (Application.Current?.MainWindow != null && Application.Current.MainWindow != this)
				Owner = Application.Current.MainWindow;

			var inspector = new InspectorControl { Inspector = new SingleInspector(filter), Width = 260 };
			var units = new Button { Content = "Units...", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Left, Padding = new Thickness(8, 2, 8, 2) };
			units.Click += (s, e) =>
			{
				UnitsDialog.ShowUnitsDialog();
				mUnitsChanged?.Invoke();
				Redraw();
			};
			var left = new DockPanel();
			DockPanel.SetDock(units, Dock.Bottom);
			left.Children.Add(units);
			left.Children.Add(inspector);

			var right = new DockPanel();
			DockPanel.SetDock(mPlan, Dock.Top);
			right.Children.Add(mPlan);
			right.Children.Add(mCharts);

			var root = new DockPanel();
			DockPanel.SetDock(left, Dock.Left);
			root.Children.Add(left);
			root.Children.Add(right);
			Content = root;

			mFilter.PropertyChanged += Filter_PropertyChanged;
			mPlan.SizeChanged += (s, e) => DrawPlan();
			Closed += (s, e) => mFilter.PropertyChanged -= Filter_PropertyChanged;
		}

		private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e) => Redraw();

		protected abstract bool AlongX { get; }
		protected abstract double Location { get; }

		/// <summary>
		/// The charts for the current settings and cut.
		/// </summary>
		protected abstract IEnumerable<ChartCanvas> MakeCharts(IReadOnlyList<IPoint3D> samples, double[] offsets);

		protected void Redraw()
		{
			DrawPlan();
			mCharts.Children.Clear();
			var samples = Samples(out double[] offsets);
			foreach (var chart in MakeCharts(samples, offsets))
			{
				chart.XLabel = (AlongX ? "X" : "Y") + " (" + Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT) + ")";
				chart.Margin = new Thickness(2);
				mCharts.Children.Add(chart);
			}
			mCharts.Rows = Math.Max(1, mCharts.Children.Count);
		}

		/// <summary>
		/// Evenly spaced points of the cut across the foundation, and their X (or Y) in display
		/// units.
		/// </summary>
		private IReadOnlyList<IPoint3D> Samples(out double[] offsets)
		{
			var points = new List<IPoint3D>();
			offsets = new double[0];
			if (mFoundation == null || mFoundation.CornerPoints.Count < 3)
				return points;
			var box = mFoundation.Bounds;
			double start = AlongX ? box.MinimumPoint.X : box.MinimumPoint.Y;
			double end = AlongX ? box.MaximumPoint.X : box.MaximumPoint.Y;
			double factor = Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT);
			offsets = new double[SAMPLES];
			for (int i = 0; i < SAMPLES; i++)
			{
				double t = start + (end - start) * i / (SAMPLES - 1);
				points.Add(AlongX ? new Point3D(t, Location, 0.0) : new Point3D(Location, t, 0.0));
				offsets[i] = t * factor;
			}
			return points;
		}

		/// <summary>
		/// The foundation outline in plan, scaled to the strip, with the cut in red.
		/// </summary>
		private void DrawPlan()
		{
			mPlan.Children.Clear();
			if (mFoundation == null || mFoundation.CornerPoints.Count < 3 || mPlan.ActualWidth < 10)
				return;
			var box = mFoundation.Bounds;
			double x0 = box.MinimumPoint.X, y0 = box.MinimumPoint.Y;
			double sizeX = Math.Max(1e-9, box.MaximumPoint.X - x0), sizeY = Math.Max(1e-9, box.MaximumPoint.Y - y0);
			double scale = Math.Min((mPlan.ActualWidth - 20) / sizeX, (mPlan.ActualHeight - 20) / sizeY);
			Func<double, double, Point> map = (x, y) => new Point(10 + (x - x0) * scale, mPlan.ActualHeight - 10 - (y - y0) * scale);

			var outline = new Polygon { Stroke = Brushes.Black, StrokeThickness = 1, Fill = Brushes.LightGray };
			foreach (var p in mFoundation.CornerPoints)
				outline.Points.Add(map(p.X, p.Y));
			mPlan.Children.Add(outline);

			Point a = AlongX ? map(x0, Location) : map(Location, y0);
			Point b = AlongX ? map(x0 + sizeX, Location) : map(Location, y0 + sizeY);
			mPlan.Children.Add(new Line { X1 = a.X, Y1 = a.Y, X2 = b.X, Y2 = b.Y, Stroke = Brushes.Red, StrokeThickness = 2 });
		}

		/// <summary>
		/// One chart of values (display units) along the cut; missing values are NaN.
		/// </summary>
		protected static ChartCanvas Chart(string title, double[] offsets, double[] values, Brush stroke, ETUnit unit)
		{
			var chart = new ChartCanvas { Title = title + " (" + Unit.showUnit(unit) + ")" };
			chart.Curves.Add(new ChartCanvas.Series { X = offsets, Y = values, Stroke = stroke });
			return chart;
		}
	}
}
