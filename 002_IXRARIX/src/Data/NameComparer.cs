using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data
{
	/// <summary>
	/// Name rules of project objects. Compared "by name usage", names ignore case and surrounding
	/// spaces, the way a user types them; otherwise they must match exactly. An indexed name is a
	/// prefix followed by digits, as "N007" with prefix "N".
	/// </summary>
	public class NameComparer
	{
		readonly HashSet<string> mNames;

		public NameComparer( IEnumerable<string> names, bool nameUsage )
		{
			mNames = new HashSet<string>( names.Select( n => Key( n, nameUsage ) ) );
		}

		public bool Contains( string name, bool nameUsage ) => mNames.Contains( Key( name, nameUsage ) );

		public void Add( string name, bool nameUsage ) => mNames.Add( Key( name, nameUsage ) );

		static string Key( string name, bool nameUsage ) => nameUsage ? (name ?? "").Trim().ToUpperInvariant() : name ?? "";

		public static bool AreEqual( string name1, string name2, bool nameUsage ) => Key( name1, nameUsage ) == Key( name2, nameUsage );

		public static bool AreEqual( IBaseData data, string name, bool caseSensitive )
			=> string.Equals( data.Name, name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase );

		/// <summary>
		/// True when another item already has the new item's name.
		/// </summary>
		public static bool WouldDuplicate( IEnumerable<IBaseData> items, IBaseData newItem )
			=> items.Any( i => !ReferenceEquals( i, newItem ) && AreEqual( i.Name, newItem.Name, true ) );

		public static bool WouldDuplicate( IEnumerable<IBaseData> items, string name )
			=> items.Any( i => AreEqual( i.Name, name, true ) );

		/// <summary>
		/// With matchWholeWordOnly a name clashes only with an equal name; otherwise also with a
		/// name that contains it.
		/// </summary>
		public static bool WouldDuplicate( IEnumerable<string> names, string name, bool matchWholeWordOnly )
			=> names.Any( n => matchWholeWordOnly ? AreEqual( n, name, true ) : Key( n, true ).Contains( Key( name, true ) ) );

		public static bool ContainsDuplicates( IEnumerable<IBaseData> items )
		{
			var names = new HashSet<string>();
			return items.Any( i => !names.Add( Key( i.Name, true ) ) );
		}

		public static bool HasNamePrefix( string name, out string prefix )
		{
			prefix = null;
			if( string.IsNullOrEmpty( name ) )
				return false;
			int end = name.Length;
			while( end > 0 && char.IsDigit( name[end - 1] ) )
				end--;
			if( end == 0 || end == name.Length )
				return false;
			prefix = name.Substring( 0, end );
			return true;
		}

		public static bool HasSameNamePrefix( string name, string prefix )
			=> HasNamePrefix( name, out string own ) && own == prefix;

		/// <summary>
		/// The largest index among the names with the prefix, 0 when there is none.
		/// </summary>
		public static int MaxNameIndex( IEnumerable<string> names, string prefix )
		{
			int max = 0;
			foreach( var name in names )
			{
				if( HasNamePrefix( name, out string own ) && own == prefix && int.TryParse( name.Substring( own.Length ), out int index ) )
					max = Math.Max( max, index );
			}
			return max;
		}
	}
}
