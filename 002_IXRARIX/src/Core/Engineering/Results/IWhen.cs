namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Tells when (in which load case or state) a result value arises.
	/// </summary>
	public interface IWhen
	{
		string Description { get; }
	}
}
