using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using System.Threading.Tasks;

namespace IXRARIX.VisualFoundation.Management
{
	/// <summary>
	/// Provides an interface used to receive callbacks when a script requests an interaction with the user
	/// </summary>
	public interface IScriptUI
	{
		/// <summary>
		/// Asks the UI to bring a particular object into view
		/// </summary>
		/// <param name="data"></param>
		void ZoomToObject(IXRARIX.Data.BaseData data);

		/// <summary>
		/// Asks the user to pick a concrete material
		/// </summary>
		/// <returns></returns>
		string PickConcrete();

		/// <summary>
		/// Asks th user to pick a material
		/// </summary>
		/// <returns></returns>
		string PickMaterial();

		/// <summary>
		/// Asks the user to pick a database section
		/// </summary>
		/// <returns></returns>
		string PickDatabaseSection();

		/// <summary>
		/// Asks the user to pic a parametric section
		/// </summary>
		/// <returns></returns>
		string PickParametricSection();

		/// <summary>
		/// Asks for the currently visible load case
		/// </summary>
		/// <returns></returns>
		LoadCase VisibleCase();

		/// <summary>
		/// Asks for the status of the given item title - or 404 for 'not found'
		/// </summary>
		/// <returns></returns>
		int GetStatus(string itemTitle);

		/// <summary>
		/// Makes the report for VS and returns the file
		/// </summary>
		/// <returns></returns>
		string ExportReport(string path);

		/// <summary>
		/// Retreives the current placeholder (chart) content
		/// </summary>
		/// <returns></returns>
		IXRARIX.VisualFoundation.Data.Reporting.GraphicTable GetCurrentGraphic(string title);

		/// <summary>
		/// Asks the UI to change the result case and wait for all result-based graphics to be refreshed.
		/// </summary>
		Task SetVisRC(ResultCase rc);
	}
}
