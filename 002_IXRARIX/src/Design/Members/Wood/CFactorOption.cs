namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// How a design group uses an adjustment factor. Stored by value.
	/// </summary>
	public enum CFactorOption
	{
		Calculate,
		Ignore,
		Override
	}
}
