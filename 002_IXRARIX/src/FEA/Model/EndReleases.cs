namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// Which end forces of a member are released; None ties both ends rigidly to their nodes.
	/// </summary>
	public enum EndReleases
	{
		None
	}
}
