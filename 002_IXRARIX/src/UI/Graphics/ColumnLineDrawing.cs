using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Units;
using IXRARIX.Data.UI;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Draws column lines with a labelled bubble at each end, the spacings between them and
	/// dimension lines, all lying in the plan at Z = 0. Sizes given in pixels become model units
	/// through the pixel size; labels are model-sized text.
	/// </summary>
	public static class ColumnLineDrawing
	{
		private const int BUBBLE_SIDES = 32;

		/// <summary>
		/// Each line in the visual's colour, the selected line and the highlighted one in their
		/// own colours, with its label in a bubble beyond both ends.
		/// </summary>
		public static void DrawColumnLines(ColumnLines lines, Model3DGroup group, double size, Color color, BaseVisual3D visual, double fontSize, double pixelSize, Color selectedColor, Color highlightColor, ColumnLineXY highlight)
		{
			double width = size * pixelSize;
			foreach (var line in lines.GridLines)
			{
				Material material;
				Color textColor = color;
				if (lines.GridLineSelected && (lines.SelectedGridLine == line))
				{
					material = Solid(selectedColor, 1.0);
					textColor = selectedColor;
				}
				else if (highlight != null && highlight.Direction == line.Direction && highlight.Position == line.Position)
				{
					material = Solid(highlightColor, 1.0);
					textColor = highlightColor;
				}
				else
				{
					material = visual.Material;
				}

				Point3D a = Flat(line.StartPos.X, line.StartPos.Y);
				Point3D b = Flat(line.EndPos.X, line.EndPos.Y);
				Vector3D dir = b - a;
				if (dir.Length == 0.0)
					continue;
				dir.Normalize();
				group.Children.Add(Model(BaseVisual3D.Line(a, b, width), material, material != visual.Material));

				double radius = fontSize;
				foreach (var (end, outward) in new[] { (a, -dir), (b, dir) })
				{
					Point3D center = end + outward * radius;
					var circle = Enumerable.Range(0, BUBBLE_SIDES)
						.Select(i => center + new Vector3D(Math.Cos(2 * Math.PI * i / BUBBLE_SIDES), Math.Sin(2 * Math.PI * i / BUBBLE_SIDES), 0) * radius)
						.ToList();
					group.Children.Add(Model(BaseVisual3D.Polygon(circle, width), material, material != visual.Material));
					group.Children.Add(Text(line.Label, center, fontSize, textColor, new Vector3D(1, 0, 0)));
				}
			}
		}

		/// <summary>
		/// The spacing between neighbouring parallel lines: X lines dimensioned down the left side,
		/// Y lines along the bottom. Starts a new set of current dimension lines.
		/// </summary>
		public static void DrawColumnLineDimensions(ColumnLines lines, Model3DGroup group, double size, Color color, BaseVisual3D visual, double fontSize, double pixelSize, ETUnit unit)
		{
			DimensionLine.ClearCurrentLines();
			var all = lines.GridLines;

			var xLines = all.Where(l => l.Direction == ColumnLineXY.ETGridLineXYDir.X).OrderBy(l => l.Y).ToList();
			for (int i = 0; i + 1 < xLines.Count; i++)
			{
				double x = Math.Min(xLines[i].StartPos.X, xLines[i].EndPos.X);
				var dl = new DimensionLine(new Core.Geometry.Point3D(x, xLines[i].Y), new Core.Geometry.Point3D(x, xLines[i + 1].Y), new Core.Geometry.Vector3D(-1, 0, 0));
				Draw(dl, group, size * pixelSize, color, 0.0, unit, fontSize);
			}

			var yLines = all.Where(l => l.Direction == ColumnLineXY.ETGridLineXYDir.Y).OrderBy(l => l.X).ToList();
			for (int i = 0; i + 1 < yLines.Count; i++)
			{
				double y = Math.Min(yLines[i].StartPos.Y, yLines[i].EndPos.Y);
				var dl = new DimensionLine(new Core.Geometry.Point3D(yLines[i].X, y), new Core.Geometry.Point3D(yLines[i + 1].X, y), new Core.Geometry.Vector3D(0, -1, 0));
				Draw(dl, group, size * pixelSize, color, 0.0, unit, fontSize);
			}
		}

		/// <summary>
		/// One dimension line. A dimension that overlaps another (alpha above 0) is set further
		/// out and drawn fainter.
		/// </summary>
		public static void DrawDimensionLine(DimensionLine line, Model3DGroup group, double size, Color color, BaseVisual3D visual, double alpha, ETUnit unit)
		{
			double pixel = BaseGraphics.PixelSize;
			Draw(line, group, size * pixel, color, alpha, unit, TextCanvas.FontSize * pixel);
		}

		/// <summary>
		/// Whether the point lies on the line (in plan) within half the label size.
		/// </summary>
		public static bool Hits(ColumnLineXY line, Point3D pt, double fontSize)
		{
			Point3D a = Flat(line.StartPos.X, line.StartPos.Y);
			Point3D b = Flat(line.EndPos.X, line.EndPos.Y);
			Point3D p = Flat(pt.X, pt.Y);
			Vector3D ab = b - a;
			double t = ab.LengthSquared > 0.0 ? Math.Max(0.0, Math.Min(1.0, Vector3D.DotProduct(p - a, ab) / ab.LengthSquared)) : 0.0;
			return ((a + ab * t) - p).Length <= fontSize / 2.0;
		}

		private static void Draw(DimensionLine line, Model3DGroup group, double width, Color color, double alpha, ETUnit unit, double fontSize)
		{
			Point3D s = Flat(line.Start.X, line.Start.Y);
			Point3D e = Flat(line.End.X, line.End.Y);
			if ((e - s).Length == 0.0)
				return;
			var side = new Vector3D(line.Direction.X, line.Direction.Y, 0);
			if (side.Length == 0.0)
				return;
			side.Normalize();

			double offset = 2.0 * fontSize * (1.0 + alpha);
			Point3D a = s + side * offset;
			Point3D b = e + side * offset;
			Vector3D along = b - a;
			along.Normalize();
			Material material = Solid(color, 1.0 - alpha / 2.0);

			group.Children.Add(Model(BaseVisual3D.Line(a, b, width), material, true));
			group.Children.Add(Model(BaseVisual3D.Line(s + side * (fontSize * 0.25), a + side * (fontSize * 0.5), width), material, true));
			group.Children.Add(Model(BaseVisual3D.Line(e + side * (fontSize * 0.25), b + side * (fontSize * 0.5), width), material, true));
			Vector3D tick = (along + side) * (fontSize * 0.35);
			group.Children.Add(Model(BaseVisual3D.Line(a - tick, a + tick, width), material, true));
			group.Children.Add(Model(BaseVisual3D.Line(b - tick, b + tick, width), material, true));

			Point3D mid = a + (b - a) / 2.0 + side * (fontSize * 0.8);
			var textColor = Color.FromArgb((byte)(255 * (1.0 - alpha / 2.0)), color.R, color.G, color.B);
			group.Children.Add(Text(Unit.show(unit, (e - s).Length), mid, fontSize, textColor, along));
		}

		/// <summary>
		/// A model in its own colour is frozen, so recolouring the visual leaves it alone.
		/// </summary>
		private static GeometryModel3D Model(MeshGeometry3D mesh, Material material, bool ownColour)
		{
			var model = new GeometryModel3D(mesh, material);
			if (ownColour)
			{
				model.BackMaterial = material;
				model.Freeze();
			}
			return model;
		}

		private static Point3D Flat(double x, double y) => new Point3D(x, y, 0.0);

		private static Material Solid(Color color, double opacity)
		{
			var m = new DiffuseMaterial(new SolidColorBrush(color) { Opacity = opacity });
			m.Freeze();
			return m;
		}

		/// <summary>
		/// Text lying in the plan, height model units tall, centred on center and running along
		/// the given direction (kept reading left to right).
		/// </summary>
		private static GeometryModel3D Text(string text, Point3D center, double height, Color color, Vector3D along)
		{
			along.Z = 0;
			if (along.Length == 0.0)
				along = new Vector3D(1, 0, 0);
			along.Normalize();
			if (along.X < -1e-9 || (Math.Abs(along.X) <= 1e-9 && along.Y < 0))
				along = -along;
			Vector3D up = Vector3D.CrossProduct(new Vector3D(0, 0, 1), along);

			var ft = new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(TextCanvas.ff, TextCanvas.fs, TextCanvas.fw, TextCanvas.fst), 100.0, new SolidColorBrush(color), 1.0);
			Geometry glyphs = ft.BuildGeometry(new Point(0, 0));
			var drawing = new GeometryDrawing(new SolidColorBrush(color), null, glyphs);
			var brush = new DrawingBrush(drawing) { Stretch = Stretch.Fill, Viewbox = new Rect(0, 0, Math.Max(1.0, ft.Width), ft.Height), ViewboxUnits = BrushMappingMode.Absolute };
			brush.Freeze();

			double w = height * Math.Max(1.0, ft.Width) / ft.Height;
			Point3D bl = center - along * (w / 2.0) - up * (height / 2.0);
			var mesh = new MeshGeometry3D
			{
				Positions = new Point3DCollection { bl, bl + along * w, bl + along * w + up * height, bl + up * height },
				TextureCoordinates = new PointCollection { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) },
				TriangleIndices = new Int32Collection { 0, 1, 2, 0, 2, 3 }
			};
			mesh.Freeze();
			var material = new DiffuseMaterial(brush);
			material.Freeze();
			var model = new GeometryModel3D(mesh, material) { BackMaterial = material };
			model.Freeze();
			return model;
		}
	}
}
