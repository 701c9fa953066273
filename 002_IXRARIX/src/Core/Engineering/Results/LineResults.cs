using System;
using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results
{
	public static class LineResults
	{
		/// <summary>
		/// The value at every station, in order.
		/// </summary>
		public static IEnumerable<double> Values<T>(this ILineResult<T> result, T type)
		{
			for (int i = 0; i < result.Locations; i++)
			{
				yield return result[type, i];
			}
		}

		/// <summary>
		/// The value at a fraction of the length (0 at the start, 1 at the end), interpolated
		/// linearly between the stations on either side.
		/// </summary>
		public static double ValueAtRatio<T>(this ILineResult<T> result, T type, double ratio)
		{
			double at = Math.Max(0.0, Math.Min(1.0, ratio)) * result.Length;
			int last = result.Locations - 1;
			if (last == 0 || at <= result.Offset(0))
			{
				return result[type, 0];
			}

			for (int i = 1; i <= last; i++)
			{
				double end = result.Offset(i);
				if (at <= end)
				{
					double start = result.Offset(i - 1);
					double t = end > start ? (at - start) / (end - start) : 1.0;
					return result[type, i - 1] + t * (result[type, i] - result[type, i - 1]);
				}
			}

			return result[type, last];
		}
	}
}
