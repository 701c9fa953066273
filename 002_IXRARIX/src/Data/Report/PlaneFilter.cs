namespace IXRARIX.Data.Report
{
	/// <summary>
	/// This enum specifies which XY-plane from the mid-plane, the top, or bottom face of a plate, should
	/// its data be shown.
	/// </summary>
	public enum PlaneFilter
	{
		/// <summary>
		/// Show data on the mid-plane
		/// </summary>
		MidPlane,

		/// <summary>
		/// Show data on the top face
		/// </summary>
		TopFace,

		/// <summary>
		/// Show data on the bottom face
		/// </summary>
		BottomFace,

		/// <summary>
		/// Show data on all planes
		/// </summary>
		AllPlanes
	}
}
