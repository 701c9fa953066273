namespace IXRARIX.VisualFoundation.Data.Structure
{
	/// <summary>
	/// Used with EccentricTieBeam implementation
	/// </summary>
	public enum ETBeamOffset
    {
        /// <summary>
        /// Model is centered on the concrete
        /// </summary>
        CenteredOnConcreteModel,
        /// <summary>
        /// Model has dropbelow concrete
        /// </summary>
        DropppedBelowConcreteModel,
        /// <summary>
        /// Model has reveal above concrete
        /// </summary>
        RaisedAboveConcreteModel
    }

    /// <summary>
    /// Used with NodeGroupAction
    /// </summary>
    public enum ETVertexLocation
    {
        /// <summary>
        /// Inside the boundary, where loads can be assigned
        /// </summary>
        Interior,
        /// <summary>
        /// On an exterior edge
        /// </summary>
        Edge,
        /// <summary>
        /// A foundation corner
        /// </summary>
        Corner,
        /// <summary>
        /// Outside any boundary's area, where it holds no relevance to the model.
        /// </summary>
        Outside_Boundary
    }

    /// <summary>
    /// Describes the source of a Member, either the user defined a GradeBeam or a Wall
    /// </summary>
    public enum MemberSource { GradeBeam, Wall }

    /// <summary>
    /// Describes a pier's cross section
    /// </summary>
    public enum PierShape
    {
        /// <summary>
        /// Square cross section
        /// </summary>
        Square,

        /// <summary>
        /// Rectangular cross section
        /// </summary>
		Rectangle,

        /// <summary>
        /// Circular cross section
        /// </summary>
        Circle,

        /// <summary>
        /// Octagonal cross section
        /// </summary>
        Octagon
	}

    /// <summary>
    /// Describes a pile's capacity
    /// </summary>
	public enum PileCapacity
    {
        /// <summary>
        /// Tension and compression is supported
        /// </summary>
        TensionAndCompression,

        /// <summary>
        /// Tension only is supported
        /// </summary>
        TensionOnly,

        /// <summary>
        /// Compression only is supported
        /// </summary>
        CompressionOnly
    }

    /// <summary>
    /// Describes the type of endpoint of a Member
    /// </summary>
    public enum PointType
    {
        /// <summary>
        /// Created on the mesh, shared by elements
        /// </summary>
        Node,
        /// <summary>
        /// Not yet meshed, offered by the user
        /// </summary>
        SpecifiedPoint
    }
}
