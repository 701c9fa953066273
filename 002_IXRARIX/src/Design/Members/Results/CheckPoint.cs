using IXRARIX.Design.Demands;

namespace IXRARIX.Design.Members.Results
{
	/// <summary>
	/// The result case and the place along the member that a check was made for.
	/// </summary>
	public sealed class CheckPoint
	{
		public CheckPoint(DemandParent parent, MemberLocation location)
		{
			Parent = parent;
			Location = location;
		}

		public DemandParent Parent { get; }

		public MemberLocation Location { get; }
	}
}
