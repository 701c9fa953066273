using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Graphics.Plotting
{
	/// <summary>
	/// Slab design diagrams along a cut across the foundation: the reinforcement required per unit
	/// width (per foot or per metre) and the shear unity. One window serves all calls.
	/// </summary>
	internal class ConcretePlateDesignGraphWindow : SliceGraphWindow
	{
		/// <summary>
		/// The design at one slab point: steel area required per inch of width and shear unity.
		/// </summary>
		public class LocationResult
		{
			public LocationResult(double asRequired, double shearUnity)
			{
				AsRequired = asRequired;
				ShearUnity = shearUnity;
			}

			public double AsRequired { get; }
			public double ShearUnity { get; }
		}

		private static ConcretePlateDesignGraphWindow sWindow;
		private Func<IPoint3D, LocationResult> mResultAt;
		private bool mPerMeter;

		private ConcretePlateDesignGraphWindow()
			: base(ConcretePlateDesignGraphFilter.Filter)
		{
			Closed += (s, e) => sWindow = null;
		}

		/// <summary>
		/// Shows the design along the filter's cut, starting from the given reinforcement direction
		/// and layer; the layer choice is offered only when two mats are designed.
		/// </summary>
		public static void Display(string fileName, IPolygon3D foundation, bool xReinforcement, bool topLayer, bool twoMats, bool perMeter, Func<IPoint3D, LocationResult> resultAt, Action unitsChanged)
		{
			var filter = ConcretePlateDesignGraphFilter.Filter;
			filter.IsXDirectionReinforcementDropdown = xReinforcement ? ConcretePlateDesignGraphFilter.REINFORCEMENT_X : ConcretePlateDesignGraphFilter.REINFORCEMENT_Y;
			filter.ReinforcementLayer = topLayer ? ConcretePlateDesignGraphFilter.TOPLAYER : ConcretePlateDesignGraphFilter.BOTTOMLAYER;
			filter.DisplayReinforcementLayer = twoMats;

			bool isNew = sWindow == null;
			sWindow ??= new ConcretePlateDesignGraphWindow();
			sWindow.Title = "Slab Design Diagrams" + (string.IsNullOrEmpty(fileName) ? "" : " - " + fileName);
			sWindow.mFoundation = foundation;
			sWindow.mResultAt = resultAt;
			sWindow.mPerMeter = perMeter;
			sWindow.mUnitsChanged = unitsChanged;
			sWindow.Redraw();
			if (isNew)
				sWindow.Show();
			else
				sWindow.Activate();
		}

		protected override bool AlongX => ConcretePlateDesignGraphFilter.Filter.XDirectionSlice();
		protected override double Location => ConcretePlateDesignGraphFilter.Filter.Location;

		protected override IEnumerable<ChartCanvas> MakeCharts(IReadOnlyList<IPoint3D> samples, double[] offsets)
		{
			var results = samples.Select(p => mResultAt?.Invoke(p)).ToList();
			// Steel areas come per inch of width; 12 inches to the foot, 39.37 to the metre.
			double width = mPerMeter ? 1000.0 / 25.4 : 12.0;
			double areaFactor = Unit.unitFactor(ETUnit.AREA_SMALL_UNIT);
			foreach (var plot in ConcretePlateDesignGraphFilter.Filter.PlotTypes.Values)
			{
				if (plot == ConcretePlateDesignGraphFilter.DesignResult.AsRequired)
				{
					var values = results.Select(r => r == null ? double.NaN : r.AsRequired * width * areaFactor).ToArray();
					var chart = Chart("Steel Required per " + (mPerMeter ? "Meter" : "Foot"), offsets, values, Brushes.Blue, ETUnit.AREA_SMALL_UNIT);
					chart.FillArea = true;
					yield return chart;
				}
				else
				{
					var values = results.Select(r => r == null ? double.NaN : r.ShearUnity).ToArray();
					yield return Chart(plot.GetNiceName(), offsets, values, Brushes.Red, ETUnit.UNITLESS_UNIT);
				}
			}
		}
	}
}
