namespace IXRARIX.VisualFoundation.Controls
{
	/// <summary>
	/// Describes the kind of a status entry
	/// </summary>
	public enum StatusType
	{
		/// <summary>
		/// No problem
		/// </summary>
		Okay,

		/// <summary>
		/// A warning
		/// </summary>
		Warning,

		/// <summary>
		/// A failure
		/// </summary>
		Failure,

		/// <summary>
		/// A separator between entries
		/// </summary>
		Seperator
	}
}
