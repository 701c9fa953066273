namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// An object with a project-wide ID, by which files refer to it.
	/// </summary>
	public interface IID
	{
		int ID { get; }
	}
}
