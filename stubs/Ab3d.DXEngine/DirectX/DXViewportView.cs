// Stand-in for the DirectX viewport view: holds a WPF Viewport3D as its content and renders it to a bitmap.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ab3d.DirectX
{
	public class DXViewportView : ContentControl
	{
		/// <summary>
		/// Renders the content (the Viewport3D) stretched to width x height device-independent
		/// units at the given resolution, so the bitmap has width * dpiX / 96 pixels across.
		/// WPF's software rendering sets its own edge smoothing, so the multisample count asked for
		/// does not change the picture.
		/// </summary>
		public BitmapSource RenderToBitmap(int width, int height, int preferedMultisampleCount, double dpiX, double dpiY)
		{
			var bitmap = new RenderTargetBitmap((int)Math.Round(width * dpiX / 96.0), (int)Math.Round(height * dpiY / 96.0),
				dpiX, dpiY, PixelFormats.Pbgra32);

			var content = Content as Visual ?? this;
			var drawing = new DrawingVisual();
			using (DrawingContext dc = drawing.RenderOpen())
			{
				dc.DrawRectangle(new VisualBrush(content) { Stretch = Stretch.Fill }, null, new Rect(0, 0, width, height));
			}
			bitmap.Render(drawing);
			bitmap.Freeze();
			return bitmap;
		}
	}
}
