namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// A place on a plate and the results of one case there.
	/// </summary>
	public sealed class CheckPoint
	{
		public CheckPoint(PlateDemands result, DemandLocation location)
		{
			Result = result;
			Location = location;
		}

		public PlateDemands Result { get; }

		public DemandLocation Location { get; }
	}
}
