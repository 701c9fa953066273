using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Graphics.Plotting
{
	/// <summary>
	/// Slab result diagrams (moments, shears, displacement, bearing) along a cut across the
	/// foundation, for the result case shown. One window serves all calls.
	/// </summary>
	internal class PlateResultGraphWindow : SliceGraphWindow
	{
		private static readonly Brush[] sColors = { Brushes.Blue, Brushes.Red, Brushes.DarkGreen, Brushes.DarkOrange, Brushes.Purple, Brushes.Teal, Brushes.Brown };
		private static PlateResultGraphWindow sWindow;
		private Func<IPoint3D, IPlateResultLocation> mResultAt;

		private PlateResultGraphWindow()
			: base(PlateResultGraphFilter.Filter)
		{
			Closed += (s, e) => sWindow = null;
		}

		/// <summary>
		/// Shows the diagrams of the results resultAt gives along the filter's cut.
		/// </summary>
		public static void Display(string fileName, string caseTitle, IPolygon3D foundation, Func<IPoint3D, IPlateResultLocation> resultAt, Action unitsChanged)
		{
			bool isNew = sWindow == null;
			sWindow ??= new PlateResultGraphWindow();
			sWindow.Title = "Slab Result Diagrams - " + caseTitle + (string.IsNullOrEmpty(fileName) ? "" : " - " + fileName);
			sWindow.mFoundation = foundation;
			sWindow.mResultAt = resultAt;
			sWindow.mUnitsChanged = unitsChanged;
			sWindow.Redraw();
			if (isNew)
				sWindow.Show();
			else
				sWindow.Activate();
		}

		protected override bool AlongX => PlateResultGraphFilter.Filter.XDirectionSlice();
		protected override double Location => PlateResultGraphFilter.Filter.Location;

		protected override IEnumerable<ChartCanvas> MakeCharts(IReadOnlyList<IPoint3D> samples, double[] offsets)
		{
			var locations = samples.Select(p => mResultAt?.Invoke(p)).ToList();
			var plots = PlateResultGraphFilter.Filter.Plots;
			for (int i = 0; i < plots.Count; i++)
			{
				var result = plots[i];
				ETUnit unit = PlateResultGraphFilter.UnitOf(result);
				double factor = Unit.unitFactor(unit);
				var values = locations.Select(l => l == null ? double.NaN : PlateResultGraphFilter.Value(result, l) * factor).ToArray();
				yield return Chart(result.GetNiceName(), offsets, values, sColors[i % sColors.Length], unit);
			}
		}
	}
}
