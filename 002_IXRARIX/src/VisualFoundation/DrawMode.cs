namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// What is the current drawing mode for the selection tool
    /// </summary>
    public enum DrawMode
    {
        /// <summary>
        /// Not to draw anything
        /// </summary>
        DRAW_NOTHING,

        /// <summary>
        /// Draw grade beams
        /// </summary>
        DRAW_GRADEBEAMS,

		/// <summary>
		/// Draw walls
		/// </summary>
		DRAW_WALLS,

		/// <summary>
		/// Draw rectangular walls
		/// </summary>
		DRAW_RECTANGULAR_WALLS,

		/// <summary>
		/// Drae circular walls
		/// </summary>
		DRAW_CIRCULAR_WALLS,

		/// <summary>
		/// Draw areas
		/// </summary>
		DRAW_AREAS,

		/// <summary>
		/// Place piles
		/// </summary>
		PLACE_PILES,

        /// <summary>
        /// Place Piers
        /// </summary>
        PLACE_PIERS,

		/// <summary>
		/// Draw rectangular foundation boundary
		/// </summary>
		DRAW_RECTANGLE_BOUNDARY,

		/// <summary>
		/// Draw circular foundation boundary
		/// </summary>
		DRAW_CIRCLE_BOUNDARY,

		/// <summary>
		/// Draw polygonal foundation boundary
		/// </summary>
		DRAW_POLYGON_BOUNDARY,

		/// <summary>
		/// Draw rectangular load
		/// </summary>
		DRAW_RECTANGLE_LOAD,

		/// <summary>
		/// Draw circular load
		/// </summary>
		DRAW_CIRCLE_LOAD,

		/// <summary>
		/// Draw tube load
		/// </summary>
		DRAW_TUBE_LOAD,

		/// <summary>
		/// Draw ring load
		/// </summary>
		DRAW_RING_LOAD
	}
}
