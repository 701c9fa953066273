using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The unity legend of the design view. A unity value is its own texture coordinate: a faint
	/// band for zero, green through yellow and orange up to 1, red beyond 1 (failed).
	/// </summary>
	public class DesignContourBar : UserControl
	{
		/// <summary>
		/// Unity above this fails.
		/// </summary>
		public const double FailedValue = 1.0;

		/// <summary>
		/// Texture coordinates from here on are red.
		/// </summary>
		public const double RedStartValue = 1.0 + 1e-9;

		/// <summary>
		/// A coordinate inside the red band, where failed values are put.
		/// </summary>
		public const double RedValue = 1.05;

		/// <summary>
		/// Coordinates below this show the zero colour.
		/// </summary>
		public const double ZeroValue = 0.01;

		public static readonly Brush FailedBrush = MakeFailedBrush();

		private const double END = 1.1;
		private readonly TextBlock mTitle = new TextBlock { FontWeight = FontWeights.Bold, TextAlignment = TextAlignment.Center };
		private readonly Rectangle mBar = new Rectangle { Width = 24, Height = 200, Stroke = Brushes.Black, StrokeThickness = 0.5 };

		private static Brush MakeFailedBrush()
		{
			var b = new SolidColorBrush(Colors.Red);
			b.Freeze();
			return b;
		}

		public DesignContourBar()
		{
			Background = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255));
			Padding = new Thickness(4);
			var labels = new Canvas { Width = 40, Height = mBar.Height };
			foreach (double u in new[] { 0.0, 0.5, 1.0 })
			{
				var t = new TextBlock { Text = u.ToString("0.0"), Margin = new Thickness(4, 0, 0, 0) };
				Canvas.SetTop(t, mBar.Height * (1.0 - u / END) - 8);
				labels.Children.Add(t);
			}
			var row = new StackPanel { Orientation = Orientation.Horizontal };
			row.Children.Add(mBar);
			row.Children.Add(labels);
			var panel = new StackPanel { Width = 90 };
			panel.Children.Add(mTitle);
			panel.Children.Add(row);
			Content = panel;

			var display = new LinearGradientBrush { StartPoint = new Point(0.5, 1), EndPoint = new Point(0.5, 0) };
			AddStops(display);
			mBar.Fill = display;
			Visibility = Visibility.Hidden;
		}

		public event LinearGradientBrushChangedEventHandler BrushChanged;

		public double RangeStart => 0.0;
		public double RangeEnd => END;

		public void SetName(string name)
		{
			mTitle.Text = name ?? "";
			BrushChanged?.Invoke(this, new LinearGradientBrushChangedEventArgs(CurrentGradientBrush()));
		}

		/// <summary>
		/// The brush over texture U from 0 to RangeEnd.
		/// </summary>
		public LinearGradientBrush CurrentGradientBrush()
		{
			var brush = new LinearGradientBrush
			{
				MappingMode = BrushMappingMode.Absolute,
				StartPoint = new Point(0, 0.5),
				EndPoint = new Point(END, 0.5)
			};
			AddStops(brush);
			brush.Freeze();
			return brush;
		}

		/// <summary>
		/// The colour of a unity value.
		/// </summary>
		public Color GetColor(double unity)
		{
			if (unity > FailedValue)
				return Colors.Red;
			if (unity < ZeroValue)
				return Colors.LightGray;
			double t = unity / FailedValue;
			if (t < 0.5)
				return Mix(Colors.LimeGreen, Colors.Yellow, t / 0.5);
			return Mix(Colors.Yellow, Colors.OrangeRed, (t - 0.5) / 0.5);
		}

		private static Color Mix(Color a, Color b, double f)
		{
			f = Math.Max(0.0, Math.Min(1.0, f));
			return Color.FromArgb(255, (byte)(a.R + (b.R - a.R) * f), (byte)(a.G + (b.G - a.G) * f), (byte)(a.B + (b.B - a.B) * f));
		}

		private static void AddStops(GradientBrush brush)
		{
			brush.GradientStops.Add(new GradientStop(Colors.LightGray, 0.0));
			brush.GradientStops.Add(new GradientStop(Colors.LightGray, ZeroValue / END));
			brush.GradientStops.Add(new GradientStop(Colors.LimeGreen, ZeroValue / END));
			brush.GradientStops.Add(new GradientStop(Colors.Yellow, 0.5 / END));
			brush.GradientStops.Add(new GradientStop(Colors.OrangeRed, FailedValue / END));
			brush.GradientStops.Add(new GradientStop(Colors.Red, FailedValue / END));
			brush.GradientStops.Add(new GradientStop(Colors.Red, 1.0));
		}
	}
}
