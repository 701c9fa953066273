using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Engine;

namespace IXRARIX.FEA.Calculations
{
	public static class AnalysisPlate
	{
		/// <summary>
		/// The share of a flat 3- or 4-corner plate's area that goes to each corner: the integral
		/// of the corner's linear (bilinear for four corners) shape function. The shares sum to the
		/// area, and a uniform pressure times them gives the corners' forces.
		/// </summary>
		public static void CalculateTributaryAreas(IEnumerable<IPoint3D> corners, out double[] areas, string name)
		{
			var points = corners.ToList();
			var frame = PlaneFrame.Of(points);
			var x = points.Select(p => frame.LocalX(p)).ToArray();
			var y = points.Select(p => frame.LocalY(p)).ToArray();
			areas = new double[points.Count];
			if (points.Count == 3)
			{
				double area = 0.5 * Math.Abs((x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0]));
				for (int i = 0; i < 3; i++)
				{
					areas[i] = area / 3.0;
				}
			}
			else
			{
				foreach (var (xi, eta, weight) in PlateElement.QuadGauss)
				{
					double det = Math.Abs(PlateElement.QuadJacobian(x, y, xi, eta, out _));
					var n = PlateElement.Bilinear(xi, eta);
					for (int i = 0; i < 4; i++)
					{
						areas[i] += weight * det * n[i];
					}
				}
			}

			if (!(areas.Sum() > 0.0))
			{
				throw new FEAStopException($"Plate {name} has no area.", ETTaskError.BAD_MODEL);
			}
		}
	}
}
