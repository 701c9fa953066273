using System;
using System.Collections.Generic;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	/// <summary>
	/// Provides the report functionality.
	/// </summary>
	public interface IProgramTextReport : ITextReport
	{
		/// <summary>
		/// Shortcut to the reported project
		/// </summary>
		IReadOnlyProject Project { get; }

		/// <summary>
		/// Gets all or just the selected tables that were computed and will be shown on the report.
		/// </summary>
		/// <returns></returns>
		IReadOnlyList<IReportTable> GetGeneratedReportTables();

		/// <summary>
		/// Gets the concrete being used for the whole project
		/// </summary>
		Concrete Concrete { get; }

		/// <summary>
		/// Gets a sorted list of the grade beams
		/// </summary>
		IEnumerable<Member> GradeBeams { get; }

		/// <summary>
		/// Gets a list of the grade beam designs; may be the same size as GradeBeams but not nessasarily in the same order
		/// </summary>
		IEnumerable<DesignMember> DesignGradeBeams { get; }

		/// <summary>
		/// Gets a list of the walls defined in the model
		/// </summary>
		IEnumerable<Member> Walls { get; }

		/// <summary>
		/// Gets a list of the compound walls defined in the model
		/// </summary>
		IEnumerable<CompoundWall> CompoundWalls { get; }

		/// <summary>
		/// Gets a list of the plates created by the mesh generation
		/// </summary>
		IEnumerable<Plate> Plates { get; }

		/// <summary>
		/// Gets a list of the design plates
		/// </summary>
		IEnumerable<DesignPlate> DesignPlates { get; }

		/// <summary>
		/// Gets a list of the piles in the model
		/// </summary>
		IEnumerable<Pile> Piles { get; }

		/// <summary>
		/// Gets a list of the piers in the model
		/// </summary>
		IEnumerable<Pier> Columns { get; }

		/// <summary>
		/// Gets a list of the areas in the model
		/// </summary>
		IEnumerable<Area> Areas { get; }

		/// <summary>
		/// Gets a list of the vertices in the model
		/// </summary>
		IEnumerable<Vertex> Vertices { get; }

		/// <summary>
		/// Gets a list of all area loads assigned for the service load
		/// </summary>
		/// <param name="sc">Service load of interest</param>
		/// <returns></returns>
		IEnumerable<AreaLoad> AreaLoads(ServiceCase sc);

		/// <summary>
		/// Gets a list of all loads assigned to members for the service load
		/// </summary>
		/// <param name="sc">Service load of interest</param>
		/// <returns></returns>
		IEnumerable<MemberLoad> MemberLoads(ServiceCase sc);

		/// <summary>
		/// Gets a list of all loads assigned to nodes for the service load
		/// </summary>
		/// <param name="sc">Service load of interest</param>
		/// <returns></returns>
		IEnumerable<PierLoad> NodeLoads(ServiceCase sc);

		/// <summary>
		/// Gets a list of the pile designs in the model
		/// </summary>
		IEnumerable<DesignPile> DesignPiles { get; }

		/// <summary>
		/// Gets to list of the pier designs in the model
		/// </summary>
		IEnumerable<DesignPier> DesignPiers { get; }

		/// <summary>
		/// Gets to list of the service load cases in the project (load combinations are not included here)
		/// </summary>
		IEnumerable<ServiceCase> ServiceCases { get; }

		/// <summary>
		/// Gets to list of the factored load combinations in the project
		/// </summary>
		IEnumerable<FactoredCombination> FactoredCombinations { get; }

		/// <summary>
		/// Gets to list of the result cases in the project: the service load cases and factored combinations
		/// </summary>
		IReadOnlyList<ResultCase> ResultCases { get; }

		/// <summary>
		/// Indicates if the given case should be shown on the report tables
		/// </summary>
		/// <param name="tag">The case's tag number</param>
		/// <returns></returns>
		bool ShowResultCase(int tag);

		/// <summary>
		/// Indicates if the given case should be shown on the report tables
		/// </summary>
		/// <param name="resultCaseName">The case's name</param>
		/// <returns></returns>
		bool ShowResultCase(string resultCaseName);

		/// <summary>
		/// Gets the load case id per the matlab/c# conventions of making C characters valid in MATLAB
		/// </summary>
		/// <param name="rc">Case being reported</param>
		/// <returns></returns>
		string GetResultCaseID(ResultCase rc);

		/// <summary>
		/// Converts the given global reaction value to required project width reaction in the project units:i.e. kip/ft
		/// </summary>
		/// <param name="area">Global reaction in kip or kN</param>
		/// <returns></returns>
		double PerProjectWidth(double area);

		/// <summary>
		/// Forms a string indicating that the reaction is per project width
		/// </summary>
		/// <returns></returns>
		string ProjectWidthText();

		/// <summary>
		/// Determies if the given combinatin should use the bearing equation for the unit systen in use.
		/// </summary>
		/// <param name="type">Type of the particular load case</param>
		/// <returns></returns>
		bool EquationUsedForBearing(CombinationType type);

		/// <summary>
		/// Determies if the given combinatin should use the stability equation for the unit systen in use.
		/// </summary>
		/// <param name="type">Type of the particular load case</param>
		/// <returns></returns>
		bool EquationUsedForStability(CombinationType type);

		/// <summary>
		/// Gets a flag indicating whether filters are defined
		/// </summary>
		bool HasFilters { get; }
	}
}
