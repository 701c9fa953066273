using System.Text;

namespace IXRARIX.Core.Utility
{
	public static class StringHelpers
	{
		/// <summary>
		/// Puts a space between the words of a camel-case name: "ToggleFindTool" gives "Toggle Find
		/// Tool", "XDirection" gives "X Direction"; existing spaces are kept.
		/// </summary>
		public static string SplitCamelCase(this string text)
		{
			var result = new StringBuilder(text.Length + 8);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (i > 0 && char.IsUpper(c) && text[i - 1] != ' ')
				{
					char previous = text[i - 1];
					bool nextIsLower = i + 1 < text.Length && char.IsLower(text[i + 1]);
					if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower))
						result.Append(' ');
				}
				result.Append(c);
			}
			return result.ToString();
		}

		/// <summary>
		/// Null for null, empty or blank text, else the text itself.
		/// </summary>
		public static string NullIfWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text) ? null : text;

		/// <summary>
		/// The integer the text starts with (after blanks, with an optional sign), as C's atoi
		/// reads it: "12 items" gives 12, text without a leading number gives 0.
		/// </summary>
		public static int atoi(this string text)
		{
			int i = 0;
			while (i < text.Length && char.IsWhiteSpace(text[i]))
				i++;
			bool negative = false;
			if (i < text.Length && (text[i] == '-' || text[i] == '+'))
				negative = text[i++] == '-';
			long value = 0;
			while (i < text.Length && text[i] >= '0' && text[i] <= '9' && value <= int.MaxValue)
				value = value * 10 + (text[i++] - '0');
			value = negative ? -value : value;
			return (int)System.Math.Max(int.MinValue, System.Math.Min(int.MaxValue, value));
		}
	}
}
