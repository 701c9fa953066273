using System.Collections.Generic;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// Read-only access to the project
	/// </summary>
	public interface IReadOnlyProject
	{
		/// <summary>
		/// The grade beams in the project
		/// </summary>
		IReadOnlyList<Member> GradeBeams { get; }

		/// <summary>
		/// The walls in the project
		/// </summary>
		IReadOnlyList<Member> Walls { get; }

		/// <summary>
		/// The compound walls in the project
		/// </summary>
		IReadOnlyList<CompoundWall> CompoundWalls { get; }

		/// <summary>
		/// Template for the next grade beam
		/// </summary>
		Member NextGradeBeamTemplate { get; }

		/// <summary>
		/// Template for the next wall
		/// </summary>
		Member NextWallTemplate { get; }

		/// <summary>
		/// Template for the next compound wall
		/// </summary>
		CompoundWall NextCompoundWallTemplate { get; }

		/// <summary>
		/// Template for the next area
		/// </summary>
		Area NextAreaTemplate { get; }

		/// <summary>
		/// The areas in the project
		/// </summary>
		IReadOnlyList<Area> Areas { get; }

		/// <summary>
		/// The vertices in the project
		/// </summary>
		IReadOnlyList<Vertex> Vertices { get; }

		/// <summary>
		/// The piles in the project
		/// </summary>
		IEnumerable<Pile> Piles { get; }

		/// <summary>
		/// The piers in the project
		/// </summary>
		IReadOnlyList<Pier> Piers { get; }

		/// <summary>
		/// The stability results
		/// </summary>
		IEnumerable<IStabilityItem> Stability { get; }

		/// <summary>
		/// Current overall model size
		/// </summary>
		Point3D Size { get; }

		/// <summary>
		/// The extents of the model, or of the selected items only
		/// </summary>
		/// <param name="selectedItems"></param>
		/// <returns></returns>
		Box3D BoundingBox(bool selectedItems);

		/// <summary>
		/// The notes in the project
		/// </summary>
		IEnumerable<StickeyNote> Notes { get; }

		/// <summary>
		/// The loads in the project
		/// </summary>
		IEnumerable<Load> Loads { get; }

		/// <summary>
		/// All model objects that can be selected
		/// </summary>
		IEnumerable<StructureObject> AllSelectableModelObjects { get; }

		/// <summary>
		/// The selected model objects
		/// </summary>
		IEnumerable<StructureObject> SelectedModelObjects { get; }

		/// <summary>
		/// All result objects that can be selected
		/// </summary>
		IEnumerable<Result> AllSelectableResultObjects { get; }

		/// <summary>
		/// The selected result objects
		/// </summary>
		IEnumerable<Result> SelectedResultObjects { get; }

		/// <summary>
		/// The selected loads
		/// </summary>
		IEnumerable<Load> SelectedLoads { get; }

		/// <summary>
		/// All selected items
		/// </summary>
		IEnumerable<IXRARIX.Data.BaseData> SelectedItems { get; }

		/// <summary>
		/// All items that can be selected
		/// </summary>
		IEnumerable<IXRARIX.Data.BaseData> AllSelectableObjects { get; }

		/// <summary>
		/// Whether the selected items lie in one plane
		/// </summary>
		bool SelectedItemsAreInAPlane { get; }

		/// <summary>
		/// The load manager
		/// </summary>
		IReadonlyLoadManager LoadManager { get; }

		/// <summary>
		/// The service load cases
		/// </summary>
		IReadOnlyList<ServiceCase> ServiceCases { get; }

		/// <summary>
		/// Gets the next available case name for the given type
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		string NextCaseName<T>() where T : IXRARIX.Data.BaseData;

		/// <summary>
		/// The analysis criteria
		/// </summary>
		Criteria Criteria { get; }

		/// <summary>
		/// Whether one layer is used
		/// </summary>
		bool UseOneLayer { get; }

		/// <summary>
		/// The mesh
		/// </summary>
		MeshData Mesh { get; }

		/// <summary>
		/// The member mesh results
		/// </summary>
		MemberMeshResult MemberMeshResults { get; }

		/// <summary>
		/// The result cases
		/// </summary>
		IReadOnlyList<ResultCase> Results { get; }

		/// <summary>
		/// Finds the case the given result belongs to
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		ResultCase FindCase(Result result);

		/// <summary>
		/// Whether the project can be analyzed
		/// </summary>
		bool CanAnalyze { get; }

		/// <summary>
		/// Whether the project can be exported to VA
		/// </summary>
		bool CanExportToVA { get; }

		/// <summary>
		/// The design
		/// </summary>
		IReadOnlyDesignProject Design { get; }

		/// <summary>
		/// The model
		/// </summary>
		IReadonlyModel Model { get; }

		/// <summary>
		/// Whether a boundary exists at the point
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		bool HasBoundaryAt(double x, double y);

		/// <summary>
		/// The boundary at the point
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		Area BoundaryAt(double x, double y);

		/// <summary>
		/// All boundaries at the point
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		IEnumerable<Area> BoundariesAt(double x, double y);

		/// <summary>
		/// The progress of the project's tasks
		/// </summary>
		IEventTaskProgress Progress { get; }

		/// <summary>
		/// Meshing task information
		/// </summary>
		TaskInfo MeshingInfo { get; }

		/// <summary>
		/// Member meshing task information
		/// </summary>
		TaskInfo MemberMeshInfo { get; }

		/// <summary>
		/// Load generation task information
		/// </summary>
		TaskInfo LoadGenerationInfo { get; }

		/// <summary>
		/// Stability task information
		/// </summary>
		TaskInfo StabilityInfo { get; }

		/// <summary>
		/// Analysis task information
		/// </summary>
		TaskInfo AnalysisInfo { get; }

		/// <summary>
		/// Design task information
		/// </summary>
		TaskInfo DesignInfo { get; }

		/// <summary>
		/// The column lines
		/// </summary>
		ColumnLines ColumnLines { get; }

		/// <summary>
		/// Updates the column lines
		/// </summary>
		void UpdateColumnLines();

		/// <summary>
		/// Checks the model and collects problems and warnings
		/// </summary>
		/// <param name="listOfMessages"></param>
		/// <param name="warningMessages"></param>
		/// <returns></returns>
		bool IsModelFreeFromProblems(List<string> listOfMessages, List<string> warningMessages);

		/// <summary>
		/// Whether the design is done
		/// </summary>
		bool IsDesignDone { get; }

		/// <summary>
		/// Writes base plate input for the given columns
		/// </summary>
		/// <param name="xmlInputFileName"></param>
		/// <param name="columns"></param>
		/// <returns></returns>
		bool BasePlateXML(string xmlInputFileName, IEnumerable<Pier> columns);

		/// <summary>
		/// Gets the named points
		/// </summary>
		/// <returns></returns>
		IReadOnlyList<NamedPoint> GetNamedPoints();
	}
}
