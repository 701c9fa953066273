using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// How the program's 3D views are rendered. The renderer here is WPF's own, so the only
	/// choice is between the graphics card and software rendering: software is used when the
	/// card offers no hardware acceleration (render tier 0), or when the environment variable
	/// IXRARIX_SOFTWARE_RENDERING is set to 1 or true (for machines whose drivers draw badly).
	/// </summary>
	public static class GraphicsCardSettings
	{
		private const string cSoftwareVariable = "IXRARIX_SOFTWARE_RENDERING";

		/// <summary>
		/// True when the views are drawn in software.
		/// </summary>
		public static bool SoftwareRendering { get; private set; }

		/// <summary>
		/// The render tier WPF reports: 0 none, 1 partial, 2 full hardware acceleration.
		/// </summary>
		public static int RenderTier => RenderCapability.Tier >> 16;

		/// <summary>
		/// Chooses the rendering for the process; the main window calls it before it builds its
		/// content. The window's own render mode follows once its handle exists.
		/// </summary>
		public static void InitializeSettings(Window window)
		{
			string asked = Environment.GetEnvironmentVariable(cSoftwareVariable);
			bool forced = asked != null && (asked.Trim() == "1" || asked.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
			SoftwareRendering = forced || RenderTier == 0;
			RenderOptions.ProcessRenderMode = SoftwareRendering ? RenderMode.SoftwareOnly : RenderMode.Default;

			if (window == null)
				return;
			window.SourceInitialized += (s, e) =>
			{
				if (PresentationSource.FromVisual(window) is HwndSource source && source.CompositionTarget != null)
					source.CompositionTarget.RenderMode = SoftwareRendering ? RenderMode.SoftwareOnly : RenderMode.Default;
			};
		}
	}
}
