using System;
using System.Globalization;
using System.IO;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// Helpers of the binary project format. Each record is framed by its version stamp, written
	/// before and after its fields; nullable values and objects are preceded by a presence flag.
	/// </summary>
	public static class ReadFile
	{
		/// <summary>
		/// Reads a record's leading version stamp. A stamp newer than the version this code writes
		/// means the file came from a later program and cannot be read.
		/// </summary>
		public static int CheckVersion(this BinaryReader stream, string typeName, int currentVersion)
		{
			int version = stream.ReadInt32();
			if (version > currentVersion)
				throw new IXRARIXException($"{typeName} data of version {version} is newer than this program can read (version {currentVersion}).");
			return version;
		}

		/// <summary>
		/// Reads a record's trailing stamp, which must equal the leading one; any difference means
		/// the fields between were not read as they were written.
		/// </summary>
		public static void DoubleCheckVersion(this BinaryReader stream, int version)
		{
			int check = stream.ReadInt32();
			if (check != version)
				throw new IXRARIXException($"File read error: the record of version {version} ends with {check}.");
		}

		/// <summary>
		/// Reads the header string "product major-version Project" and returns the major version,
		/// or null when the header is not of that form.
		/// </summary>
		public static int? ReadHeaderVersion(BinaryReader stream)
		{
			string[] words = stream.ReadString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 3 || words[words.Length - 1] != "Project")
				return null;
			int version;
			if (!int.TryParse(words[words.Length - 2], NumberStyles.None, CultureInfo.InvariantCulture, out version))
				return null;
			return version;
		}

		/// <summary>
		/// Skips length bytes of a block that is no longer used.
		/// </summary>
		public static void EatTheStream(BinaryReader stream, int length)
		{
			stream.ReadBytes(length);
		}

		public static void WriteNull(object value, Action write, BinaryWriter stream)
		{
			stream.Write(value != null);
			if (value != null)
				write();
		}

		public static T ReadNull<T>(Func<T> read, BinaryReader stream) where T : class
		{
			return stream.ReadBoolean() ? read() : null;
		}

		public static void WriteNull(this double? value, BinaryWriter stream)
		{
			stream.Write(value.HasValue);
			if (value.HasValue)
				stream.Write(value.Value);
		}

		public static void WriteNull(this int? value, BinaryWriter stream)
		{
			stream.Write(value.HasValue);
			if (value.HasValue)
				stream.Write(value.Value);
		}

		public static double? ReadNullDouble(this BinaryReader stream)
		{
			return stream.ReadBoolean() ? stream.ReadDouble() : (double?)null;
		}

		public static int? ReadNullInt32(this BinaryReader stream)
		{
			return stream.ReadBoolean() ? stream.ReadInt32() : (int?)null;
		}
	}
}
