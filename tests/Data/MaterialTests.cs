/*
 * Builds a custom concrete from the default one, writes it through MaterialFactory and reads it
 * back. The reader must consume exactly the bytes written and keep the path, unit weight, strength
 * and custom flag.
 */
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Materials.Builders;
using Xunit;

namespace IXRARIX.Tests.Data
{
	public class MaterialTests
	{
		[Fact]
		public void WriteReadRoundTripAndVersionCheck()
		{
			var builder = (ConcreteBuilder)Concrete.Default.ToBuilder();
			builder.Name = "Lightweight*";
			// 110 pcf in kips per cubic inch: 110 / 1000 / 1728.
			builder.Gamma = 110.0 / 1728000.0;
			builder.IsCustom = true;
			var custom = (Concrete)builder.ToMaterial();

			var stream = new MemoryStream();
			MaterialFactory.Write( new BinaryWriter( stream ), custom );
			stream.Position = 0;
			var read = Assert.IsType<Concrete>( MaterialFactory.Read( new BinaryReader( stream ) ) );
			Assert.Equal( stream.Length, stream.Position );
			Assert.Equal( "IXRARIX\\Concrete\\Lightweight*", read.Path );
			Assert.Equal( 110.0 / 1728000.0, read.Gamma );
			Assert.Equal( 4.0, read.Fc );
			Assert.True( read.IsCustom );

			// A record stamped by a newer program is refused.
			var bytes = stream.ToArray();
			// BinaryWriter stores an Int32 low byte first, so byte 3 is the top byte of any Int32
			// written at the start.
			bytes[3] = 0x7F;
			Assert.Throws<IXRARIXException>( () => MaterialFactory.Read( new BinaryReader( new MemoryStream( bytes ) ) ) );
		}
	}
}
