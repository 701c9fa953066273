using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	public partial class ClipboardGraphics
	{
		/// <summary>
		/// Holds no image of its own; CloneDefault makes its copies by this form.
		/// </summary>
		public ClipboardGraphics()
			: base("Clipboard Graphics", TableGroup.Graphic)
		{
		}
	}
}
