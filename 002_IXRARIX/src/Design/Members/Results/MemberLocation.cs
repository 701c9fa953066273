namespace IXRARIX.Design.Members.Results
{
	/// <summary>
	/// Where along a member a check was made: the offset from its start.
	/// </summary>
	public sealed class MemberLocation
	{
		public MemberLocation(double offset)
		{
			Offset = offset;
		}

		public double Offset { get; }
	}
}
