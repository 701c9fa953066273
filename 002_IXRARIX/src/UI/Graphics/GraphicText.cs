using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A label a visual asks the text canvas to draw: one or more lines centred on a model point,
	/// written along Vector when one is given.
	/// </summary>
	public class GraphicText
	{
		/// <summary>
		/// A field, so callers can lift a label with Location3D.Z += ...
		/// </summary>
		public Point3D Location3D;

		public string[] Paragraph = new string[0];

		/// <summary>
		/// Model direction the text runs along; null writes it horizontally on screen.
		/// </summary>
		public IVector3D Vector;

		/// <summary>
		/// Extra model distance between the lines, on top of the font's own line height.
		/// </summary>
		public double LineSpacing;

		public bool HasText => Paragraph != null && Paragraph.Length > 0;
	}
}
