namespace IXRARIX.Data.Load
{
	/// <summary>
	/// The seismic design category of ASCE 7 (Section 11.6). Stored in files by value.
	/// </summary>
	public enum SeismicDesignCategory
	{
		A,
		B,
		C,
		D,
		E,
		F,
	}
}
