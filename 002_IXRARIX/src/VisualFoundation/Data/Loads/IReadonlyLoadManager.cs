using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Loads
{
	/// <summary>
	/// Read-only access to the loads of the project
	/// </summary>
	public interface IReadonlyLoadManager
	{
		/// <summary>
		/// The names of the building codes
		/// </summary>
		IEnumerable<string> BuildingCodeNames { get; }

		/// <summary>
		/// Whether the given code is enabled
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		bool IsCodeEnabled(string code);

		/// <summary>
		/// The service load cases
		/// </summary>
		IReadOnlyList<ServiceCase> ServiceCases { get; }

		/// <summary>
		/// The factored load combinations
		/// </summary>
		IEnumerable<FactoredCombination> FactoredCombinations { get; }

		/// <summary>
		/// All loads
		/// </summary>
		IEnumerable<Load> AllLoads { get; }

		/// <summary>
		/// Checks the loads for problems
		/// </summary>
		/// <returns></returns>
		IEnumerable<string> Problems();
	}
}
