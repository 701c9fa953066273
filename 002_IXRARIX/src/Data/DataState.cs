namespace IXRARIX.Data
{
	/// <summary>
	/// What a change notification says about its source.
	/// </summary>
	public enum DataState
	{
		Unchanged,
		Modified,
		NeedsDelete,
		Invalid
	}
}
