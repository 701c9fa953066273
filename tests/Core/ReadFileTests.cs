/*
 * Writes a binary record by hand and reads it back with ReadFile's helpers, so each field must be
 * read in the same order it was written. The record opens and closes with the same stamp.
 * CheckVersion reads the opening stamp and throws if it is above the newest version passed in;
 * DoubleCheckVersion reads the closing stamp and compares it with the one given. The second test
 * parses a version number from a file's header text.
 */
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using Xunit;

namespace IXRARIX.Tests.Core
{
	public class ReadFileTests
	{
		[Fact]
		public void RecordRoundTrip()
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			writer.Write(20210908);
			((double?)2.5).WriteNull(writer);
			((double?)null).WriteNull(writer);
			((int?)7).WriteNull(writer);
			// With a null value the write action is skipped, so the matching ReadNull returns null
			// without reading a string.
			ReadFile.WriteNull(null, () => writer.Write("never"), writer);
			ReadFile.WriteNull("text", () => writer.Write("text"), writer);
			new Point3D(1, -2, 3).Write(writer);
			writer.Write(20210908);

			stream.Position = 0;
			var reader = new BinaryReader(stream);
			int version = reader.CheckVersion("Record", 20220101);
			Assert.Equal(20210908, version);
			Assert.Equal(2.5, reader.ReadNullDouble());
			Assert.Null(reader.ReadNullDouble());
			Assert.Equal(7, reader.ReadNullInt32());
			Assert.Null(ReadFile.ReadNull(() => reader.ReadString(), reader));
			Assert.Equal("text", ReadFile.ReadNull(() => reader.ReadString(), reader));
			var point = new Point3D();
			point.Read(reader);
			Assert.True(point.IsSameLocation(new Point3D(1, -2, 3)));
			reader.DoubleCheckVersion(version);

			// a record from a later program, and one whose end stamp does not match
			stream.Position = 0;
			// The stamp is above the newest accepted version, so reading throws.
			Assert.Throws<IXRARIXException>(() => reader.CheckVersion("Record", 20200101));
			stream.Position = 0;
			// After rewinding, the stamp read is the opening one, which differs from the value
			// given.
			Assert.Throws<IXRARIXException>(() => reader.DoubleCheckVersion(20210909));
		}

		[Fact]
		public void HeaderVersion()
		{
			Assert.Equal(12, ReadFile.ReadHeaderVersion(Header("VisualFoundation 12 Project")));
			Assert.Equal(6, ReadFile.ReadHeaderVersion(Header("Visual Foundation 6 Project")));
			// A header with a different final word, or with no number, gives null.
			Assert.Null(ReadFile.ReadHeaderVersion(Header("VisualFoundation 12 Report")));
			Assert.Null(ReadFile.ReadHeaderVersion(Header("VisualFoundation Project")));
		}

		static BinaryReader Header(string text)
		{
			var stream = new MemoryStream();
			new BinaryWriter(stream).Write(text);
			stream.Position = 0;
			return new BinaryReader(stream);
		}
	}
}
