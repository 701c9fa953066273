using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// One default instance of every table type a program offers, made once at start-up.
	/// </summary>
	public class TableFactory
	{
		static TableFactory sInstance;

		TableFactory( IReadOnlyList<IReportTable> tables )
		{
			Tables = tables;
		}

		public static TableFactory Instance
		{
			get
			{
				Debugging.AssertObject( sInstance, "InitializeTableFactory must run before the table factory is used." );
				return sInstance;
			}
		}

		/// <summary>
		/// In the order of the types given.
		/// </summary>
		public IReadOnlyList<IReportTable> Tables { get; }

		/// <summary>
		/// Each type must be a report table with a constructor taking no arguments.
		/// </summary>
		public static void InitializeTableFactory( IEnumerable<Type> tableTypes )
		{
			sInstance = new TableFactory( tableTypes.Select( t => (IReportTable)Activator.CreateInstance( t, true ) ).ToList() );
		}

		/// <summary>
		/// The factory's table of the type with the given full name, or null.
		/// </summary>
		internal static IReportTable Find( string typeName )
		{
			return sInstance?.Tables.FirstOrDefault( t => t.GetType().FullName == typeName );
		}
	}
}
