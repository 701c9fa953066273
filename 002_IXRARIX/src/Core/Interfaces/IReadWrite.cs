using System.IO;

namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// Data that writes itself to a binary stream and reads itself back in the same order.
	/// </summary>
	public interface IReadWrite
	{
		void Write(BinaryWriter stream);
		void Read(BinaryReader stream);
	}
}
