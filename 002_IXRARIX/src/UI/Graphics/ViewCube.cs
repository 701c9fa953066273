using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Buttons in a corner of the graphics window that turn the camera to a standard view: plan,
	/// front, right side or isometric. The action gets the view direction and the up direction.
	/// </summary>
	public class ViewCube : Border
	{
		public ViewCube(Action<Vector3D, Vector3D> turnTo)
		{
			Background = new SolidColorBrush(Color.FromArgb(160, 240, 240, 240));
			BorderBrush = Brushes.Gray;
			BorderThickness = new Thickness(1);
			CornerRadius = new CornerRadius(3);
			Padding = new Thickness(2);
			HorizontalAlignment = HorizontalAlignment.Right;
			VerticalAlignment = VerticalAlignment.Bottom;
			Margin = new Thickness(8);

			var grid = new UniformGrid2x2();
			var up = new Vector3D(0, 0, 1);
			grid.Add("Top", () => turnTo(new Vector3D(0, 0, -1), new Vector3D(0, 1, 0)));
			grid.Add("Front", () => turnTo(new Vector3D(0, 1, 0), up));
			grid.Add("Right", () => turnTo(new Vector3D(-1, 0, 0), up));
			grid.Add("Iso", () => turnTo(new Vector3D(-1, 1, -1), up));
			Child = grid.Panel;
		}

		/// <summary>
		/// Four buttons in two rows.
		/// </summary>
		private class UniformGrid2x2
		{
			public readonly System.Windows.Controls.Primitives.UniformGrid Panel = new System.Windows.Controls.Primitives.UniformGrid { Rows = 2, Columns = 2 };

			public void Add(string text, Action click)
			{
				var b = new Button { Content = text, FontSize = 10, Margin = new Thickness(1), Padding = new Thickness(4, 1, 4, 1), Focusable = false };
				b.Click += (s, e) => click();
				Panel.Children.Add(b);
			}
		}
	}
}
