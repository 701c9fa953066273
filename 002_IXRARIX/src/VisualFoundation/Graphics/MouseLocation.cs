using System.Windows;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// The model point under the mouse; each new location is shown in the status bar.
	/// </summary>
	public class MouseLocation
	{
		private readonly IInputElement mSource;

		public MouseLocation(IInputElement source)
		{
			mSource = source;
		}

		public Point3D Location { get; private set; }

		public void SetLocation(Point3D p)
		{
			Location = p;
			string text = "X = " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, p.X) + ", Y = " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, p.Y);
			if (UICommands.MouseLocationChanged.CanExecute(text, mSource))
				UICommands.MouseLocationChanged.Execute(text, mSource);
		}
	}
}
