using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// A reinforced column section: a rectangle (Width along z, Depth along y) or a circle, the
	/// clear cover to the confinement and the bar pattern. Bar coordinates are measured from the
	/// centroid.
	/// </summary>
	public sealed class ConcreteColumnShape
	{
		public ConcreteColumnShape(ISection section, double cover, IColumnReinforcement reinforcement)
		{
			Debugging.AssertObject(section, "section sent to ConcreteColumnShape");
			Section = section;
			IsRectangleShape = !section.IsRound();
			var properties = section as ICrossSectionProperties;
			Depth = section is ICircle circle ? circle.Diameter : properties?.Depth ?? 0.0;
			Width = section is ICircle c2 ? c2.Diameter : properties?.Width ?? 0.0;
			Cover = cover;
			Reinforcement = reinforcement;
		}

		public ISection Section { get; }

		public bool IsRectangleShape { get; }

		public double Width { get; }

		public double Depth { get; }

		public double Cover { get; }

		public IColumnReinforcement Reinforcement { get; }

		public double Area => IsRectangleShape ? Width * Depth : Math.PI * Depth * Depth / 4;

		/// <summary>
		/// The distance from the centroid to the bars' centers along y (Y) and z (Z), or the
		/// radius of the bar circle (both) for round sections.
		/// </summary>
		private double BarOffset(double dimension) =>
			dimension / 2 - Cover - Reinforcement.ConfinementSize.RebarDiameter() - Reinforcement.BarSize.RebarDiameter() / 2;

		/// <summary>
		/// The bars' positions; a round pattern may be spread as count equal bars instead of its
		/// own (the total area being shared out by the caller).
		/// </summary>
		public IReadOnlyList<(double Y, double Z)> BarLocations(int? circleCountOverride)
		{
			if (Reinforcement is RectangularPattern rect && IsRectangleShape)
			{
				double ay = BarOffset(Depth), az = BarOffset(Width);
				var bars = new List<(double Y, double Z)> { (ay, az), (ay, -az), (-ay, az), (-ay, -az) };
				for (int i = 1; i <= rect.ZIntermediateCount; i++)
				{
					double z = -az + 2 * az * i / (rect.ZIntermediateCount + 1);
					bars.Add((ay, z));
					bars.Add((-ay, z));
				}
				for (int i = 1; i <= rect.YIntermediateCount; i++)
				{
					double y = -ay + 2 * ay * i / (rect.YIntermediateCount + 1);
					bars.Add((y, az));
					bars.Add((y, -az));
				}
				return bars;
			}
			int count = circleCountOverride ?? Reinforcement.TotalBarCount;
			double r = BarOffset(Math.Min(Width, Depth));
			return Enumerable.Range(0, count).Select(i => 2 * Math.PI * i / count).Select(t => (r * Math.Cos(t), r * Math.Sin(t))).ToList();
		}

		/// <summary>
		/// The center-to-center distances between neighbouring bars.
		/// </summary>
		private IEnumerable<double> BarSpacings()
		{
			if (Reinforcement is RectangularPattern rect && IsRectangleShape)
			{
				yield return 2 * BarOffset(Width) / (rect.ZIntermediateCount + 1);
				yield return 2 * BarOffset(Depth) / (rect.YIntermediateCount + 1);
			}
			else
			{
				int n = Math.Max(Reinforcement.TotalBarCount, 2);
				yield return 2 * BarOffset(Math.Min(Width, Depth)) * Math.Sin(Math.PI / n);
			}
		}

		public double SmallestBarSpacing() => BarSpacings().Min();

		public double LargestBarSpacing() => BarSpacings().Max();
	}
}
