namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Where a section's dimensions come from: entered parameters or a row of the shape database.
	/// </summary>
	public enum ShapeSource
	{
		Parametric,
		Database
	}
}
