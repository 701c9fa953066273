namespace IXRARIX.Data.Load
{
	/// <summary>
	/// A service load case as the building-code combinations and the case lists see it.
	/// </summary>
	public interface IServiceCase
	{
		string Name { get; }

		LoadSource LoadSource { get; }

		string LoadSourceName { get; }

		/// <summary>A line describing the case's loads, for lists.</summary>
		string Information { get; }

		bool IncludeInBuildingCodes { get; }

		/// <summary>
		/// 0 for a case that is always applied; cases that share a nonzero pattern are applied
		/// together, in combinations of their own.
		/// </summary>
		int LoadPattern { get; }

		/// <summary>True when the case holds no load; building codes then leave it out.</summary>
		bool IsEmpty { get; }
	}
}
