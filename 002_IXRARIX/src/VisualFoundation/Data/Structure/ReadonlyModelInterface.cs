using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Basic readonly interface to the model passed around te UI
    /// </summary>
    public interface IReadonlyModel
    {
        /// <summary>
        /// The mesh's collection of nodes
        /// </summary>
        IReadOnlyList<Node> Nodes { get; }

        /// <summary>
        /// All the nodes that are visible on the plan view.
        /// </summary>
        IEnumerable<Node> AllNodes { get; }

        /// <summary>
        /// Independent members
        /// </summary>
        IEnumerable<Member> AllMembers { get; }

        /// <summary>
        /// The walls in the model
        /// </summary>
        IReadOnlyList<Member> Walls { get; }

        /// <summary>
        /// The grade beams in the model
        /// </summary>
        IReadOnlyList<Member> GradeBeams { get; }

        /// <summary>
        /// Direct access to walls
        /// </summary>
        IReadOnlyList<CompoundWall> CompoundWalls { get; }

        /// <summary>
        /// The mesh's collection of plates
        /// </summary>
        IReadOnlyList<Plate> Plates { get; }

        /// <summary>
        /// The collection vertices
        /// </summary>
        IReadOnlyList<Vertex> Vertices { get; }

        /// <summary>
        /// The collection of foundation boundaries
        /// </summary>
        IReadOnlyList<Area> Areas { get; }

        /// <summary>
        /// The collection of piles in the model
        /// </summary>
        IReadOnlyList<Pile> Piles { get; }

        /// <summary>
        /// The collection of piers in the model
        /// </summary>
        IReadOnlyList<Pier> Piers { get; }

        /// <summary>
        /// All the objects in the model that can be selected
        /// </summary>
        IEnumerable<StructureObject> AllSelectableObjects { get; }

        /// <summary>
        /// Each object in the settings UI might have any number of options ranging from none to many.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> RenameOptions();

        /// <summary>
        /// Get the mesh
        /// </summary>
        MeshData Mesh { get; }

        /// <summary>
        /// At the supplied node, how many elements touch it.  Use most to  evaluate a profile I-Deal for mesh generation.
        /// </summary>
        /// <param name="pN"></param>
        /// <returns></returns>
        int ElementsAt(Node pN);

        /// <summary>
        /// Current overall model size in global x,y,z
        /// </summary>
        Point3D Size { get; }

        /// <summary>
        /// The extents of the model, or of the selected items only
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <returns></returns>
        Box3D BoundingBox(bool selectedItems);

        /// <summary>
        /// The model's gemoetric version of the center of mass
        /// </summary>
        Point3D GeometricCentroid { get; }

        /// <summary>
        /// The minimum coordinates in the model in x, y and z
        /// </summary>
        Point3D MinimumCoordinates { get; }

        /// <summary>
        /// The maximum coordinates in the model in x, y and z
        /// </summary>
        Point3D MaximumCoordinates { get; }

        /// <summary>
        /// When adding an object, the model type (with immediately derived) max index based on a prefix
        /// </summary>
        /// <param name="type"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        int MaxNameIndex(Type type, string prefix);

        /// <summary>
        /// The meshe results that have all of the information about node numbering.  The actual deflection and reaction results are a shared collection as part of Vertex.
        /// </summary>
        MemberMeshResult MemberMeshResults { get; }

        /// <summary>
        /// Concrete material
        /// </summary>
        Concrete Concrete { get; }

        /// <summary>
        /// Is this point inside of all boundaries, one boundary including holes
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        bool HasBoundaryAt(double x, double y);

        /// <summary>
        /// Is this point inside of at least one closed boundary
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="includeOnBoundary"></param>
        /// <returns></returns>
        bool HasABoundaryAt(IPoint3D pt, bool includeOnBoundary);

        /// <summary>
        /// Is this point inside of a hole
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        bool InAHole(IPoint3D pt);

        /// <summary>
        /// Find the area that is the core boundary at this point.  Do not read: Do not call with out knowing how to handle this.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        Area BoundaryAt(double x, double y);		

		/// <summary>
		/// The foundation that encompases the boundaries: what images are drawn on the whiteboard
		/// </summary>
		FoundationBoundary Foundation { get; }

        /// <summary>
        /// Gets a list of areas that a fully contained within the geometry of the area
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        IReadOnlyList<Area> AreasAt(IPoint3D pt);

        /// <summary>
        /// Find the min thickness protruding through the top of the slabs (includes all levels, supported or not) at x,y.  Meters or Feet.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        double Thickness(double x, double y);

        /// <summary>
        /// Find the minthickness protruding through the top of the slabs (includes all levels, supported or not) at pt.  Meters or Feet.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        double Thickness(IPoint3D pt);

        /// <summary>
        /// Find the minimum thickness protrudiung through the top of the slabs that are related to the grade beam or wall at member.  Meters or Feet.
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        double Thickness(ILine3D member);

        /// <summary>
        /// Find the smallest d throughout the relevant model bounary: bottom/top steel because of save/service/serviceability: requires Mimimum Reinforcement Ratio
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="bottomTension"></param>
        /// <returns></returns>
        double MinD(IPoint3D pt, bool bottomTension);

        /// <summary>
        /// Provides min reinforcement values at this point
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        SlabReinforcement Reinforcement(IPoint3D pt);

        /// <summary>
        /// Use the internal algorithm to create a polygon that when the area load is applied an least unity overlap will be calculated
        /// </summary>
        /// <param name="load"></param>
        /// <returns></returns>
        IEnumerable<IMeshArea> AreaLoadGeometryGenerator(AreaLoad load);

		/// <summary>
		/// Perform a variety of checks on model integrity.
		/// </summary>
		/// <returns>A list of problems preventing analysis</returns>
		IEnumerable<string> Problems();

		/// <summary>
		/// Perform a variety of checks on model integrity.
		/// </summary>
		/// <returns>A list of warning problems preventing meshing</returns>
		IEnumerable<string> Warnings(FoundationBoundary.OverlapThickness overlapThickness, FoundationBoundary.OverlapModulus overlapModulus);
	}

	/// <summary>
	/// Marker interface for a sequential collection of vertices
	/// </summary>
	public interface IVertexBoundary : IID, System.Collections.Generic.IEnumerable<Vertex>
    {
        /// <summary>
        /// Passing in holes as children will return false;
        /// </summary>
        bool CanHaveSides { get; }
    }
}
