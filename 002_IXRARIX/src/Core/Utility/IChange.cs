namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// One edit of a project, collecting what it adds, changes and removes.
	/// </summary>
	public interface IChange
	{
		/// <summary>
		/// Records the object as removed by the edit.
		/// </summary>
		void Remove(object item);

		/// <summary>
		/// True when the edit failed; ErrorMsg then says why.
		/// </summary>
		bool HasError { get; }

		string ErrorMsg { get; }
	}
}
