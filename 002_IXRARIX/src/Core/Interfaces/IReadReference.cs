using System.Collections.Generic;
using System.IO;

namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// The objects read so far from a project file, by ID, so that later objects can resolve the
	/// IDs they stored; it also gathers the warnings of the read.
	/// </summary>
	public interface IReadReference
	{
		T FindObjectByID<T>(int objectID) where T : class, IID;
		IEnumerable<T> ObjectsByType<T>() where T : class, IID;
		T ReadProjectID<T>(BinaryReader stream) where T : class, IID;
		void SetObject(IID obj);
		void SetWarning(string msg);
	}
}
