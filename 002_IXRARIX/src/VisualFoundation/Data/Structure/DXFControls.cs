using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using static IXRARIX.Core.Utility.DXFSupport;

namespace IXRARIX.VisualFoundation.Data.Structure
{
	/// <summary>
	/// Provides controls for the flow of DXF exporting
	/// </summary>
	public interface IDXFExportControl
	{
		/// <summary>
		/// Reports that there are items selected
		/// </summary>
		/// <param name="piers"></param>
		/// <param name="piles"></param>
		/// <param name="vertices"></param>
		/// <param name="gradeBeams"></param>
		/// <param name="walls"></param>
		/// <param name="areas"></param>
		/// <param name="selColumns"></param>
		/// <param name="selPiles"></param>
		/// <param name="selVertices"></param>
		/// <param name="selGradeBeams"></param>
		/// <param name="selWalls"></param>
		/// <param name="selAreas"></param>
		void SetInitialCounts(
			Int32 piers,
			Int32 piles,
			Int32 vertices,
			Int32 gradeBeams,
			Int32 walls,
			Int32 areas,
			Int32 selColumns,
			Int32 selPiles,
			Int32 selVertices,
			Int32 selGradeBeams,
			Int32 selWalls,
			Int32 selAreas);

		/// <summary>
		/// Asks user for input. 
		/// </summary>
		/// <returns></returns>
		Boolean CollectInput();

		/// <summary>
		/// User wants to export selected items
		/// </summary>
		Boolean UseSelectedItems { get; }

		/// <summary>
		/// User wants to export piers
		/// </summary>
		Boolean ExportPiers { get; }

		/// <summary>
		/// User wants to export piles
		/// </summary>
		Boolean ExportPiles { get; }

		/// <summary>
		/// User wants to export vertices
		/// </summary>
		Boolean ExportVertices { get; }

		/// <summary>
		/// User wants to export grade beams
		/// </summary>
		Boolean ExportGradeBeams { get; }

		/// <summary>
		/// User wants to export walls
		/// </summary>
		Boolean ExportWalls { get; }

		/// <summary>
		/// User wants to export areas
		/// </summary>
		Boolean ExportAreas { get; }

		/// <summary>
		/// DXF Layer for Piers
		/// </summary>
		String PierLayer { get; }

		/// <summary>
		/// DXF Layer for Piles
		/// </summary>
		String PileLayer { get; }

		/// <summary>
		/// DXF Layer for Vertices
		/// </summary>
		String VertexLayer { get; }

		/// <summary>
		/// DXF Layer or grade beams
		/// </summary>
		String GradeBeamLayer { get; }

		/// <summary>
		/// DXF Layer for walls
		/// </summary>
		String WallLayer { get; }

		/// <summary>
		/// DXF Layer for areas
		/// </summary>
		String AreaLayer { get; }

		/// <summary>
		/// Factor to convert length units
		/// </summary>
		Double UnitFactor { get; }

		/// <summary>
		/// Export in a coordinate system with Z up and Y into the screen
		/// </summary>
		Boolean SwapYandZ { get; }
	}

	/// <summary>
	/// Provides controls for the flow of DXF importing
	/// </summary>
	public interface IDXFImportControl
	{
		/// <summary>
		/// Provide the UI with options of type of data that may be imported
		/// </summary>
		/// <param name="information">The list of matching files</param>
		/// <param name="minPoint">The minimum coordinate found in the model to be imported</param>
		/// <param name="maxPoint">The maximum coordinate found in the model to be imported</param>
		void SetInitialCounts(IReadOnlyList<CadFileInformation> information, IPoint3D minPoint, IPoint3D maxPoint);

		/// <summary>
		/// The control should ask the user to pick options
		/// </summary>
		/// <returns></returns>
		Boolean CollectInput();

		/// <summary>
		/// Current: Import pier positions
		/// </summary>
		Boolean ImporPierPoints { get; }

		/// <summary>
		/// Current: Import pile positions
		/// </summary>
		Boolean ImportPilePoints { get; }

		/// <summary>
		/// Current: Import vertex positions
		/// </summary>
		Boolean ImportVertices { get; }

		/// <summary>
		/// Current: Import wall lines
		/// </summary>
		Boolean ImportWallLines { get; }

		/// <summary>
		/// Current: Import grade beam lines
		/// </summary>
		Boolean ImportGradeBeamLines { get; }

		/// <summary>
		/// Plan: Currently polyline arcs are ignored
		/// </summary>
		Boolean ImportWallArcs { get; }

		/// <summary>
		/// Plan: Currently polyline arcs are ignored
		/// </summary>
		Boolean ImportGradeBeamArcs { get; }

		/// <summary>
		/// Plan: Interpret as Areas import
		/// </summary>
		Boolean ImportSlabPolylines { get; }

		/// <summary>
		/// Plan: Interpret as circular Areas import
		/// </summary>
		Boolean ImportSlabCircles { get; }

		/// <summary>
		/// Plan: Interpret as elliptical Areas import
		/// </summary>
		Boolean ImportSlabEllipse { get; }

		/// <summary>
		/// Plan: Interpret as solid hatches as holes
		/// </summary>
		Boolean ImportSlabSolids { get; }

		/// <summary>
		/// The user may select which layer is the boundary, but boundary is always one
		/// </summary>
		List<string> ImportLayers { get; }

		/// <summary>
		/// Import Layers need to be honored
		/// </summary>
		Boolean UserLayerNames { get; }

		/// <summary>
		/// Find crossings of grade beams and/or walls and introduce nodes at them
		/// </summary>
		Boolean ConnectCrossings { get; }

		/// <summary>
		/// Provide too many line segments (from room to circle); the user can have higher performance
		/// </summary>
		Int32 ArcCircleSegments { get; }

		/// <summary>
		/// Imports will likely be in inches
		/// </summary>
		Double UnitFactor { get; }

		/// <summary>
		/// If the movement of the poijnt if not wanted
		/// </summary>
		Boolean SwapYandZ { get; }

		/// <summary>
		/// When sucessfully importing, please apply these section/material properties
		/// </summary>
		Pier PointPier { get; }

		/// <summary>
		/// When sucessfully importing, please apply these section/material properties
		/// </summary>
		Pile PointPile { get; }

		/// <summary>
		/// When sucessfully importing, please apply these section/material properties
		/// </summary>
		Member Wall { get; }

		/// <summary>
		/// When sucessfully importing, please apply these section/material properties
		/// </summary>
		Member GradeBeam { get; }

		/// <summary>
		/// When sucessfully importing, please apply these section/material properties
		/// </summary>
		Area Slab { get; }

		/// <summary>
		/// When sucessfully importing, please use this as the insertion point.
		/// </summary>
		IPoint3D InsertionPoint { get; }
	}
}
