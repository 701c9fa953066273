using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A colour legend for a result range: blue at the range start through cyan, green and yellow
	/// to the last colour at its end, smooth or in equal bands. Every change of range or banding
	/// hands the new brush to BrushChanged.
	/// </summary>
	public class ColorContourBar : UserControl
	{
		protected static readonly Color[] sRamp = { Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Orange };

		protected readonly TextBlock mTitle = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center };
		protected readonly Rectangle mBar = new Rectangle { Stroke = Brushes.Black, StrokeThickness = 0.5 };
		protected readonly Canvas mLabels = new Canvas();
		protected ETUnit mUnit = ETUnit.UNITLESS_UNIT;
		protected Color mLastColor = Colors.Red;
		protected int mBands;

		public ColorContourBar()
		{
			Background = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255));
			Padding = new Thickness(4);
			BuildLayout();
			Visibility = Visibility.Collapsed;
		}

		public event LinearGradientBrushChangedEventHandler BrushChanged;

		public double RangeStart { get; protected set; }
		public double RangeEnd { get; protected set; }

		protected virtual void BuildLayout()
		{
			mBar.Height = 16;
			mLabels.Height = 18;
			var panel = new StackPanel { Orientation = Orientation.Vertical, Width = 220 };
			panel.Children.Add(mTitle);
			panel.Children.Add(mBar);
			panel.Children.Add(mLabels);
			Content = panel;
		}

		/// <summary>
		/// Shows the range from min to max of the named result, ending in lastColor.
		/// </summary>
		public void SetData(double min, double max, string name, ETUnit units, Color lastColor)
		{
			RangeStart = min;
			RangeEnd = max;
			mTitle.Text = name ?? "";
			mUnit = units;
			mLastColor = lastColor;
			Refresh();
		}

		/// <summary>
		/// Equal colour bands, or a smooth ramp for 0.
		/// </summary>
		public void SetColorBandSteps(int bands)
		{
			mBands = Math.Max(0, bands);
			ClearLabeledSteps();
			Refresh();
		}

		protected virtual void ClearLabeledSteps()
		{
		}

		/// <summary>
		/// The brush over texture U from 0 to 1 that visuals are coloured with.
		/// </summary>
		public LinearGradientBrush CurrentGradientBrush()
		{
			var brush = new LinearGradientBrush
			{
				MappingMode = BrushMappingMode.Absolute,
				StartPoint = new Point(0, 0.5),
				EndPoint = new Point(1, 0.5)
			};
			foreach (var stop in Stops())
				brush.GradientStops.Add(stop);
			brush.Freeze();
			return brush;
		}

		/// <summary>
		/// The colour at a fraction (0 to 1) of the smooth ramp.
		/// </summary>
		protected Color RampColor(double t)
		{
			var colors = sRamp.Concat(new[] { mLastColor }).ToArray();
			t = Math.Max(0.0, Math.Min(1.0, t)) * (colors.Length - 1);
			int i = Math.Min(colors.Length - 2, (int)Math.Floor(t));
			double f = t - i;
			Color a = colors[i], b = colors[i + 1];
			return Color.FromArgb(255, (byte)(a.R + (b.R - a.R) * f), (byte)(a.G + (b.G - a.G) * f), (byte)(a.B + (b.B - a.B) * f));
		}

		/// <summary>
		/// Band edges as fractions of the range; empty for a smooth ramp.
		/// </summary>
		protected virtual IReadOnlyList<double> BandEdges()
		{
			var edges = new List<double>();
			for (int i = 0; i <= mBands && mBands > 0; i++)
				edges.Add(i / (double)mBands);
			return edges;
		}

		protected IEnumerable<GradientStop> Stops()
		{
			var edges = BandEdges();
			if (edges.Count < 2)
			{
				for (int i = 0; i <= 10; i++)
					yield return new GradientStop(RampColor(i / 10.0), i / 10.0);
				yield break;
			}
			for (int i = 0; i + 1 < edges.Count; i++)
			{
				Color c = RampColor(edges.Count == 2 ? 1.0 : i / (double)(edges.Count - 2));
				yield return new GradientStop(c, edges[i]);
				yield return new GradientStop(c, edges[i + 1]);
			}
		}

		protected virtual LinearGradientBrush DisplayBrush()
		{
			var brush = new LinearGradientBrush { StartPoint = new Point(0, 0.5), EndPoint = new Point(1, 0.5) };
			foreach (var stop in Stops())
				brush.GradientStops.Add(stop);
			return brush;
		}

		protected virtual void DrawLabels()
		{
			mLabels.Children.Clear();
			var start = new TextBlock { Text = Unit.show(mUnit, RangeStart) };
			var end = new TextBlock { Text = Unit.show(mUnit, RangeEnd) };
			Canvas.SetLeft(start, 0);
			Canvas.SetRight(end, 0);
			mLabels.Children.Add(start);
			mLabels.Children.Add(end);
		}

		protected void Refresh()
		{
			mBar.Fill = DisplayBrush();
			DrawLabels();
			BrushChanged?.Invoke(this, new LinearGradientBrushChangedEventArgs(CurrentGradientBrush()));
		}
	}
}
