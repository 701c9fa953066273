/*
 * Writes a material to a binary stream and reads it back. Write puts out a version number, the
 * type name, the shared values, the type's own values, and the version again. Read checks the
 * version, picks a builder by the type name, reads the fields in the same order, and builds the
 * material. The two methods must keep their field order in step, or every later value is misread.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Writes and reads a material in a project file with all its values, so edited materials
	/// come back as they were.
	/// </summary>
	public static class MaterialFactory
	{
		const int VERSION = 20180501;

		public static void Write( BinaryWriter stream, Material material )
		{
			stream.Write( VERSION );
			stream.Write( material.TypeName );
			// A null library or name is written as empty text, because BinaryWriter.Write(string)
			// throws on null; a material read back then has empty text, not null.
			stream.Write( material.Library ?? "" );
			stream.Write( material.Name ?? "" );
			stream.Write( material.E );
			stream.Write( material.Nu );
			stream.Write( material.Gamma );
			stream.Write( material.Alpha );
			stream.Write( material.Color.ToArgb() );
			stream.Write( material.IsCustom );
			switch( material )
			{
				case Concrete c:
					stream.Write( c.Fc );
					break;
				case Steel s:
					stream.Write( s.Fy );
					stream.Write( s.Fu );
					stream.Write( s.ASTMDesignation ?? "" );
					break;
			}
			stream.Write( VERSION );
		}

		public static Material Read( BinaryReader stream )
		{
			int version = ReadFile.CheckVersion( stream, "Material", VERSION );
			var type = stream.ReadString();
			MaterialBuilder b = type switch
			{
				"Concrete" => new ConcreteBuilder(),
				"Steel" => new SteelBuilder(),
				_ => throw new IXRARIXException( "Unknown material type '" + type + "'." )
			};
			b.Library = stream.ReadString();
			b.Name = stream.ReadString();
			b.E = stream.ReadDouble();
			b.Nu = stream.ReadDouble();
			b.Gamma = stream.ReadDouble();
			b.Alpha = stream.ReadDouble();
			b.Color = IXRARIXColor.FromArgb( stream.ReadInt32() );
			b.IsCustom = stream.ReadBoolean();
			switch( b )
			{
				case ConcreteBuilder c:
					c.Fc = stream.ReadDouble();
					break;
				case SteelBuilder s:
					s.Fy = stream.ReadDouble();
					s.Fu = stream.ReadDouble();
					s.ASTMDesignation = stream.ReadString();
					break;
			}
			ReadFile.DoubleCheckVersion( stream, version );
			return b.ToMaterial();
		}
	}
}
