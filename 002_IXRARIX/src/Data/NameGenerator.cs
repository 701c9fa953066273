using System;
using System.Collections.Generic;
using System.Globalization;

namespace IXRARIX.Data
{
	/// <summary>
	/// Makes a name that is not yet taken by numbering it.
	/// </summary>
	public static class NameGenerator
	{
		/// <summary>
		/// The name itself when free, otherwise "name (1)", "name (2)" and so on.
		/// </summary>
		public static string Generate( string name, Func<string, bool> isFree )
			=> Generate( name, name + " ({0})", isFree, 1 );

		/// <summary>
		/// The name itself when free, otherwise the format filled with start, start + 1, ...
		/// </summary>
		public static string Generate( string name, string format, Func<string, bool> isFree, int start )
			=> isFree( name ) ? name : Numbered( format, isFree, start );

		/// <summary>
		/// The format filled with the first number from start that gives an unused name, as
		/// "N{0:000}" gives "N001".
		/// </summary>
		public static string Generate( string format, IEnumerable<string> existingNames, bool nameUsage, int start )
		{
			var used = new NameComparer( existingNames, nameUsage );
			return Numbered( format, n => !used.Contains( n, nameUsage ), start );
		}

		/// <summary>
		/// "baseName 1", "baseName 2", ... the first unused; with alwaysAddNumber false the bare
		/// base name is taken when it is free.
		/// </summary>
		public static string Generate( string baseName, IEnumerable<string> existingNames, bool nameUsage, bool alwaysAddNumber )
		{
			var used = new NameComparer( existingNames, nameUsage );
			if( !alwaysAddNumber && !used.Contains( baseName, nameUsage ) )
				return baseName;
			return Numbered( baseName + " {0}", n => !used.Contains( n, nameUsage ), 1 );
		}

		static string Numbered( string format, Func<string, bool> isFree, int start )
		{
			for( int i = start; ; i++ )
			{
				var name = string.Format( CultureInfo.InvariantCulture, format, i );
				if( isFree( name ) )
					return name;
			}
		}
	}
}
