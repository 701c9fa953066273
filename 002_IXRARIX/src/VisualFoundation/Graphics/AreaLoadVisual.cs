using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// An area load: the outline of its loaded area (and holes) with pressure arrows down onto
	/// each corner, the arrows pointing up for a negative pressure. Loads on whole slabs or the
	/// whole foundation take their own colour.
	/// </summary>
	public class AreaLoadVisual : VFBaseVisual3D
	{
		private static PreferenceData sAreaLoadPreferences;
		private static PreferenceData sFullLoadPreferences;

		private readonly AreaLoad mLoad;
		private Point3D mTextPoint;

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		static AreaLoadVisual()
		{
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		public static new void UpdateStaticObjects()
		{
			var areaColor = ProgramColors.AreaLoadColorPreference.ColorValue.ToMediaColor();
			var fullColor = ProgramColors.FullFoundationLoadColorPreference.ColorValue.ToMediaColor();
			sAreaLoadPreferences = new PreferenceData(2, new SolidColorBrush(areaColor), new SolidColorBrush(areaColor));
			sFullLoadPreferences = new PreferenceData(2, new SolidColorBrush(fullColor), new SolidColorBrush(fullColor));
		}

		public AreaLoadVisual(AreaLoad load, GraphicObjectLayer layer)
			: base(load, VisualObjectType.MODEL_OBJECT, layer)
		{
			mLoad = load;
			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM);
			pictureViewTransform = lineViewTransform;
		}

		protected override void InitializeClass()
		{
			if (sAreaLoadPreferences == null)
				UpdateStaticObjects();
		}

		protected override PreferenceData Preferences
		{
			get
			{
				if (sAreaLoadPreferences == null)
					UpdateStaticObjects();
				bool whole = mLoad != null && (mLoad.Type == AreaLoad.AreaLoadType.AreaSpecificLoad || mLoad.Type == AreaLoad.AreaLoadType.AllBoundariesLoad);
				return whole ? sFullLoadPreferences : sAreaLoadPreferences;
			}
		}

		/// <summary>
		/// Picture views lift the load onto the top of the slab under it; line views draw it in
		/// the plan.
		/// </summary>
		private double Height(IPoint3D at)
		{
			if (IsLineView || !VF.Controller.Project.HasBoundaryAt(at.X, at.Y))
				return 0.0;
			return VF.Controller.Project.BoundaryAt(at.X, at.Y).Mesh.Thickness / 2.0 + 0.5;
		}

		protected override void RefreshGeometry()
		{
			lineViewVisuals.Children.Clear();
			ClearPixelTransformations();
			var area = mLoad.IsValid() == null ? mLoad.FullArea : null;
			if (area != null)
			{
				double z = Height(area.Boundary.Centroid);
				var loops = new List<IPolygon3D> { area.Boundary };
				loops.AddRange(area.Holes);
				foreach (var loop in loops)
				{
					var pts = loop.CornerPoints.Select(p => new Point3D(p.X, p.Y, z)).ToList();
					CreateLines(pts, BaseVisual3D.UnitLine, ref lineViewVisuals);
				}

				bool down = (mLoad.StartPressure + mLoad.EndPressure) >= 0.0;
				var arrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), loadArrowPixelLength, loadArrowPixelLineThickness, down, 3);
				arrow.Freeze();
				foreach (var corner in area.Boundary.CornerPoints)
				{
					var vt = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
					vt.UpdatePosition(corner.X, corner.Y, z);
					additionalVisualTransforms.Add(vt);
					lineViewVisuals.Children.Add(new GeometryModel3D(arrow, Material) { Transform = vt.Transform });
				}

				IPoint3D c = area.Boundary.Centroid;
				mTextPoint = new Point3D(c.X, c.Y, z);
			}

			pictureViewVisuals = lineViewVisuals;
			base.RefreshGeometry();
		}

		/// <summary>
		/// The outline is built in place, so there is nothing to move.
		/// </summary>
		protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
		{
			additionalVisualTransforms.Clear();
			base.SetTransformation(type);
		}

		public override List<GraphicText> Text
		{
			get
			{
				var texts = new List<GraphicText>();
				if (ModelFilter.Filter.ShowLoadValues && mLoad.IsValid() == null)
				{
					var lines = FlyOverText.Split('\n').Skip(1).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
					texts.Add(new GraphicText { Location3D = mTextPoint, Paragraph = lines });
				}
				return texts;
			}
		}

		public override string FlyOverText
		{
			get
			{
				string text = "Area Load: " + mLoad.AreaLoadTypeName[mLoad.Type];
				if (mLoad.PressureLoadType == AreaLoad.PressureType.Uniform)
				{
					text += "\n Pressure: " + Unit.show(ETUnit.PRESSURE_UNIT, mLoad.StartPressure);
				}
				else
				{
					text += "\n Pressure: " + Unit.show(ETUnit.PRESSURE_UNIT, mLoad.StartPressure)
						+ " --> " + Unit.show(ETUnit.PRESSURE_UNIT, mLoad.EndPressure);
				}
				if (DoubleUtility.NotZero(mLoad.Mx))
					text += "\n Mx: " + Unit.show(ETUnit.MOMENT_UNIT, mLoad.Mx);
				if (DoubleUtility.NotZero(mLoad.My))
					text += "\n My: " + Unit.show(ETUnit.MOMENT_UNIT, mLoad.My);
				return text;
			}
		}
	}
}
