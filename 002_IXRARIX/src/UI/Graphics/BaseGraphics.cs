using System;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// State every visual shares: the active view, the size of a screen pixel in model units and
	/// the notice that colour and size preferences changed.
	/// </summary>
	public static class BaseGraphics
	{
		/// <summary>
		/// Set by the graphics viewport whenever the window switches views.
		/// </summary>
		public static GraphicMode ActiveViewType { get; internal set; } = GraphicMode.Model;

		/// <summary>
		/// Model units covered by one device-independent pixel at the current zoom; 1 until a
		/// viewport has been laid out.
		/// </summary>
		public static double PixelSize { get; internal set; } = 1.0;

		/// <summary>
		/// Height in pixels of one line of graphic text.
		/// </summary>
		public static double SingleCharacterHeight => TextCanvas.FontSize * 1.3;

		public static event EventHandler PreferencesChangedEvent;

		internal static void RaisePreferencesChanged()
		{
			PreferencesChangedEvent?.Invoke(null, EventArgs.Empty);
		}
	}
}
