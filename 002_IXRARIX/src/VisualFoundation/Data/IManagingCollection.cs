using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// A collection that manages the naming and persistence of its items
	/// </summary>
	public interface IManagingCollection
	{
		/// <summary>
		/// The prefix used for new names
		/// </summary>
		string NamePrefix { get; set; }

		/// <summary>
		/// Gets the next available name
		/// </summary>
		/// <returns></returns>
		string NextName();

		/// <summary>
		/// Gets the next available name based on the suggestion
		/// </summary>
		/// <param name="suggestedName"></param>
		/// <returns></returns>
		string NextNameFromSuggestion(string suggestedName);

		/// <summary>
		/// Gets the highest index used with the given prefix
		/// </summary>
		/// <param name="prefix"></param>
		/// <returns></returns>
		int MaxNameIndex(string prefix);

		/// <summary>
		/// Restores the default name prefix
		/// </summary>
		void ResetNamePrefix();

		/// <summary>
		/// Validates the collection
		/// </summary>
		/// <returns></returns>
		string IsValid();

		/// <summary>
		/// The type of the items held
		/// </summary>
		Type DataType { get; }

		/// <summary>
		/// Writes the collection
		/// </summary>
		/// <param name="stream"></param>
		void Write(BinaryWriter stream);

		/// <summary>
		/// Reads the collection
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="project"></param>
		void Read(BinaryReader stream, IReadReference project);
	}
}
