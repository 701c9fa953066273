namespace IXRARIX.Data
{
	/// <summary>
	/// The graphic that shows a data object; the graphics layer sets it through BaseData.SetVisual.
	/// </summary>
	public interface IDataVisual
	{
		bool CurrentlyVisible { get; }
		void Update();
	}
}
