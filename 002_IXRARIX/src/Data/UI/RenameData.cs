using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Data.UI
{
	/// <summary>
	/// What the rename dialog asks for: which of the model's collections to rename (by the names
	/// the model offers) and the new names, the prefix followed by a number counting up from
	/// StartIndex.
	/// </summary>
	public sealed class RenameData
	{
		public RenameData( IEnumerable<string> collections, string prefix, int startIndex )
		{
			Collections = collections.ToList();
			Prefix = prefix;
			StartIndex = startIndex;
		}

		public IReadOnlyList<string> Collections { get; }
		public string Prefix { get; }
		public int StartIndex { get; }

		public bool Includes( string collection ) => Collections.Contains( collection, StringComparer.OrdinalIgnoreCase );

		/// <summary>
		/// The name of the position-th object renamed, counting from 0.
		/// </summary>
		public string NameAt( int position ) => Prefix + (StartIndex + position).ToString( CultureInfo.InvariantCulture );
	}
}
