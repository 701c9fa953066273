namespace IXRARIX.UI.Filters
{
	/// <summary>
	/// What the graphics read from whichever view filter governs a visual.
	/// </summary>
	public interface IBaseFilter
	{
		GraphicQuality DrawingQuality { get; }
		ColorMode ColorMode { get; }

		/// <summary>
		/// Selected objects stand out and the rest are drawn faintly.
		/// </summary>
		bool HighLightViewMode { get; }
	}
}
