namespace IXRARIX.Data.TwoD
{
	/// <summary>
	/// A project whose data the engineering steps work on.
	/// </summary>
	public interface IProject
	{
	}
}
