using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// The material libraries shipped in the Materials folder beside the program, one XML file per
	/// library named after it; values are in kip and inch units.
	/// </summary>
	public class MaterialDatabase
	{
		static MaterialDatabase sDB;

		readonly List<Material> mMaterials;

		MaterialDatabase( List<Material> materials )
		{
			mMaterials = materials;
		}

		public static string Folder => Path.Combine( AppContext.BaseDirectory, "Materials" );

		public static MaterialDatabase DB
		{
			get
			{
				Debugging.AssertObject( sDB, "Must load the material database before using it." );
				return sDB;
			}
		}

		public IReadOnlyList<Material> Materials => mMaterials;

		/// <summary>
		/// Reads every library; what cannot be read is reported and the rest is kept.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadDatabase()
		{
			var errors = new List<BaseDataError>();
			var materials = new List<Material>();
			var files = Directory.Exists( Folder ) ? Directory.GetFiles( Folder, "*.xml" ) : Array.Empty<string>();
			if( files.Length == 0 )
				errors.Add( new BaseDataError( "No material library was found.", "Reinstall the program.", Folder, "", true, null ) );
			foreach( var file in files.OrderBy( f => f, StringComparer.OrdinalIgnoreCase ) )
			{
				try
				{
					var library = Path.GetFileNameWithoutExtension( file );
					foreach( var e in XDocument.Load( file ).Root.Elements() )
					{
						var material = Parse( e, library );
						var error = material == null ? "Unknown material type " + e.Name + "." : material.IsValid();
						if( error == null )
							materials.Add( material );
						else
							errors.Add( new BaseDataError( error, "Correct the material library.", file, file, false, null ) );
					}
				}
				catch( Exception ex ) when( ex is IOException || ex is System.Xml.XmlException || ex is FormatException || ex is ArgumentNullException )
				{
					errors.Add( new BaseDataError( "The material library could not be read.", "Reinstall the program.", file, file, true, ex ) );
				}
			}
			sDB = new MaterialDatabase( materials );
			return errors;
		}

		static Material Parse( XElement e, string library )
		{
			double V( string attribute ) => double.Parse( (string)e.Attribute( attribute ), CultureInfo.InvariantCulture );
			MaterialBuilder b;
			switch( e.Name.LocalName )
			{
				case "Concrete":
					b = new ConcreteBuilder { Fc = V( "Fc" ) };
					break;
				case "Steel":
					b = new SteelBuilder { Fy = V( "Fy" ), Fu = V( "Fu" ), ASTMDesignation = (string)e.Attribute( "ASTM" ) };
					break;
				default:
					return null;
			}
			b.Library = library;
			b.Name = (string)e.Attribute( "Name" );
			b.E = V( "E" );
			b.Nu = V( "Nu" );
			b.Gamma = V( "Gamma" );
			b.Alpha = V( "Alpha" );
			b.Color = IXRARIXColor.TryParse( (string)e.Attribute( "Color" ), out var color ) ? color : IXRARIXColor.Gray;
			return b.ToMaterial();
		}

		/// <summary>
		/// The material at "library\type\name", or null.
		/// </summary>
		public Material MaterialFromPath( string path )
			=> mMaterials.FirstOrDefault( m => string.Equals( m.Path, path, StringComparison.OrdinalIgnoreCase ) );

		/// <summary>
		/// The material with the path, or else the first with the name; null when there is none.
		/// </summary>
		public Material FindMaterial( string pathOrName )
			=> MaterialFromPath( pathOrName ) ?? mMaterials.FirstOrDefault( m => string.Equals( m.Name, pathOrName?.Trim(), StringComparison.OrdinalIgnoreCase ) );
	}
}
