/*
 * Renders a column's interaction diagrams into an 800 by 390 pixel white bitmap: a title strip,
 * then two 400-wide panels for moment about Z and about Y. Plot takes absolute moments, so demands
 * of either sign land on the positive-moment side. Each Panel scales its axes from the extremes of
 * both curve and demands, adds headroom, maps values through a local At function and draws the
 * curve as a blue polyline with each demand as a red dot. Axis labels use the current display
 * units from Unit, and the bitmap is frozen before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Draws a concrete column's interaction diagrams, axial force against moment about each
    /// axis, with the demands as points, for reports.
    /// </summary>
    public static class PlotInteraction
    {
        private const double cPanelWidth = 400;
        private const double cPanelHeight = 360;
        /// <summary>
        /// Space left of each plot area for the force labels.
        /// </summary>
        private const double cMargin = 50;

        public static BitmapSource Plot(string name, InteractionDiagram diagram, IEnumerable<InteractionDemand> demands)
        {
            var demandList = demands.ToList();
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                // The extra 30 pixels above the panels hold the centred title.
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, 2 * cPanelWidth, cPanelHeight + 30));
                Text(dc, name, new Point(cPanelWidth, 6), 14, true);
                Panel(dc, 0, "About Z", diagram.AboutZ, demandList.Select(d => (Math.Abs(d.Mz), d.P)));
                Panel(dc, cPanelWidth, "About Y", diagram.AboutY, demandList.Select(d => (Math.Abs(d.My), d.P)));
            }
            var bitmap = new RenderTargetBitmap((int)(2 * cPanelWidth), (int)(cPanelHeight + 30), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// One diagram: moment to the right, axial force (compression positive) upwards.
        /// </summary>
        private static void Panel(DrawingContext dc, double left, string title, InteractionCurve curve, IEnumerable<(double M, double P)> demands)
        {
            var points = curve.Points.ToList();
            var demandPoints = demands.ToList();
            // Demands are included in the ranges, so points outside the curve stay in the frame;
            // DefaultIfEmpty gives 1, 1 and 0 when both lists are empty.
            double mMax = points.Concat(demandPoints).Select(p => p.M).DefaultIfEmpty(1).Max();
            double pMax = points.Concat(demandPoints).Select(p => p.P).DefaultIfEmpty(1).Max();
            double pMin = points.Concat(demandPoints).Select(p => p.P).DefaultIfEmpty(0).Min();
            mMax = mMax > 0 ? mMax * 1.1 : 1;
            // The floor keeps the span above zero when every P is equal. For P from -200 to 1000
            // the span is 1320, so the plot runs from -266 at the bottom to 1054 at the top.
            double span = Math.Max(pMax - pMin, 1e-9) * 1.1;
            double top = 30 + 10, bottom = cPanelHeight - 10;
            var area = new Rect(left + cMargin, top, cPanelWidth - cMargin - 20, bottom - top - 20);
            // Maps (M, P) to pixels: M from 0 to mMax spans the width left to right, and P = pMin
            // - 0.05·span sits on the bottom edge, with larger P higher.
            Point At(double m, double p) => new Point(area.Left + area.Width * m / mMax, area.Bottom - area.Height * (p - (pMin - 0.05 * span)) / span);

            var axis = new Pen(Brushes.Gray, 1);
            dc.DrawLine(axis, At(0, pMin - 0.05 * span), At(0, pMin + 0.95 * span));
            // The moment axis is drawn at P = 0.
            dc.DrawLine(axis, At(0, 0), At(mMax, 0));
            Text(dc, title, new Point(left + cPanelWidth / 2, top - 6), 12, true);
            Text(dc, "M (" + Unit.showUnit(ETUnit.MOMENT_UNIT) + ")", new Point(area.Left + area.Width / 2, area.Bottom + 4), 11, false);
            Text(dc, "P (" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")", new Point(left + cMargin / 2, top), 11, false);
            Text(dc, Number(ETUnit.FORCE_UNIT, pMax), new Point(left + cMargin / 2, At(0, pMax).Y - 6), 10, false);
            Text(dc, Number(ETUnit.FORCE_UNIT, pMin), new Point(left + cMargin / 2, At(0, pMin).Y - 6), 10, false);
            // Dividing by 1.1 undoes the headroom, so the tick marks and labels the largest actual
            // moment.
            Text(dc, Number(ETUnit.MOMENT_UNIT, mMax / 1.1), new Point(At(mMax / 1.1, 0).X, At(0, 0).Y + 2), 10, false);

            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                // The figure is neither filled nor closed; the points are joined in their stored
                // order.
                ctx.BeginFigure(At(points[0].M, points[0].P), false, false);
                ctx.PolyLineTo(points.Skip(1).Select(p => At(p.M, p.P)).ToList(), true, true);
            }
            geometry.Freeze();
            dc.DrawGeometry(null, new Pen(Brushes.Blue, 2), geometry);
            foreach (var d in demandPoints)
                dc.DrawEllipse(Brushes.Red, null, At(d.M, d.P), 3, 3);
        }

        private static string Number(ETUnit unit, double value) => Unit.show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);

        private static void Text(DrawingContext dc, string text, Point centreTop, double size, bool bold)
        {
            // The last argument is the pixels-per-dip scale, which is 1 for this 96-dpi bitmap.
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal),
                size, Brushes.Black, 1.0);
            // Shifts left by half the text width, so the given point is the top centre of the
            // text.
            dc.DrawText(formatted, new Point(centreTop.X - formatted.Width / 2, centreTop.Y));
        }
    }
}
