// Stand-in for the 3D renderer's sphere mesh: a latitude-longitude sphere as a WPF MeshGeometry3D.
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Ab3d.Meshes
{
	/// <summary>
	/// Segments divide the equator; half as many bands (at least 2) run from pole to pole, with Y
	/// as the polar axis.
	/// </summary>
	public class SphereMesh3D
	{
		public SphereMesh3D(Point3D centerPosition, double radius, int segments)
		{
			int around = Math.Max(3, segments);
			int bands = Math.Max(2, around / 2);
			var positions = new Point3DCollection();
			var normals = new Vector3DCollection();
			var indices = new Int32Collection();

			for (int i = 0; i <= bands; i++)
			{
				double theta = Math.PI * i / bands;
				for (int j = 0; j <= around; j++)
				{
					double phi = 2.0 * Math.PI * j / around;
					var n = new Vector3D(Math.Sin(theta) * Math.Cos(phi), Math.Cos(theta), Math.Sin(theta) * Math.Sin(phi));
					normals.Add(n);
					positions.Add(centerPosition + n * radius);
				}
			}

			// Counter-clockwise seen from outside; the triangles that would collapse at the poles
			// are left out.
			for (int i = 0; i < bands; i++)
			{
				for (int j = 0; j < around; j++)
				{
					int a = i * (around + 1) + j;
					int b = a + around + 1;
					if (i != 0)
					{
						indices.Add(a);
						indices.Add(a + 1);
						indices.Add(b);
					}
					if (i != bands - 1)
					{
						indices.Add(a + 1);
						indices.Add(b + 1);
						indices.Add(b);
					}
				}
			}

			Geometry = new MeshGeometry3D { Positions = positions, Normals = normals, TriangleIndices = indices };
		}

		public MeshGeometry3D Geometry { get; }
	}
}
