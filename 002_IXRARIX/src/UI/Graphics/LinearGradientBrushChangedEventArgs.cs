using System;
using System.Windows.Media;

namespace IXRARIX.UI.Graphics
{
	public delegate void LinearGradientBrushChangedEventHandler(object sender, LinearGradientBrushChangedEventArgs e);

	/// <summary>
	/// A colour legend's new brush. It spans texture coordinate U from 0 (range start) to 1 (range
	/// end) along V = 0.5, so visuals colour a point by giving it its value's place in the range.
	/// </summary>
	public class LinearGradientBrushChangedEventArgs : EventArgs
	{
		public LinearGradientBrushChangedEventArgs(LinearGradientBrush brush)
		{
			NewGradientBrush = brush;
		}

		public LinearGradientBrush NewGradientBrush { get; }
	}
}
