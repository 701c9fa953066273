using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Filters objects by name. The filter text is a comma-separated list of name prefixes: "A, B"
	/// passes names starting with A or B; a leading '!' turns it around, so "!C, D" passes every
	/// name that starts with neither C nor D; a leading '@' makes the rest a regular expression.
	/// Prefixes ignore case. An empty filter passes every name.
	/// </summary>
	public class NameFilter
	{
		string mFilter = "";
		bool mExclude;
		string[] mPrefixes = new string[0];
		Regex mRegex;

		public string FilterString => mFilter;

		public void SetFilter(string filter)
		{
			mFilter = filter ?? "";
			mRegex = null;
			mExclude = false;
			var text = mFilter.Trim();
			if (text.StartsWith("@"))
			{
				try
				{
					mRegex = new Regex(text.Substring(1));
				}
				catch (ArgumentException)
				{
					// an unfinished expression matches nothing until it is complete
					mRegex = new Regex("(?!)");
				}
				return;
			}
			if (text.StartsWith("!"))
			{
				mExclude = true;
				text = text.Substring(1);
			}
			mPrefixes = text.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
		}

		public void ResetFilter()
		{
			SetFilter("");
		}

		public bool IsMatch(string name)
		{
			name = name ?? "";
			if (mRegex != null)
				return mRegex.IsMatch(name);
			if (mPrefixes.Length == 0)
				return true;
			bool matches = mPrefixes.Any(p => name.StartsWith(p, StringComparison.CurrentCultureIgnoreCase));
			return matches != mExclude;
		}

		public void Write(BinaryWriter stream)
		{
			stream.Write(mFilter);
		}

		public void Read(BinaryReader stream)
		{
			SetFilter(stream.ReadString());
		}
	}
}
