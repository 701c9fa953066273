using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// Provides the user interaction needed to generate copies of model objects
	/// </summary>
	public interface IGenerateCopiesControl
	{
		/// <summary>
		/// Tells the user that there is nothing to copy
		/// </summary>
		void ReportNothingToCopy();

		/// <summary>
		/// Asks the user how the given objects and loads should be copied
		/// </summary>
		/// <param name="model"></param>
		/// <param name="loads"></param>
		/// <param name="loadsToOtherObjects"></param>
		/// <returns></returns>
		CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<Load> loads, bool loadsToOtherObjects);

		/// <summary>
		/// The load case currently active
		/// </summary>
		LoadCase ActiveLoadCase { get; }

		/// <summary>
		/// Asks the user to select items from the given list
		/// </summary>
		/// <param name="fullList"></param>
		/// <param name="selectionList"></param>
		/// <param name="listName"></param>
		/// <returns></returns>
		bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName);
	}
}
