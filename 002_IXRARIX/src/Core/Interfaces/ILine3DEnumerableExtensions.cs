using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Interfaces
{
	public static class ILine3DEnumerableExtensions
	{
		/// <summary>
		/// The lines, each as given, in the order that makes one open chain (each line starting
		/// where the one before it ends, the first start and the last end apart); null when they
		/// make no such chain.
		/// </summary>
		public static IEnumerable<T> GetOpenChain<T>(this IEnumerable<T> lines) where T : ILine3D
		{
			var left = lines.ToList();
			var starts = left.Where(l => !left.Any(o => !ReferenceEquals(o, l) && o.EndPoint.IsSameLocation(l.StartPoint))).ToList();
			if (starts.Count != 1)
			{
				return null;
			}
			var chain = new List<T> { starts[0] };
			left.Remove(starts[0]);
			while (left.Count > 0)
			{
				var end = chain[chain.Count - 1].EndPoint;
				int next = left.FindIndex(l => l.StartPoint.IsSameLocation(end));
				if (next < 0)
				{
					return null;
				}
				chain.Add(left[next]);
				left.RemoveAt(next);
			}
			return chain;
		}
	}
}
