using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Sequence helpers beyond System.Linq.
	/// </summary>
	public static class MoreLinq
	{
		public static IEnumerable<T> Enumerate<T>(params T[] items)
		{
			return items.Enumerate();
		}

		/// <summary>The items as a plain sequence, which callers cannot cast back to the collection.</summary>
		public static IEnumerable<T> Enumerate<T>(this IEnumerable<T> items)
		{
			foreach (var item in items)
				yield return item;
		}

		public static IEnumerable<T> SequenceOne<T>(this T item)
		{
			yield return item;
		}

		/// <summary>The head followed by the rest.</summary>
		public static IEnumerable<T> cons<T>(this T head, IEnumerable<T> rest)
		{
			yield return head;
			foreach (var item in rest)
				yield return item;
		}

		/// <summary>True when the sequence holds at least two different values.</summary>
		public static bool Varies<T>(this IEnumerable<T> items)
		{
			return items.Distinct().Skip(1).Any();
		}

		public static double MinOrValue(this IEnumerable<double> values, double value)
		{
			return values.DefaultIfEmpty(value).Min();
		}

		public static double MaxOrValue(this IEnumerable<double> values, double value)
		{
			return values.DefaultIfEmpty(value).Max();
		}

		public static double MaxOrValue<T>(this IEnumerable<T> items, Func<T, double> selector, double value = 0.0)
		{
			return items.Select(selector).MaxOrValue(value);
		}

		public static double MinOrZero(this IEnumerable<double> values)
		{
			return values.MinOrValue(0.0);
		}

		public static double MaxOrZero(this IEnumerable<double> values)
		{
			return values.MaxOrValue(0.0);
		}

		public static double MaxOrZero<T>(this IEnumerable<T> items, Func<T, double> selector)
		{
			return items.Select(selector).MaxOrValue(0.0);
		}

		public static ImmutableList<T> ToImmutableOrEmpty<T>(this IEnumerable<T> items)
		{
			return items == null ? ImmutableList<T>.Empty : items.ToImmutableList();
		}

		public static ImmutableArray<T> ToImmutableArrayOrEmpty<T>(this IEnumerable<T> items)
		{
			return items == null ? ImmutableArray<T>.Empty : items.ToImmutableArray();
		}

		/// <summary>The only item that matches; default when none or several match.</summary>
		public static T MatchOneOrDefault<T>(this IEnumerable<T> items, Func<T, bool> predicate)
		{
			var matches = items.Where(predicate).Take(2).ToList();
			return matches.Count == 1 ? matches[0] : default;
		}

		/// <summary>True with the only item that matches; false, with default, when none or several match.</summary>
		public static bool SingleOrFalse<T>(this IEnumerable<T> items, Func<T, bool> predicate, out T single)
		{
			var matches = items.Where(predicate).Take(2).ToList();
			single = matches.Count == 1 ? matches[0] : default;
			return matches.Count == 1;
		}

		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
				collection.Add(item);
		}

		/// <summary>
		/// Every way of taking one item from each sequence, the first sequence changing slowest:
		/// {a, b} and {1, 2} give (a, 1), (a, 2), (b, 1), (b, 2).
		/// </summary>
		public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
		{
			IEnumerable<IEnumerable<T>> result = new[] { Enumerable.Empty<T>() };
			foreach (var sequence in sequences)
			{
				var items = sequence.ToList();
				var previous = result;
				result = previous.SelectMany(combination => items.Select(item => combination.Append(item)));
			}
			return result;
		}

		/// <summary>The items in reverse order when the condition holds, otherwise as they are.</summary>
		public static IEnumerable<T> ReverseIf<T>(this IEnumerable<T> items, bool condition)
		{
			return condition ? items.Reverse() : items;
		}

		/// <summary>Adds the entry and returns the dictionary, so that adding can be part of an expression.</summary>
		public static Dictionary<K, V> AddExpression<K, V>(this Dictionary<K, V> dictionary, K key, V value)
		{
			dictionary.Add(key, value);
			return dictionary;
		}

		/// <summary>The function of each item; throws at the first one that failed.</summary>
		public static IEnumerable<R> Resolve<T, R>(this IEnumerable<Return<T>> values, Func<T, R> selector)
		{
			return values.Select(v => v.Resolve(selector));
		}

		/// <summary>Runs the action on each item as the sequence is read, passing the items on.</summary>
		public static IEnumerable<T> TeeSequence<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
			{
				action(item);
				yield return item;
			}
		}

		/// <summary>Runs the action on the item and returns the item.</summary>
		public static T Tee<T>(this T item, Action<T> action)
		{
			action(item);
			return item;
		}

		/// <summary>The function applied to the item.</summary>
		public static R Map<T, R>(this T item, Func<T, R> function)
		{
			return function(item);
		}

		/// <summary>The function applied to the item when the condition holds, otherwise the item.</summary>
		public static T MapIf<T>(this T item, bool condition, Func<T, T> function)
		{
			return condition ? function(item) : item;
		}
	}
}
