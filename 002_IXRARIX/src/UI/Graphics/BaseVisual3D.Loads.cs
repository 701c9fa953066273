using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// Load arrows and their labels.
	/// </summary>
	public abstract partial class BaseVisual3D
	{
		/// <summary>
		/// How many arrows a line load of loadLength shows when each arrow is loadArrowLength
		/// long: at most maximumLoadArrowCount, about one arrow length apart, never fewer than 2.
		/// </summary>
		public virtual int loadArrowCount(double loadLength, double loadArrowLength)
		{
			int count = maximumLoadArrowCount;
			if (loadArrowLength > 0.0 && loadLength / count < loadArrowLength)
				count = (int)(loadLength / loadArrowLength + 0.5);
			return Math.Max(2, count);
		}

		/// <summary>
		/// The global direction of a degree of freedom, turned round for a negative value.
		/// </summary>
		protected Vector3D GetVector(GlobalDOF dof, double value)
		{
			Vector3D v;
			switch (dof)
			{
				case GlobalDOF.DX:
				case GlobalDOF.RX:
					v = new Vector3D(1, 0, 0);
					break;
				case GlobalDOF.DY:
				case GlobalDOF.RY:
					v = new Vector3D(0, 1, 0);
					break;
				default:
					v = new Vector3D(0, 0, 1);
					break;
			}
			return value < 0.0 ? -v : v;
		}

		/// <summary>
		/// The label of a force arrow, placed at the arrow's far end: "title: value".
		/// </summary>
		protected GraphicText GetArrowText(Vector3D vector, Point3D location, int pixelLength, double value, string title, ETUnit unit)
		{
			Vector3D v = vector;
			if (v.Length > 0.0)
				v.Normalize();
			return new GraphicText
			{
				Location3D = location + v * (pixelLength * BaseGraphics.PixelSize),
				Paragraph = new[] { title + ": " + Unit.show(unit, value) },
				Vector = null
			};
		}

		/// <summary>
		/// The label of a moment arc about the degree of freedom's axis, placed beside the arc.
		/// </summary>
		protected GraphicText GetArcText(GlobalDOF dof, Point3D location, int pixelLength, double value, string title, ETUnit unit)
		{
			Vector3D axis = GetVector(dof, 1.0);
			Vector3D side = Vector3D.CrossProduct(axis, new Vector3D(0, 0, 1));
			if (side.Length < 1e-9)
				side = new Vector3D(1, 0, 0);
			side.Normalize();
			return new GraphicText
			{
				Location3D = location + side * (pixelLength * BaseGraphics.PixelSize / 2.0),
				Paragraph = new[] { title + ": " + Unit.show(unit, value) }
			};
		}

		/// <summary>
		/// Arrows spread evenly along the line from start to end, all along direction (turned
		/// round when negative); a moment load gets arcs about direction. With DrawLoadsAway the
		/// arrows end at the line, otherwise they start from it. pixelSized arrows are
		/// loadArrowPixelLength pixels long at every zoom, others that many model units, times
		/// scale. withTailLine joins the free ends. A null material uses the visual's own.
		/// </summary>
		protected void CreateUniformLineLoad(Point3D start, Point3D end, bool withTailLine, bool negative, Vector3D direction, ref Model3DGroup group, double scale, bool isRotation, Material material, bool pixelSized)
		{
			group ??= new Model3DGroup();
			Material m = material ?? Material;
			Vector3D dir = direction;
			if (dir.Length < 1e-12)
				return;
			dir.Normalize();
			if (negative)
				dir = -dir;

			double unit = pixelSized ? BaseGraphics.PixelSize : 1.0;
			double arrowLength = loadArrowPixelLength * scale;
			double loadLength = (end - start).Length;
			int count = loadArrowCount(loadLength, arrowLength * unit);
			bool away = DrawLoadsAway && !isRotation;

			MeshGeometry3D arrow = isRotation
				? ArcArrow(dir, (int)Math.Round(arrowLength), loadArrowPixelLineThickness, false, 0.0)
				: Arrow(away ? -dir : dir, (int)Math.Round(arrowLength), loadArrowPixelLineThickness, away, 3);
			arrow.Freeze();

			for (int i = 0; i < count; i++)
			{
				Point3D at = count > 1 ? start + (end - start) * (i / (double)(count - 1)) : start;
				var vt = new VisualTransform((pixelSized ? VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM : VisualTransform.ETTransformType.NONE) | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
				vt.UpdatePosition(at.X, at.Y, at.Z);
				if (pixelSized)
					mPixelTransforms.Add(vt);
				group.Children.Add(new GeometryModel3D(arrow, m) { Transform = vt.Transform });
			}

			if (withTailLine && !isRotation && loadLength > 0.0)
			{
				Vector3D tail = (away ? -dir : dir) * (arrowLength * unit);
				group.Children.Add(new GeometryModel3D(Line(start + tail, end + tail, 2.0 * loadArrowPixelLineThickness * unit, 4, false, false), m));
			}
		}
	}
}
