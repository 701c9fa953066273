/*
 * Collects the original-and-edited-copy pairs of one command in insertion order; the static
 * helpers build a set from one pair or copy one from any sequence of pairs.
 */
using System.Collections.Generic;

namespace IXRARIX.Data
{
	/// <summary>
	/// The pairs of one modification command, in the order they were added.
	/// </summary>
	public class ModificationSet<T> : List<ModificationPair<T>>
	{
		public ModificationSet()
		{
		}

		public ModificationSet( IEnumerable<ModificationPair<T>> pairs )
			: base( pairs )
		{
		}

		public void Add( T original, T template ) => Add( new ModificationPair<T>( original, template ) );
	}

	public static class ModificationSet
	{
		/// <summary>
		/// The collection initializer calls Add, so the new set holds exactly one pair.
		/// </summary>
		public static ModificationSet<T> Create<T>( T original, T template ) => new ModificationSet<T> { ModificationPair.Create( original, template ) };

		public static ModificationSet<T> ToModificationSet<T>( IEnumerable<ModificationPair<T>> pairs ) => new ModificationSet<T>( pairs );
	}
}
