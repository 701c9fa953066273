namespace IXRARIX.Data
{
	/// <summary>
	/// What a project and its reports need of any data object. IsValid returns null when valid and
	/// otherwise the reason.
	/// </summary>
	public interface IBaseData
	{
		string Name { get; }
		bool IsSelected { get; }
		string IsValid();
		void PrivateProjectAssignment( IBaseData data );
	}
}
