using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Data.Grids;
using IXRARIX.Data.UI;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The drawing grids in the plan: their lines, drawn over the model's extent while a view
	/// draws on them, and the grid points input snaps to. Where column lines are shown, their
	/// crossings are snap points too.
	/// </summary>
	public class GraphicGrids
	{
		private const int MAX_LINES = 400;

		private readonly BaseMultiLineVisual3D mLines = new BaseMultiLineVisual3D(null) { LineThickness = 1.0 };
		private bool mShown;
		private Rect3D mExtent = new Rect3D(-120, -120, 0, 240, 240, 0);

		public GraphicGrids()
		{
			Visual.Children.Add(mLines);
		}

		public ModelVisual3D Visual { get; } = new ModelVisual3D();

		public bool HasVisibleGrids => VisibleGrids.Any();

		private static IEnumerable<Grid> VisibleGrids => GridManager.Manager.Grids.Where(g => g.IsVisible && g.XSpacing > 0.0 && g.YSpacing > 0.0);

		public void Show(bool show)
		{
			mShown = show;
			Redraw();
		}

		/// <summary>
		/// Draws the grid lines again over the given model extent (grown a little).
		/// </summary>
		public void Refresh(Rect3D modelExtent)
		{
			if (!modelExtent.IsEmpty)
				mExtent = modelExtent;
			Redraw();
		}

		public void UpdatePixelSize()
		{
			mLines.UpdatePixelSize();
		}

		private void Redraw()
		{
			var positions = new Point3DCollection();
			if (mShown)
			{
				double growX = Math.Max(mExtent.SizeX * 0.2, 12.0), growY = Math.Max(mExtent.SizeY * 0.2, 12.0);
				double x0 = mExtent.X - growX, x1 = mExtent.X + mExtent.SizeX + growX;
				double y0 = mExtent.Y - growY, y1 = mExtent.Y + mExtent.SizeY + growY;
				foreach (var g in VisibleGrids)
				{
					foreach (double x in Ticks(g.XOrigin, g.XSpacing, x0, x1))
					{
						positions.Add(new Point3D(x, y0, 0));
						positions.Add(new Point3D(x, y1, 0));
					}
					foreach (double y in Ticks(g.YOrigin, g.YSpacing, y0, y1))
					{
						positions.Add(new Point3D(x0, y, 0));
						positions.Add(new Point3D(x1, y, 0));
					}
				}
			}
			positions.Freeze();
			mLines.LineColor = GridManager.GridLineColorPreference.ColorValue.ToMediaColor();
			mLines.Positions = positions;
		}

		/// <summary>
		/// The grid positions origin + k * spacing from start to end, at most MAX_LINES of them.
		/// </summary>
		private static IEnumerable<double> Ticks(double origin, double spacing, double start, double end)
		{
			double first = origin + Math.Ceiling((start - origin) / spacing) * spacing;
			int count = (int)Math.Floor((end - first) / spacing) + 1;
			if (count > MAX_LINES)
			{
				spacing *= Math.Ceiling(count / (double)MAX_LINES);
				count = (int)Math.Floor((end - first) / spacing) + 1;
			}
			for (int i = 0; i < count; i++)
				yield return first + i * spacing;
		}

		/// <summary>
		/// The grid point (or shown column line crossing) nearest the point, at its height.
		/// </summary>
		public Point3D NearestGridPoint(double x, double y, double z)
		{
			var best = new Point3D(x, y, z);
			double bestDistance = double.MaxValue;
			foreach (var (px, py) in Candidates(x, y))
			{
				double d = (px - x) * (px - x) + (py - y) * (py - y);
				if (d < bestDistance)
				{
					bestDistance = d;
					best = new Point3D(px, py, z);
				}
			}
			return best;
		}

		/// <summary>
		/// Of the grid points nearest each of the points, the one closest to its point.
		/// </summary>
		public Point3D NearestGridPoint(IEnumerable<Point3D> points)
		{
			Point3D best = new Point3D();
			double bestDistance = double.MaxValue;
			foreach (var p in points)
			{
				Point3D q = NearestGridPoint(p.X, p.Y, p.Z);
				double d = (q - p).LengthSquared;
				if (d < bestDistance)
				{
					bestDistance = d;
					best = q;
				}
			}
			return best;
		}

		private static IEnumerable<(double x, double y)> Candidates(double x, double y)
		{
			foreach (var g in VisibleGrids)
				yield return (g.XOrigin + Math.Round((x - g.XOrigin) / g.XSpacing) * g.XSpacing, g.YOrigin + Math.Round((y - g.YOrigin) / g.YSpacing) * g.YSpacing);

			if (VF.Controller.IsProjectOpen && ModelFilter.Filter.ShowColumnLines)
			{
				List<ColumnLineXY> lines = VF.Controller.Project.ColumnLines.GridLines;
				var xs = lines.Where(l => l.Direction == ColumnLineXY.ETGridLineXYDir.Y).Select(l => l.X).ToList();
				var ys = lines.Where(l => l.Direction == ColumnLineXY.ETGridLineXYDir.X).Select(l => l.Y).ToList();
				if (xs.Count > 0 && ys.Count > 0)
					yield return (xs.OrderBy(v => Math.Abs(v - x)).First(), ys.OrderBy(v => Math.Abs(v - y)).First());
			}
		}
	}
}
