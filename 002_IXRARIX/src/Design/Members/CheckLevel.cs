namespace IXRARIX.Design.Members
{
	/// <summary>
	/// How much of a member's design is checked and kept. Stored in files by value.
	/// </summary>
	public enum CheckLevel
	{
		/// <summary>Stop at the first limit state that fails.</summary>
		ToFailure,
		/// <summary>Check every limit state and keep its controlling location and case.</summary>
		EachLimitState,
		/// <summary>Keep every check at every location for every case.</summary>
		All
	}
}
