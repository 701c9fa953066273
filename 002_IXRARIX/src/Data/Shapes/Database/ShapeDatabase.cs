using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// The rolled shapes shipped with the program in Shapes/Shapes.xml beside it, dimensions and
	/// properties in inch units. Loading runs in the background; DB waits for it and starts it
	/// when nobody has.
	/// </summary>
	public class ShapeDatabase
	{
		static readonly object sLock = new object();
		static Task<IReadOnlyList<BaseDataError>> sLoading;
		static ShapeDatabase sDB;

		readonly List<DB_Base> mShapes;

		ShapeDatabase( List<DB_Base> shapes )
		{
			mShapes = shapes;
		}

		public static string FilePath => Path.Combine( AppContext.BaseDirectory, "Shapes", "Shapes.xml" );

		public static Task<IReadOnlyList<BaseDataError>> LoadDatabaseAsync()
		{
			lock( sLock )
				return sLoading ??= Task.Run( () => Load( FilePath ) );
		}

		public static ShapeDatabase DB
		{
			get
			{
				LoadDatabaseAsync().Wait();
				return sDB;
			}
		}

		public IReadOnlyList<DB_Base> Shapes => mShapes;

		/// <summary>
		/// Null when no shape has the name; ignoreCase and ignoreSpaces relax the comparison.
		/// </summary>
		public DB_Base FindShape( string name, bool ignoreCase, bool ignoreSpaces )
		{
			string Key( string s ) => ignoreSpaces ? new string( s.Where( c => !char.IsWhiteSpace( c ) ).ToArray() ) : s;
			var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return name == null ? null : mShapes.FirstOrDefault( s => string.Equals( Key( s.SectionName ), Key( name ), comparison ) );
		}

		/// <summary>
		/// Reads the file into the shared database; what cannot be read is reported, and the
		/// database keeps the shapes that could.
		/// </summary>
		static IReadOnlyList<BaseDataError> Load( string path )
		{
			var errors = new List<BaseDataError>();
			var shapes = new List<DB_Base>();
			try
			{
				foreach( var e in XDocument.Load( path ).Root.Elements( "IShape" ) )
				{
					double V( string attribute ) => double.Parse( (string)e.Attribute( attribute ), CultureInfo.InvariantCulture );
					try
					{
						shapes.Add( new DatabaseIShape( (string)e.Attribute( "Name" ), V( "d" ), V( "bf" ), V( "tf" ), V( "tw" ),
							V( "A" ), V( "Ix" ), V( "Zx" ), V( "Iy" ), V( "Zy" ), V( "J" ), V( "Cw" ) ) );
					}
					catch( Exception ex ) when( ex is FormatException || ex is ArgumentNullException )
					{
						errors.Add( new BaseDataError( "A shape could not be read: " + e, "Reinstall the program.", path, path, false, ex ) );
					}
				}
			}
			catch( Exception ex ) when( ex is IOException || ex is System.Xml.XmlException )
			{
				errors.Add( new BaseDataError( "The shape database could not be read.", "Reinstall the program.", path, path, true, ex ) );
			}
			sDB = new ShapeDatabase( shapes );
			return errors;
		}
	}
}
