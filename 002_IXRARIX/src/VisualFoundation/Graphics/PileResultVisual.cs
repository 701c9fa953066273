/*
 * Shows one pile's analysis result in the 3D view. In line-view qualities the pile is a thin line
 * mesh, and in picture view it is its cross section extruded along the pile. Either way it is
 * moved vertically by the pile's displacement times the amplification factor. A shared line mesh,
 * color and preference set are built by UpdateStaticObjects and rebuilt whenever preferences
 * change. UpdateResult must supply a PileResult before geometry, labels or fly-over text are used,
 * since they all read mResult. Labels and fly-over text list every non-zero force and displacement
 * value.
 */
using System;
using System.Collections.Generic;
using Ab3d.DirectX;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using System.Linq;
using static IXRARIX.VisualFoundation.Data.ProgramColors;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PileResultVisual : VFBaseVisual3D
	{
		private PileResult mResult;
		private Pile mPile;
		private double[] mTextures;
		private double mExtremeValue;
		private ETUnit mExtremeUnit;
		private bool firstTime;
		/// <summary>
		/// A shared mesh from the origin one unit along Z; each line-view refresh clones it and
		/// lineViewTransform places the clone between the pile's end points.
		/// </summary>
		protected static MeshGeometry3D PileLine;
		public static int pileSize;
		public static Color reactionColor;
		private static PreferenceData reactionPreferences;

		static PileResultVisual()
		{
			// The static constructor subscribes only once for the type, so one handler refreshes
			// the shared objects for all instances.
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		public static void UpdateStaticObjects()
		{
			reactionColor = PileColorPreference.ColorValue.ToMediaColor();
			reactionPreferences = new PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));
			pileSize = GraphicSizes.MemberThickness;
			PileLine = Line(new Point3D(0.0, 0.0, 0.0), new Point3D(0.0, 0.0, 1.0), pileSize, 4, false);
			// Freezing makes the shared position and index collections unmodifiable once built.
			PileLine.Positions.Freeze();
			PileLine.TriangleIndices.Freeze();
		}

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		public string PileName
		{
			get { return mResult.PileName; }
		}

		public override void UpdateResult(Result r)
		{
			// Passing a result that is not a PileResult leaves mResult null, while dataObject
			// still takes the value passed in.
			mResult = r as PileResult;
			dataObject = r;
		}

		protected override PreferenceData Preferences
		{
			get
			{
				if (firstTime)
				{
					UpdateStaticObjects();
				}

				firstTime = false;

				return reactionPreferences;
			}
		}

		private double[] GetResultRange(ResultFilter.PileResultType rt, out ETUnit unit)
		{
			PileResult result = mResult;
			IReadOnlyList<double> val = null;
			unit = ETUnit.UNITLESS_UNIT;
			switch (rt)
			{
				case ResultFilter.PileResultType.Force:
					val = new List<double> { result.Force };
					unit = ETUnit.FORCE_UNIT;
					break;
				case ResultFilter.PileResultType.Displacement:
					val = new List<double> { result.Displacement };
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
			}

			// Seeding with MaxValue and MinValue lets the first value replace both. With one value
			// in val, both entries equal it; for example, a force of 12.5 gives {12.5, 12.5}.
			double[] retVal = { double.MaxValue, double.MinValue };
			foreach (double d in val)
			{
				retVal[0] = System.Math.Min(retVal[0], d);
				retVal[1] = System.Math.Max(retVal[1], d);
			}
			return retVal;
		}

		protected override void InitializeClass()
		{
			if (firstTime)
			{
				UpdateStaticObjects();
			}

			firstTime = false;
		}

		private void SetupCrossSection()
		{
			// The model is placed at the pile's plan position and moved only in Z, since dx and dy
			// are zero; for example, a displacement of -0.02 with a factor of 100 gives Z = -2.
			modelOffset.X = mPile.X;
			modelOffset.Y = mPile.Y;
			modelOffset.Z = 0.0;

			double DisplacementAmount = DisplacementAmplificationFactor;
			double dx = 0.0;
			double dy = 0.0;
			double dz = mResult.Displacement;
			modelOffset.X += dx * DisplacementAmount;
			modelOffset.Y += dy * DisplacementAmount;
			modelOffset.Z += dz * DisplacementAmount;

			if (pictureViewObject == null)
			{
				pictureViewObject = new GeometryModel3D();
			}

			// The section outline is rotated by the negative of the pile's Theta and extruded over
			// PileLength with end caps.
			MemberShapeController.ShapeOutlineData sod = MemberShapeController.GetOutlineInformation(mPile.Section, -mPile.Theta, PileLength);

			MeshGeometry3D section = sod.MeshGeometryWithEnds;

			pictureViewObject.Geometry = section;
			pictureViewObject.Material = Material;
			pictureViewObject.Transform = pictureViewTransform.Transform;
			pictureViewVisuals.Children.Clear();
			pictureViewVisuals.Children.Add(pictureViewObject);

			Point3D p1;
			Point3D p2;
			// Passing true keeps p1 at the area-top height even when the current quality is a line
			// view.
			EndPoints(out p1, out p2, true);

			mWireFrame.LineThickness = 0.5;
			mWireFrame.Positions = MemberShapeController.WireFramePoints(sod, p1, p2, 0.0, localY);

			mWireFrame.SetDXAttribute(DXAttributeType.IsOverlay, 1.0);

			ClearPixelTransformations();
		}

		/// <summary>
		/// While refreshing is true, Shape transformations skip SetupCrossSection, so the cross
		/// section is not rebuilt during RefreshGeometry's own SetTransformation call.
		/// </summary>
		bool refreshing = false;
		protected override void RefreshGeometry()
		{
			refreshing = true;
			if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
			{
				// This local model is separate from the pictureViewObject field, so the
				// picture-view geometry is left as it was.
				GeometryModel3D pictureViewObject = new GeometryModel3D();

				SetMaterial(false);

				lineViewVisuals.Children.Clear();
				pictureViewObject.Material = Material;
				pictureViewObject.Geometry = PileLine.Clone();
				pictureViewObject.Transform = lineViewTransform.Transform;
				lineViewVisuals.Children.Add(pictureViewObject);
			}

			base.RefreshGeometry();
			SetTransformation();
			if (mTextures != null && mGradientBrush != null)
			{
				SetTexture(mTextures);
			}

			refreshing = false;
		}

		protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
		{
			Transform.Freeze();
			base.SetTransformation(type);

			// Everything is handled by recursing with Shape and then Position, and
			// base.SetTransformation runs again for each.
			if (type == ETGraphicChangeType.Everything)
			{
				SetTransformation(ETGraphicChangeType.Shape);
				SetTransformation(ETGraphicChangeType.Position);
			}
			else
			{
				switch (type)
				{
					case ETGraphicChangeType.Position:
						Point3D p1, p2;
						EndPoints(out p1, out p2, false);
						lineViewTransform.UpdateLineLocation(p1, p2, localY);
						pictureViewTransform.UpdateLineLocation(p1, p2, localY);
						break;

					case ETGraphicChangeType.Shape:
						if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && !refreshing)
						{
							SetupCrossSection();
						}

						break;
				}
			}
		}

		private IXRARIX.Core.Geometry.Vector3D localY
		{
			get
			{
				IVector3D member = mPile.DirectionVector;
				IXRARIX.Core.Geometry.Vector3D v = new IXRARIX.Core.Geometry.Vector3D(0.0, 1.0, 0.0);
				// (d × Y) × d gives a vector perpendicular to the pile in the plane of its
				// direction and global Y. For a vertical pile (0,0,1) the first product is
				// (-1,0,0) and the second is (0,1,0). A pile parallel to Y gives a zero vector.
				return member.Cross(v).Cross(member);
			}
		}

		/// <summary>
		/// The pile is lengthened by the thickest area mesh in the project so it reaches up into
		/// any slab. With no areas in the project it is not lengthened.
		/// </summary>
		private double PileLength
		{
			get
			{
				double maxThickness = VF.Controller.Project.Areas.Select(a => a.Mesh.Thickness).DefaultIfEmpty(0.0).Max();
				return mPile.Length + maxThickness;
			}
		}

		private void EndPoints(out Point3D p1, out Point3D p2, bool forcePictureView)
		{
			double ZOffset = 0.0;
			double length = PileLength;

			double dx = length * mPile.DirectionVector.X;
			double dy = length * mPile.DirectionVector.Y;
			double dz = length * mPile.DirectionVector.Z;

			// Adjust ZOffset for area top
			if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y))
			{
				// p1 is raised by half the thickness of the boundary area at the pile's position;
				// for example, a thickness of 1.0 adds 0.5.
				ZOffset = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness / 2;
			}

			p1 = new Point3D(modelOffset.X, modelOffset.Y, modelOffset.Z + ZOffset);
			p2 = new Point3D(modelOffset.X + dx, modelOffset.Y + dy, modelOffset.Z + dz);

			if (forcePictureView == false)
			{
				if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
				{
					// In line views the top point is pinned at Z = 0.5 whatever the displacement.
					p1.Z = 0.5;
				}
			}
		}

		public void SetTexture(double[] values, Brush brush = null)
		{
		}

		public void SetExtreme(double max, ETUnit unit)
		{
			mExtremeUnit = unit;
			mExtremeValue = max;
		}

		public override List<GraphicText> Text
		{
			get
			{
				List<GraphicText> returnList = new List<GraphicText>();
				if (ResultFilter.Filter.PileResultExtremeLabels)
				{
					GraphicText retVal = new GraphicText();

					List<string> textList = new List<string>();

					double areaHeight = 0;

					if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y) && DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
					{
						areaHeight = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness;
					}

					// The label sits 6 units above the mid-depth of the area, and only in picture
					// view is that height taken from the area's thickness.
					retVal.Location3D = new Point3D(mPile.X, mPile.Y, areaHeight / 2 + 6.0);

					foreach (ResultFilter.PileResultType rt in Enum.GetValues(typeof(ResultFilter.PileResultType)))
					{
						if (rt != ResultFilter.PileResultType.None)
						{
							ETUnit unit;
							double[] v = GetResultRange(rt, out unit);
							// Only result types with a non-zero value get a line, and the line
							// shows the minimum, which equals the single value here.
							if (!DoubleUtility.IsZero(v[0]) || !DoubleUtility.IsZero(v[1]))
							{
								string value = Unit.show(unit, v[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

								if (value != null && value.Length > 0)
								{
									textList.Add(value);
								}
							}
						}
					}
					retVal.Paragraph = textList.ToArray();
					returnList.Add(retVal);
				}
				return returnList;
			}
		}

		public override string FlyOverText
		{
			get
			{
				string retVal = "Pile: " + mResult.Name;

				foreach (ResultFilter.PileResultType rt in Enum.GetValues(typeof(ResultFilter.PileResultType)))
				{
					if (rt != ResultFilter.PileResultType.None)
					{
						// The label is found by reverse lookup: the position of rt among the
						// converter's values is used as the index into its keys.
						int index = ResultFilter.mPileResultConverter.Values.ToList().IndexOf(rt);
						string label = ResultFilter.mPileResultConverter.Keys.ToList()[index];
						ETUnit unit;
						double[] v = GetResultRange(rt, out unit);
						if (!DoubleUtility.IsZero(v[0]) || !DoubleUtility.IsZero(v[1]))
						{
							// Equal minimum and maximum print one value; otherwise the text reads
							// "minimum --> maximum".
							if (DoubleUtility.Equals(v[0], v[1]))
							{
								retVal += "\n " + label + ": " + Unit.show(unit, v[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
							}
							else
							{
								retVal += "\n " + label + ": " + Unit.show(unit, v[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " --> " + Unit.show(unit, v[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
							}
						}
					}
				}

				return retVal;
			}
		}
	}
}
