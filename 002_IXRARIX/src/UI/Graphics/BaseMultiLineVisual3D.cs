using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Separate line segments drawn at a fixed thickness in screen pixels: Positions holds the
	/// segments' end points in pairs. Each segment is a thin square prism, rebuilt whenever the
	/// zoom changes the size of a pixel.
	/// </summary>
	public class BaseMultiLineVisual3D : ModelVisual3D
	{
		private readonly BaseVisual3D mOwner;
		private Point3DCollection mPositions;
		private double mLineThickness = 1.0;
		private Color mLineColor = Colors.Black;
		private bool mIsVisible = true;
		private double mBuiltPixelSize;

		public BaseMultiLineVisual3D(BaseVisual3D owner)
		{
			mOwner = owner;
		}

		/// <summary>
		/// The visual the lines belong to; hit tests on the lines find it.
		/// </summary>
		public BaseVisual3D Owner => mOwner;

		public double LineThickness
		{
			get { return mLineThickness; }
			set { mLineThickness = value; Rebuild(); }
		}

		public Color LineColor
		{
			get { return mLineColor; }
			set { mLineColor = value; Rebuild(); }
		}

		public Point3DCollection Positions
		{
			get { return mPositions; }
			set { mPositions = value; Rebuild(); }
		}

		public bool IsVisible
		{
			get { return mIsVisible; }
			set { mIsVisible = value; Rebuild(); }
		}

		/// <summary>
		/// Rebuilds the prisms when the pixel size has changed since they were made.
		/// </summary>
		public void UpdatePixelSize()
		{
			if (mBuiltPixelSize != BaseGraphics.PixelSize)
				Rebuild();
		}

		private void Rebuild()
		{
			mBuiltPixelSize = BaseGraphics.PixelSize;
			if (!mIsVisible || mPositions == null || mPositions.Count < 2)
			{
				Content = null;
				return;
			}

			double width = mLineThickness * BaseGraphics.PixelSize;
			var mesh = new MeshGeometry3D();
			for (int i = 0; i + 1 < mPositions.Count; i += 2)
				BaseVisual3D.MergeMeshGeometries(BaseVisual3D.Line(mPositions[i], mPositions[i + 1], width, 4, false, false), ref mesh);
			mesh.Freeze();

			var brush = new SolidColorBrush(mLineColor);
			var material = new MaterialGroup();
			material.Children.Add(new DiffuseMaterial(brush));
			material.Children.Add(new EmissiveMaterial(brush));
			material.Freeze();
			Content = new GeometryModel3D(mesh, material) { BackMaterial = material };
		}
	}
}
