/*
 * Stores a section as a version number, its source, a body and the version again, and reads it
 * back in that same order. A parametric shape is stored as its class name and parameter list and
 * is rebuilt by matching that name. Any other section is stored by its section name and looked up
 * in the shape database.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Writes and reads a section in a project file: a database shape by its name, a parametric
	/// shape by its kind and dimensions.
	/// </summary>
	public static class ISectionFactory
	{
		const int VERSION = 20190101;

		public static void Write( BinaryWriter stream, ISection section )
		{
			stream.Write( VERSION );
			stream.Write( (int)section.Source );
			// Every non-parametric source is written by name only, and Read treats every
			// non-parametric source as a database shape.
			if( section is BaseParametricShape shape )
			{
				stream.Write( shape.GetType().Name );
				stream.Write( shape.Parameters.Count );
				foreach( var p in shape.Parameters )
					stream.Write( p );
			}
			else
			{
				stream.Write( section.SectionName );
			}
			stream.Write( VERSION );
		}

		public static ISection Read( BinaryReader stream )
		{
			int version = ReadFile.CheckVersion( stream, "Section", VERSION );
			var source = (ShapeSource)stream.ReadInt32();
			ISection section;
			if( source == ShapeSource.Parametric )
			{
				var kind = stream.ReadString();
				// Parameters come back in the order Parameters listed them, which is each
				// constructor's argument order. For example, an IShape gives depth, width, flange
				// and web as p[0] to p[3], and a polygon's side count is cast back from a double.
				var p = Enumerable.Range( 0, stream.ReadInt32() ).Select( _ => stream.ReadDouble() ).ToArray();
				section = kind switch
				{
					nameof( RectangleShape ) => new RectangleShape( p[0], p[1] ),
					nameof( CircleShape ) => new CircleShape( p[0] ),
					nameof( PipeShape ) => new PipeShape( p[0], p[1] ),
					nameof( RectangularTubeShape ) => new RectangularTubeShape( p[0], p[1], p[2] ),
					nameof( IShape ) => new IShape( p[0], p[1], p[2], p[3] ),
					nameof( RegularPolygonShape ) => new RegularPolygonShape( (int)p[0], p[1] ),
					_ => throw new IXRARIXException( "Unknown parametric shape '" + kind + "'." )
				};
			}
			else
			{
				var name = stream.ReadString();
				// Waits for the database to finish loading. The match ignores case and whitespace,
				// so "ab 1" finds "AB1"; an unknown name throws.
				section = ShapeDatabase.DB.FindShape( name, true, true ) ?? throw new IXRARIXException( "The shape '" + name + "' is not in the shape database." );
			}
			ReadFile.DoubleCheckVersion( stream, version );
			return section;
		}
	}
}
