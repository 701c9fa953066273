using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The slab legend, standing upright with the range end at the top. Besides equal bands it can
	/// show named steps (e.g. bar sets): one equal band per step, the first step at the top.
	/// </summary>
	public class VerticalColorContourBar : ColorContourBar
	{
		private List<Tuple<string, double>> mSteps;

		/// <summary>
		/// The values of the named steps, first step first; null without named steps.
		/// </summary>
		public IEnumerable<double> DiscreteSteps => mSteps?.Select(s => s.Item2).ToList();

		protected override void BuildLayout()
		{
			mBar.Width = 24;
			mBar.Height = 260;
			mLabels.Width = 130;
			mLabels.Height = 260;
			var row = new StackPanel { Orientation = Orientation.Horizontal };
			row.Children.Add(mBar);
			row.Children.Add(mLabels);
			var panel = new StackPanel { Orientation = Orientation.Vertical, Width = 160 };
			panel.Children.Add(mTitle);
			panel.Children.Add(row);
			Content = panel;
		}

		/// <summary>
		/// One band per named step.
		/// </summary>
		public void SetColorBandSteps(List<Tuple<string, double>> steps)
		{
			mSteps = steps?.ToList();
			mBands = mSteps?.Count ?? 0;
			Refresh();
		}

		protected override void ClearLabeledSteps()
		{
			mSteps = null;
		}

		protected override LinearGradientBrush DisplayBrush()
		{
			var brush = new LinearGradientBrush { StartPoint = new Point(0.5, 1), EndPoint = new Point(0.5, 0) };
			foreach (var stop in Stops())
				brush.GradientStops.Add(stop);
			return brush;
		}

		protected override void DrawLabels()
		{
			mLabels.Children.Clear();
			double height = mBar.Height;
			if (mSteps != null && mSteps.Count > 0)
			{
				double band = height / mSteps.Count;
				for (int i = 0; i < mSteps.Count; i++)
					AddLabel(mSteps[i].Item1, band * (i + 0.5));
				return;
			}
			AddLabel(Unit.show(mUnit, RangeEnd), 0);
			AddLabel(Unit.show(mUnit, RangeStart), height);
		}

		private void AddLabel(string text, double y)
		{
			var label = new TextBlock { Text = text, Margin = new Thickness(4, 0, 0, 0) };
			label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Canvas.SetTop(label, Math.Max(0, y - label.DesiredSize.Height / 2.0));
			mLabels.Children.Add(label);
		}
	}
}
