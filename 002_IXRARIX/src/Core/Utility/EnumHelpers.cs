using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace IXRARIX.Core.Utility
{
	public static class EnumHelpers
	{
		/// <summary>The values of the enum in declaration order.</summary>
		public static IEnumerable<T> EnumerateEnum<T>() where T : struct, Enum
		{
			return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (T)f.GetValue(null));
		}

		/// <summary>
		/// The values of the enum in declaration order, listed on first use. Values marked
		/// [Browsable(false)] are extensions kept for other products; they are listed only when
		/// includesExtensions is true.
		/// </summary>
		public static Lazy<IReadOnlyList<T>> BuildLazyCollection<T>(bool includesExtensions = false) where T : struct, Enum
		{
			return new Lazy<IReadOnlyList<T>>(() => typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(f => includesExtensions || (f.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true))
				.Select(f => (T)f.GetValue(null))
				.ToList());
		}

		/// <summary>The value's name as words: TensionAndCompression gives "Tension And Compression", Dead_Loads "Dead Loads".</summary>
		public static string GetNiceName(this Enum value)
		{
			return value.ToString().Replace('_', ' ').SplitCamelCase();
		}
	}
}
