/*
 * Draws the text labels of 3D visuals over the view. UpdateText gathers each visual's non-empty
 * GraphicText entries and invalidates the canvas. OnRender projects each label's model location to
 * a canvas point, works out a readable rotation from its vector and draws its lines centred on
 * that point. The static font fields are read on every render, so a change shows on the next
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The layer of labels over the 3D view: each visible visual's GraphicText lines are drawn at
	/// the screen point of their model location, turned along their vector when they have one.
	/// The font is shared by every label (and by the sticky notes).
	/// </summary>
	public class TextCanvas : Canvas
	{
		public static FontFamily ff = new FontFamily("Segoe UI");
		public static double FontSize = 12.0;
		public static FontStyle fs = FontStyles.Normal;
		public static FontStretch fst = FontStretches.Normal;
		public static FontWeight fw = FontWeights.Normal;

		private readonly List<(BaseVisual3D visual, GraphicText text)> mLabels = new List<(BaseVisual3D, GraphicText)>();

		public TextCanvas()
		{
			// Labels take no mouse input, so clicks reach the view beneath.
			IsHitTestVisible = false;
			Background = null;
		}

		public Brush TextBrush { get; set; } = Brushes.Black;

		/// <summary>
		/// Collects the labels of the visuals and redraws.
		/// </summary>
		public void UpdateText(IEnumerable<BaseVisual3D> visuals)
		{
			mLabels.Clear();
			foreach (var v in visuals)
			{
				List<GraphicText> texts;
				// A visual whose Text getter throws is skipped instead of ending the whole update.
				try
				{
					texts = v.Text;
				}
				catch (Exception)
				{
					continue;
				}
				if (texts == null)
					continue;
				foreach (var t in texts)
				{
					if (t != null && t.HasText)
						mLabels.Add((v, t));
				}
			}
			InvalidateVisual();
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);
			var typeface = new Typeface(ff, fs, fw, fst);
			double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
			// Falls back to 1 when the pixel size is zero or unset, so the probe below keeps its
			// length and the spacing division stays finite.
			double pixel = BaseGraphics.PixelSize > 0.0 ? BaseGraphics.PixelSize : 1.0;

			foreach (var (visual, text) in mLabels)
			{
				Point anchor = visual.TextCanvasPoint(text.Location3D);
				// A NaN point means the label cannot be placed on screen.
				if (double.IsNaN(anchor.X) || double.IsNaN(anchor.Y))
					continue;

				double angle = 0.0;
				if (text.Vector != null && text.Vector.Length > 0.0)
				{
					var v = new Vector3D(text.Vector.X, text.Vector.Y, text.Vector.Z);
					v.Normalize();
					// Projects a point 50 pixels along the vector; the screen direction from the
					// anchor to it gives the angle.
					Point along = visual.TextCanvasPoint(text.Location3D + v * (50.0 * pixel));
					// Points under one pixel apart, as when the vector faces the viewer, leave the
					// label unrotated.
					if (!double.IsNaN(along.X) && (along - anchor).Length > 1.0)
					{
						angle = Math.Atan2(along.Y - anchor.Y, along.X - anchor.X) * 180.0 / Math.PI;
						// Folds the angle into (-90, 90] so text never reads upside down; for
						// example, 150° becomes -30°.
						if (angle > 90.0)
							angle -= 180.0;
						else if (angle <= -90.0)
							angle += 180.0;
					}
				}

				// LineSpacing is in model units; dividing by the pixel size turns it into screen
				// pixels.
				double lineHeight = FontSize * 1.3 + text.LineSpacing / pixel;
				int lines = text.Paragraph.Length;
				dc.PushTransform(new RotateTransform(angle, anchor.X, anchor.Y));
				for (int i = 0; i < lines; i++)
				{
					string line = text.Paragraph[i] ?? "";
					var ft = new FormattedText(line, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, TextBrush, dpi);
					// Centres the block on the anchor: with 3 lines the offsets are -1, 0 and +1
					// line heights.
					double y = anchor.Y + (i - (lines - 1) / 2.0) * lineHeight - ft.Height / 2.0;
					dc.DrawText(ft, new Point(anchor.X - ft.Width / 2.0, y));
				}
				dc.Pop();
			}
		}
	}
}
