/*
 * Draws one concrete design plate as WPF 3D geometry and colours it by the design result picked in
 * the global DesignFilter: suggested steel, required steel, shear factor or bearing unity.
 * RefreshGeometry calls SetupVisuals, which either builds a single flat or thick mesh from the
 * plate's corner nodes, or splits the plate into extruded pieces when the result values don't sit
 * on those nodes. Each built model is stored in mTextureValues with one result value per mesh
 * vertex. SetTexture later turns those values into texture coordinates along a gradient brush. The
 * same filter also drives the label text and the fly-over text, and static caches hold shared
 * materials, meshes and region results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using IXRARIX.Design.Plates.Concrete;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;

using IXRARIX.Data.UI;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;

using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

using IXRARIX.VisualFoundation.Data.Reporting;

using IESVF = IXRARIX.VisualFoundation;
using CoreGraphics =  IXRARIX.Core.Geometry;
using Geometry3D  =   System.Windows.Media.Media3D;
using Geometry2D  =   System.Windows.Media;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// A design-result visual for one plate: it keeps the plate's nodes and thickness, builds
	/// line-view and picture-view models, and maps the plate's check results onto them as a
	/// one-dimensional colour texture.
	/// </summary>
	public class PlateDesignVisual : VFBaseVisual3D
	{
		/// <summary>
		/// Shared by every instance and refreshed by UpdateStaticObjects from
		/// GraphicSizes.PlateThickness.
		/// </summary>
		public static int plateSize;
		public static Color plateColor;
		/// <summary>
		/// One PreferenceData instance shared by all plates; the Preferences getter changes its
		/// NormalBrush in place, so whichever plate reads it last sets the colour.
		/// </summary>
		static protected PreferenceData platePreferences;
		static protected DiffuseMaterial lineMaterial = null;
		static protected DiffuseMaterial hazyLineMaterial = null;
		/// <summary>
		/// Static meshes below hold only triangle indices and texture coordinates; SetupVisuals
		/// clones one and fills in positions for each plate.
		/// </summary>
		private static List<SolidColorBrush> plateMaterials = new List<Geometry2D.SolidColorBrush>();
		
		private static MeshGeometry3D triangleMesh				= null;
		private static MeshGeometry3D quadrilateralMesh			= null;
		private static MeshGeometry3D trianglePlaneMesh			= null;
		private static MeshGeometry3D quadrilateralPlaneMesh	= null;
		private static MeshGeometry3D boxLineMesh				= null;
		static protected MeshGeometry3D PlateUnitLine = null;

		protected DesignPlate mDesignPlate;
		protected Plate mPlate;

		/// <summary>
		/// Corner nodes of the plate, moved toward the centroid when shrinking is on; n4 stays null
		/// for a three-node plate.
		/// </summary>
		protected IPoint3D n1, n2, n3, n4;
		protected double mThickness;

		GraphicObjectLayer mLayer;
		/// <summary>
		/// True when the plate's local Z points down, in which case the top and bottom reinforcing
		/// layers are swapped when reading results.
		/// </summary>
		private bool mReverseLocalZ;
		
		/// <summary>
		/// Keys are the GeometryModel3D objects built by SetupVisuals; each list holds one (result
		/// value, position) pair per mesh position, in the same order, so SetTexture can write
		/// exactly one texture coordinate per vertex.
		/// </summary>
		private Dictionary<GeometryModel3D, List<System.Tuple<double, Point3D>>> mTextureValues;
		
		/// <summary>
		/// Re-entry guard for SetTransformation.
		/// </summary>
		private bool transforming;

        /// <summary>
        /// Replaces the bar value in GetSuggestedBarValueForTexture when the plate's design has
        /// failed.
        /// </summary>
        public const double FAILED_AS = 120.0;

        /// <summary>
        /// Rebuilds the shared colour, preferences, line materials and unit line mesh from the
        /// current program settings. Each Freezable is frozen so the shared objects become
        /// read-only and can be reused by every plate visual.
        /// </summary>
        public static void UpdateStaticObjects()
		{
			plateSize = GraphicSizes.PlateThickness;
			plateColor = IXRARIX.UI.Utilities.ColorUtility.ToMediaColor(ProgramColors.MeshedPlateColorPreference.ColorValue);

			platePreferences = new PreferenceData(plateSize, new SolidColorBrush(plateColor), new SolidColorBrush(plateColor), 1);

            lineMaterial = new DiffuseMaterial(Brushes.Black);
			lineMaterial.Freeze();

			// The hazy material is the same black at a quarter of full opacity.
			hazyLineMaterial = new DiffuseMaterial(new Geometry2D.SolidColorBrush(Geometry2D.Colors.Black) { Opacity = 0.25 });
			hazyLineMaterial.Freeze();

			// A four-sided line one unit long along +Z, sized by the plate pixel size.
			PlateUnitLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), platePreferences.PixelSize, 4, false, false);
			PlateUnitLine.Positions.Freeze();
			PlateUnitLine.TriangleIndices.Freeze();
			PlateUnitLine.Freeze();
		}

        /// <summary>
        /// Fired through BaseGraphics.PreferencesChangedEvent, so a change to preferences rebuilds
        /// the shared statics for all plates at once.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// The static constructor runs once per type, so the handler is subscribed only once
        /// whatever the number of instances.
        /// </summary>
        static PlateDesignVisual()
        {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Stores the plate, records whether its local Z is reversed, and creates empty model
        /// groups; geometry is built later by SetupVisuals. Line and picture views share one
        /// transform object, so changing one changes the other.
        /// </summary>
        public PlateDesignVisual(DesignPlate p, VisualObjectType type, GraphicObjectLayer myLayer) : base(p, type, myLayer)
		{
			mDesignPlate = p;
			mPlate = mDesignPlate.Plate;

			// A negative Z component of LocalZ means the plate faces downward; CheckCondition
			// flags that case while still carrying on.
			mReverseLocalZ = mPlate.LocalZ.Z < 0;

			Debugging.CheckCondition(!mReverseLocalZ);

			mLayer = myLayer;

			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);
			pictureViewTransform = lineViewTransform;

			lineViewVisuals = new Model3DGroup();
			pictureViewVisuals = new Model3DGroup();
		}

        /// <summary>
        /// Creates the shared static meshes on first use; each is built only while its field is
        /// still null, so later instances reuse the same index and texture data.
        /// </summary>
        protected override void InitializeClass()
        {
            // Materials may not exist yet if no preference change has fired, so they are built
            // here on demand.
            if (lineMaterial == null)
                UpdateStaticObjects();

            if (triangleMesh == null)
            {
                triangleMesh = new MeshGeometry3D();
                // Index data for a 24-position thick triangle; SetupVisuals supplies those 24
                // positions, the six prism corners repeated four times.
                triangleMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 2, 7, 6, 9, 9, 10, 7, 14, 13, 16, 16, 17, 14, 18, 20, 23, 23, 21, 18, 3, 5, 4 });
                triangleMesh.TriangleIndices.Freeze();
                triangleMesh.TextureCoordinates = new PointCollection() { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0) };
                triangleMesh.TextureCoordinates.Freeze();
            }

            if (quadrilateralMesh == null)
            {
                quadrilateralMesh = new MeshGeometry3D();
                // Index data for a 24-position thick quadrilateral; SetupVisuals supplies its
                // eight box corners repeated three times.
                quadrilateralMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 3, 1, 2, 3, 9, 8, 12, 12, 13, 9, 18, 17, 21, 21, 22, 18, 11, 10, 14, 14, 15, 11, 16, 19, 23, 23, 20, 16, 5, 4, 7, 6, 5, 7 });
                quadrilateralMesh.TriangleIndices.Freeze();
                quadrilateralMesh.TextureCoordinates = new PointCollection() { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 0) };
                quadrilateralMesh.TextureCoordinates.Freeze();
            }

            if (trianglePlaneMesh == null)
            {
                trianglePlaneMesh = new MeshGeometry3D();
                // Six-position flat triangle used in the line view; positions are the three nodes
                // listed twice.
                trianglePlaneMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 2, 3, 5, 4 });
                trianglePlaneMesh.TriangleIndices.Freeze();
                trianglePlaneMesh.TextureCoordinates = new PointCollection() { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(0, 0), new Point(0, 1), new Point(1, 1) };
                trianglePlaneMesh.TextureCoordinates.Freeze();
            }

            if (quadrilateralPlaneMesh == null)
            {
                quadrilateralPlaneMesh = new MeshGeometry3D();
                // Eight-position flat quadrilateral used in the line view; positions are the four
                // nodes listed twice.
                quadrilateralPlaneMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 3, 1, 2, 3, 5, 4, 7, 6, 5, 7 });
                quadrilateralPlaneMesh.TriangleIndices.Freeze();
                quadrilateralPlaneMesh.TextureCoordinates = new PointCollection() { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(1, 0) };
                quadrilateralPlaneMesh.TextureCoordinates.Freeze();
            }

            if (boxLineMesh == null)
            {
                boxLineMesh = new MeshGeometry3D();
                // Only indices are set here; this mesh gets no texture coordinates.
                boxLineMesh.TriangleIndices = new Int32Collection(new int[] { 1, 0, 5, 0, 4, 5, 10, 9, 14, 9, 13, 14, 3, 2, 7, 2, 6, 7, 8, 11, 12, 11, 15, 12 });
                boxLineMesh.TriangleIndices.Freeze();
            }
        }

        /// <summary>
        /// Returns the shared preferences, first making sure statics exist, and swaps in a new
        /// normal brush only when the plate's material colour differs, which avoids creating a
        /// brush on every read.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (lineMaterial == null)
                    UpdateStaticObjects();

                if (mDesignPlate != null && mPlate != null)
                {
                    var color = mPlate.Material.Color.ToMediaColor();
                    if (platePreferences.NormalBrush.Color != color)
                        platePreferences.NormalBrush = new SolidColorBrush(color);
                }

                return platePreferences;
            }
        }

        /// <summary>
        /// Rebuilds both model groups and mTextureValues from scratch. Unsplit plates get one mesh
        /// for the current drawing quality; split plates get one extruded mesh per bounding
        /// polygon, added to the line view group, which then also serves as the picture view. An
        /// early return leaves both groups empty.
        /// </summary>
        protected void SetupVisuals()
		{
			mTextureValues = new Dictionary<GeometryModel3D, List<Tuple<double, Point3D>>>();

			// Clearing first means the Contains checks below are false, so the matching branch
			// always builds new geometry for the current quality.
			lineViewVisuals.Children.Clear();
			pictureViewVisuals.Children.Clear();

			lineViewPlane = new GeometryModel3D();
			pictureViewObject = new GeometryModel3D();

			if (!PlateNeedsSplit())
			{
				// ReferencedNodes is assumed to hold three or four nodes; only the first three are
				// always read.
				var plateNodes = mPlate.ReferencedNodes.ToList();

				n1 = new CoreGraphics.Point3D(plateNodes[0]);
				n2 = new CoreGraphics.Point3D(plateNodes[1]);
				n3 = new CoreGraphics.Point3D(plateNodes[2]);
				n4 = null;

				mThickness = mPlate.Thickness;
				if (plateNodes.Count == 4)
				{
					n4 = new CoreGraphics.Point3D(plateNodes[3]);
				}

				// Moves each node 20% of the way toward the plate centroid, so a node at (10,0,0)
				// with centroid (0,0,0) becomes (8,0,0), leaving visible gaps between neighbouring
				// plates.
				if ( DesignFilter.Filter.ShrinkPlates )
				{
					IPoint3D c = mPlate.Centroid;

					n1 = new CoreGraphics.Point3D(n1.X * 0.8 + c.X * 0.2, n1.Y * 0.8 + c.Y * 0.2, n1.Z * 0.8 + c.Z * 0.2);
					n2 = new CoreGraphics.Point3D(n2.X * 0.8 + c.X * 0.2, n2.Y * 0.8 + c.Y * 0.2, n2.Z * 0.8 + c.Z * 0.2);
					n3 = new CoreGraphics.Point3D(n3.X * 0.8 + c.X * 0.2, n3.Y * 0.8 + c.Y * 0.2, n3.Z * 0.8 + c.Z * 0.2);

					if (plateNodes.Count == 4)
					{
						n4 = new CoreGraphics.Point3D(n4.X * 0.8 + c.X * 0.2, n4.Y * 0.8 + c.Y * 0.2, n4.Z * 0.8 + c.Z * 0.2);
					}
				}

				// A quadrilateral is drawn only when a fourth node exists and doesn't compare
				// equal to n1; otherwise the triangle meshes are used.
				var fourNodes = n4 != null && n4 != n1;

				if (lineViewPlane == null || !lineViewVisuals.Children.Contains(lineViewPlane))
				{
					// The line view is a flat mesh at the node positions, built only outside
					// picture-view quality.
					if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
					{
						Point3D p1 = new Point3D(n1.X, n1.Y, n1.Z);
						Point3D p2 = new Point3D(n2.X, n2.Y, n2.Z);
						Point3D p3 = new Point3D(n3.X, n3.Y, n3.Z);
						Point3D p4 = new Point3D();

						if (fourNodes)
							p4 = new Point3D(n4.X, n4.Y, n4.Z);

						MeshGeometry3D x = new MeshGeometry3D();
						if (fourNodes)
						{
							x = quadrilateralPlaneMesh.Clone();
							// Positions are listed twice to match the eight-entry plane mesh.
							x.Positions = new Point3DCollection(new Point3D[] { p1, p2, p3, p4, p1, p2, p3, p4 });
							x.Positions.Freeze();
						}
						else
						{
							x = trianglePlaneMesh.Clone();
							x.Positions = new Point3DCollection(new Point3D[] { p1, p2, p3, p1, p2, p3 });
							x.Positions.Freeze();
						}

						lineViewPlane = new GeometryModel3D();
						lineViewPlane.Geometry = x;
						lineViewPlane.Material = Material;

						lineViewVisuals.Children.Clear();
						lineViewVisuals.Children.Add(lineViewPlane);
						lineViewVisuals.Transform = lineViewTransform.Transform;

						Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");

						// Each position gets its own result value; the list is copied so later
						// changes to the texture list don't alias the returned buffer.
						var p4s = GetFullPlateTextures(x.Positions);
						var p3s = new List<Tuple<double, Point3D>>();
						p3s.AddRange(p4s);
						mTextureValues.Add(lineViewPlane, p3s);
					}
				}

				if (pictureViewObject == null || !pictureViewVisuals.Children.Contains(pictureViewObject))
				{
					// The picture view is a solid slab of the plate's thickness.
					if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
					{
						CoreGraphics.Vector3D v1, v2, normal;
						v1 = new CoreGraphics.Vector3D(n2, n1);
						v2 = new CoreGraphics.Vector3D(n3, n1);

						// The unit normal comes from the cross product of the two edges from n1,
						// so its sign follows the node order.
						normal = v1.Cross(v2);
						normal.Normalize();

						// Each face is offset by half the thickness along the normal; a 0.5 thick
						// plate puts p5..p8 0.25 above the nodes and p1..p4 0.25 below.
						double scale = mThickness / 2.0;
						double xS = scale * normal.X;
						double yS = scale * normal.Y;
						double zS = scale * normal.Z;

						Point3D p1 = new Point3D(n1.X - xS, n1.Y - yS, n1.Z - zS);
						Point3D p2 = new Point3D(n2.X - xS, n2.Y - yS, n2.Z - zS);
						Point3D p3 = new Point3D(n3.X - xS, n3.Y - yS, n3.Z - zS);
						Point3D p4 = new Point3D();

						if (fourNodes)
							p4 = new Point3D(n4.X - xS, n4.Y - yS, n4.Z - zS);

						Point3D p5 = new Point3D(n1.X + xS, n1.Y + yS, n1.Z + zS);
						Point3D p6 = new Point3D(n2.X + xS, n2.Y + yS, n2.Z + zS);
						Point3D p7 = new Point3D(n3.X + xS, n3.Y + yS, n3.Z + zS);
						Point3D p8 = new Point3D();
						if (fourNodes)
							p8 = new Point3D(n4.X + xS, n4.Y + yS, n4.Z + zS);

						MeshGeometry3D x = new MeshGeometry3D();
						if (fourNodes)
						{
							x = quadrilateralMesh.Clone();
							// The eight corners are repeated three times to fill the 24 entries
							// the quadrilateral mesh indices refer to.
							x.Positions = new Point3DCollection(new Point3D[] { p5, p6, p7, p8, p1, p2, p3, p4
								,p5, p6, p7, p8, p1, p2, p3, p4,
							p5, p6, p7, p8, p1, p2, p3, p4});
							x.Positions.Freeze();
						}
						else
						{
							x = triangleMesh.Clone();
							// Six prism corners repeated four times to fill the 24 entries of the
							// triangle mesh.
							x.Positions = new Point3DCollection(new Point3D[] { p5, p6, p7, p1, p2, p3, p5, p6, p7, p1, p2, p3, p5, p6, p7, p1, p2, p3, p5, p6, p7, p1, p2, p3 });
							x.Positions.Freeze();
						}

						pictureViewObject = new GeometryModel3D();
						pictureViewObject.Geometry = x;
						pictureViewObject.Material = Material;

						pictureViewVisuals.Children.Clear();
						pictureViewVisuals.Children.Add(pictureViewObject);

						// SetupVisuals expects RefreshGeometry to have set the transform before it
						// runs.
						Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");

						pictureViewVisuals.Transform = pictureViewTransform.Transform;


						var p4s = GetFullPlateTextures(x.Positions);
						var p3s = new List<Tuple<double, Point3D>>();
						p3s.AddRange(p4s);
						mTextureValues.Add(pictureViewObject, p3s);
					}
				}
			}
			else
			{
				// Split path: the plate is redrawn as extruded polygons around the points where
				// results exist, rather than by its nodes.
				List<IPoint3D> transformPoints = new List<IPoint3D>();
				PlateDesign check = mDesignPlate.Check;
				Polygon3D bounding;
				
                switch (DesignFilter.Filter.PlateResultType)
				{
                    case DesignViewResult.SteelSuggested:
                    case DesignViewResult.BearingUnity:
						// Suggested steel and bearing unity use the plate's corner points as the
						// region outline.
						transformPoints = mPlate.CornerPoints.ToList<IPoint3D>();
						break;
                    case DesignViewResult.ShearFactor:
						// Shear and required steel use the locations carried in the first item of
						// each result tuple.
						transformPoints = check.ShearFactors.Select(sc => sc.Item1).ToList();
						break;
                    case DesignViewResult.SteelRequired:
						transformPoints = check.AsRequired(IsPositiveMoment, IsXReinforcing).Select(a => a.Item1).ToList();
						break;
					default:
						break;
				}

				// Fewer than three points can't form a polygon, so nothing is drawn.
				if (transformPoints.Count() < 3)
					return;

				// The hull is built in XY only; Z of the result points is ignored.
				var hull = new CoreGraphics.Convex2DHull(0);
				foreach (var p in transformPoints)
					hull.AddPoint(p.X, p.Y);
				bounding = hull.TryGetHull();
				if (bounding == null)
					return;

				// break up the bounding box by column lines or set aside plates. they should be
				// split as need to for the drawing primitive
				List<Polygon3D> boundingPolys = new List<Polygon3D>();
				// By slab or by plates keep the hull as one piece; by column lines cuts it along
				// the column grid when it spans more than one grid box.
				switch (DesignFilter.Filter.PlatePatternBoundary)
				{
					case ReinforcingPatternBoundary.BySlab:
					case ReinforcingPatternBoundary.ByPlates:
						boundingPolys.Add(bounding);
						break;
					case ReinforcingPatternBoundary.ByColumnLines:
						if (CrossesColumnLines(bounding.CornerPoints))
						{
							List<Polygon3D> intersectedPolys;
							// Each grid box intersecting the hull is clipped against it, and every
							// resulting piece is kept; boxes that yield no pieces are skipped.
							foreach (var box in VF.Controller.Project.ColumnLines.IntersectingBoxes(bounding))
								if (Polygon3DClipper.Default.Intersect(box, bounding, out intersectedPolys) && intersectedPolys != null && intersectedPolys.Count > 0)
								{
									boundingPolys.AddRange(intersectedPolys);
								}
						}
						else
						{
							boundingPolys.Add(bounding);
						}
						break;
					default:
						break;
				}

				// Any pixel-size transforms from a previous build are cleared before the new
				// pieces are added.
				ClearPixelTransformations();
				lineViewVisuals.Children.Clear();

				// LineView aka DrawingView aka when drawing the plate
				var height = 1.0;
                // Pieces are one unit high in line view and the plate's thickness in picture view.
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
				{
					height = mPlate.Thickness;
				}

				foreach (var boundary in boundingPolys)
				{
					List<Point> polyBoundary = new List<Point>();
					// ReverseCorners changes the polygon in place before its corners are read,
					// which flips their winding for the extrusion.
					boundary.ReverseCorners();
					foreach (CoreGraphics.Point3D p in boundary.CornerPoints)
					{
						polyBoundary.Add(new Point(p.X, p.Y));
					}

					var floorWithHole = new List<List<Point>>();
					// No holes are passed, so each piece is a solid extruded outline.
					var mesh = CreateExtrudedMeshGeometry(new List<List<Point>>() { polyBoundary }, floorWithHole, true, height, true);

					var plateModel = new GeometryModel3D()
					{
						Geometry = mesh,
					};

					// lineViewLines ends up pointing at the last piece added.
					lineViewLines = plateModel;
					lineViewLines.Transform = lineViewTransform.Transform;
					lineViewVisuals.Children.Add(plateModel);

					// Values are looked up per mesh position, using the piece's polygon for
					// column-line lookups.
					var textures = GetInsidePlateTextures(mesh.Positions, boundary);

					mTextureValues.Add(plateModel, textures);
				}

				// Both views now refer to the same group, so later clears of either affect both.
				pictureViewVisuals = lineViewVisuals;
			}
		}

		/// <summary>
		/// Decides whether the plate can be coloured through its own nodes (false) or must be
		/// rebuilt from result locations (true). Bearing unity never splits. Suggested steel splits
		/// only across column lines. Required steel and shear factors stay whole only when there is
		/// exactly one result per node and each result lies on a node; e.g. a quadrilateral with
		/// four results at its four nodes returns false, while three results return true.
		/// </summary>
		private bool PlateNeedsSplit()
		{
            int nodeCount = 4;
            if (mPlate.IsATriangle)
                nodeCount = 3;

            var check = mDesignPlate.Check;

            bool isTop = DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top;
            // With a downward local Z the top layer of the filter is the plate's bottom layer.
            if (mReverseLocalZ)
                isTop = !isTop;
            var isX = DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X;

            switch (DesignFilter.Filter.PlateResultType)
			{
                case DesignViewResult.BearingUnity:
					return false;
                case DesignViewResult.SteelSuggested:
					// Requires both the column-line mode and a plate whose corners fall in more
					// than one grid box.
					return DesignFilter.Filter.PlatePatternBoundary == ReinforcingPatternBoundary.ByColumnLines && CrossesColumnLines(mPlate.CornerPoints);
                case DesignViewResult.SteelRequired:
					if (DesignFilter.Filter.PlatePatternBoundary == ReinforcingPatternBoundary.ByColumnLines)
						return CrossesColumnLines(mPlate.CornerPoints);

					var asRequired = check.AsRequired(isTop, isX);
					if (asRequired.Count() < 3)
						return true;
					if (asRequired.Count() != nodeCount)
						return true;
					foreach (var value in asRequired)
						if (mPlate.ReferencedNodes.NoneAt(value.Item1, DoubleUtility.Tolerance))
							return true;
					return false;
                case DesignViewResult.ShearFactor:
					var shearFactor = check.ShearFactors;
					if (shearFactor.Count() < 3)
						return true;
					if (shearFactor.Count() != nodeCount)
						return true;
					foreach (var value in shearFactor)
						if (mPlate.ReferencedNodes.NoneAt(value.Item1, DoubleUtility.Tolerance))
							return true;
					return false;
                default:
					// Any other result type is always drawn by the split path.
					return true;
			}
		}

		/// <summary>
		/// Looks up the project's bearing check unity for this plate by ID.
		/// </summary>
		private double PlateBearingUnity()
		{
			return VF.Controller.Project.Design.BearingChecks.PlateUnity(mPlate.ID);
		}

		/// <summary>
		/// Turns the stored raw values into texture U coordinates in the 0 to 1 range and chooses
		/// the gradient brush. Steel results use the vertical colour bar; every other result type
		/// uses the unity bar and its clamping rules. The out brush becomes the failed brush when
		/// any unity value reaches the red range.
		/// </summary>
		private Dictionary<GeometryModel3D, List<double>> PlateTextureValues(DesignContourBar unityCheckColorBar, VerticalColorContourBar verticalColorBar, out Brush brush)
		{
			double minValue = verticalColorBar.RangeStart;
			double maxValue = verticalColorBar.RangeEnd;
			brush = verticalColorBar.CurrentGradientBrush();

			bool unityMode = false;

			if (DesignFilter.Filter.PlateResultType != DesignViewResult.SteelSuggested && DesignFilter.Filter.PlateResultType != DesignViewResult.SteelRequired)
			{
				minValue = unityCheckColorBar.RangeStart;
				maxValue = unityCheckColorBar.RangeEnd;

				brush = unityCheckColorBar.CurrentGradientBrush();
				unityMode = true;
			}

			Dictionary<GeometryModel3D, List<double>> buffer = new Dictionary<GeometryModel3D, List<double>>();

			// denom is zero when the range is empty, in which case required-steel values are not
			// normalised.
			double denom = maxValue - minValue;

			bool failed = false;

			foreach (var plateVisual in mTextureValues.Keys)
			{
				var buffTextures = new List<double>();

				foreach (Tuple<double, Point3D> point in mTextureValues[plateVisual])
				{
					var bufferVal = point.Item1;

					if (unityMode)
					{
						// Values beyond the failure limit snap to the red value and negatives
						// clamp to zero.
						if (bufferVal > DesignContourBar.FailedValue)
							bufferVal = DesignContourBar.RedValue;
						else if (bufferVal < 0)
							bufferVal = 0;

						// Small but non-zero values are pushed to half the zero value, placing
						// them in the zero band of the bar.
						if (bufferVal < DesignContourBar.ZeroValue)
							bufferVal = DesignContourBar.ZeroValue / 2.0;
					}
					else if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired && denom > 0)
					{
						// Normalises into the range and then squeezes it to 0.005..0.995; with min
						// 2 and max 6, a value of 4 gives 0.5, 6 gives 0.995 and 2 gives 0.005.
						bufferVal = (bufferVal - minValue) / denom;
						bufferVal = bufferVal * .99 + (1.0 - .99) / 2.0;
					}

					// U coordinates of zero or below become 0.01 so they stay inside the gradient.
					if (bufferVal <= 0.0)
						bufferVal = 0.01;

					// Any value at or past the red start snaps to the red value and marks the
					// plate as failed.
					if (bufferVal >= DesignContourBar.RedStartValue)
					{
						bufferVal = DesignContourBar.RedValue;
						failed = true;
					}

					buffTextures.Add(bufferVal);
				}
				buffer.Add(plateVisual, buffTextures);
			}

			if (failed && unityMode)
				brush = DesignContourBar.FailedBrush;

			return buffer;
		}

		/// <summary>
		/// Writes the new U coordinates (with V fixed at 0.5) into each mesh in the same order as
		/// its positions and then applies the chosen brush. SetupVisuals must have run first, as
		/// the meshes and mTextureValues come from it.
		/// </summary>
		public void SetTexture(DesignContourBar unityCheckColorBar, VerticalColorContourBar verticalColorBar)
		{
			Brush brush;
			var buffer = PlateTextureValues(unityCheckColorBar, verticalColorBar, out brush);

			if (buffer.Count() > 0)
			{
				foreach (GeometryModel3D plateVisual in buffer.Keys)
				{
					var mesh = plateVisual.Geometry as MeshGeometry3D;
					// The old coordinates are discarded so the count again matches the mesh's
					// positions.
					mesh.TextureCoordinates.Clear();
					foreach (double value in buffer[plateVisual])
					{
						mesh.TextureCoordinates.Add(new Point(value, 0.5));
					}
				}
			}
			if (brush != null)
				ReplaceNormalBrush(brush);
		}

		/// <summary>
		/// Returns at most one label at the plate centroid, with one or two paragraph lines
		/// depending on which property buffers are non-empty.
		/// </summary>
		public override List<GraphicText> Text
		{
			get
			{
				var gTexts = new List<GraphicText>();


				// Filter settings decide what goes into the buffers; an empty result gives an
				// empty list.
				GetPlatePropertyBuffers(out string buf1, out string buf2);

				if ((buf1.Length > 0) || (buf2.Length > 0))
				{
					var gText = new GraphicText();
					Point3D location = new Point3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);

					gText.LineSpacing = 0.0;
					gText.Location3D = location;

					if (buf1.Length > 0 && buf2.Length > 0)
					{
						gText.Paragraph = new string[2];
						gText.Paragraph[0] = buf1;
						gText.Paragraph[1] = buf2;
						gTexts.Add(gText);
					}
					else if (buf1.Length > 0)
					{
						gText.Paragraph = new string[1];
						gText.Paragraph[0] = buf1;
						gTexts.Add(gText);
					}
					else if (buf2.Length > 0)
					{
						gText.Paragraph = new string[1];
						gText.Paragraph[0] = buf2;
						gTexts.Add(gText);
					}
				}

				return gTexts;
			}
		}

		/// <summary>
		/// Makes sure a transform exists, since SetupVisuals asserts on it, then rebuilds geometry
		/// only when the model for the current drawing quality is missing from its group.
		/// </summary>
		protected override void RefreshGeometry()
		{
			if (!CurrentTransform.HasBeenSet)
				SetTransformation();

			if (((lineViewPlane == null || !lineViewVisuals.Children.Contains(lineViewPlane)) &&
				DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY) ||
				((pictureViewObject == null || !pictureViewVisuals.Children.Contains(pictureViewObject)) &&
				DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY))
			{
				SetupVisuals();
			}

			base.RefreshGeometry();
		}

        /// <summary>
        /// Updates the centroid on the transform for the active view, then lets the base class
        /// apply it. A location change or more clears both groups, so the next RefreshGeometry
        /// rebuilds the meshes. The transforming flag stops a nested call from running while one is
        /// in progress.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            if (transforming)
                return;
            transforming = true;

            // Transform is frozen before the view transforms are changed.
            Transform.Freeze();

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                pictureViewTransform.Centroid = new Vector3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);
            }
            else
            {
                lineViewTransform.Centroid = new Vector3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);
            }

            base.SetTransformation(type);

            // The check relies on the order of ETGraphicChangeType values, where JustLocation and
            // every later value clear the groups.
            if (type >= ETGraphicChangeType.JustLocation)
            {
                lineViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Clear();
            }

            transforming = false;
        }

        /// <summary>
        /// Fills up to two text buffers with the plate name and the result text picked by the
        /// filter. overrideFilter forces the result text even when the filter hides unity values.
        /// Each piece is handed to addToBuffers together with the fill counter, which tracks which
        /// buffer is being filled next.
        /// </summary>
        private void GetPlatePropertyBuffers(out string buf1, out string buf2, bool overrideFilter = false)
		{
			buf1 = "";
			buf2 = "";
			int fillBufNumber = 1;
			DesignFilter filter = DesignFilter.Filter;
			ETShowUnit units = ETShowUnit.SHOW_UNIT;

			if (filter.ShowPlateName)
			{
				string result = mDesignPlate.Plate.Name;
				addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, result);
			}

			if (filter.ShowPlateUnityValue || overrideFilter)
			{
				var check = mDesignPlate.Check;
				bool isX = DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X;

				if (check != null)
				{
					// One-layer projects always read the top layer and return before the layer
					// filter is read.
					if (VF.Controller.Project.UseOneLayer)
					{
						if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired)
						{
							string rangeTip1 = PrintAsRequiredRange(check, true, isX);
							addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, rangeTip1);
						}
						else if (DesignFilter.Filter.PlateResultType == DesignViewResult.ShearFactor)
						{
							ShearUnity(ref buf1, ref buf2, ref fillBufNumber, units, check);
						}
						else if (DesignFilter.Filter.PlateResultType == DesignViewResult.BearingUnity)
						{
							string unityTip = "Bearing Unity: " + Unit.show(ETUnit.UNITLESS_UNIT, PlateBearingUnity(), ETUnitFormat.NICE_UNIT, -1, units);
							addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, unityTip);
						}
						else
						{
							SteelTip(ref buf1, ref buf2, ref fillBufNumber, check, isX, true);
						}
						return;
					}

					// For two-layer projects the chosen layer is swapped for plates whose local Z
					// is reversed.
					bool isTop = DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top;
					if (mReverseLocalZ)
						isTop = !isTop;

					if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired)
					{
						string rangeTip1 = PrintAsRequiredRange(check, isTop, isX);
						addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, rangeTip1);
					}
					else if (DesignFilter.Filter.PlateResultType == DesignViewResult.ShearFactor)
					{
						ShearUnity(ref buf1, ref buf2, ref fillBufNumber, units, check);
					}
					else if (DesignFilter.Filter.PlateResultType == DesignViewResult.BearingUnity)
					{
						string unityTip = "Bearing Unity: " + Unit.show(ETUnit.UNITLESS_UNIT, PlateBearingUnity(), ETUnitFormat.NICE_UNIT, -1, units);
						addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, unityTip);
					}
					else
					{
						SteelTip(ref buf1, ref buf2, ref fillBufNumber, check, isX, isTop);
					}
				}
			}
		}

		/// <summary>
		/// Shows the range of shear factors as min -&gt; max, or N.A. when the plate has none.
		/// </summary>
		private void ShearUnity(ref string buf1, ref string buf2, ref int fillBufNumber, ETShowUnit units, PlateDesign check)
		{
			string unityTip = "Shear Unity: N.A.";
			if (check.ShearFactors.Any())
			{
				var minShearFact = check.ShearFactors.Min(f => f.Item2);
				var maxShearFact = check.ShearFactors.Max(f => f.Item2);
				unityTip = "Shear Unity: " + Unit.show(ETUnit.UNITLESS_UNIT, minShearFact, ETUnitFormat.NICE_UNIT, -1, units) + " -> " + Unit.show(ETUnit.UNITLESS_UNIT, maxShearFact, ETUnitFormat.NICE_UNIT, -1, units);
			}
			addToBuffers(ref buf1, ref buf2, 256, ref fillBufNumber, unityTip);
		}

		/// <summary>
		/// Builds the steel tip: an error message when the check failed, otherwise the chosen bar
		/// pattern with its area per unit width and the largest required area. A null check leaves
		/// the tip as "Not checked".
		/// </summary>
		private void SteelTip(ref string buf1, ref string buf2, ref int fillBufNumber, PlateDesign check, bool isXDirection, bool positiveMoment)
		{
			string tip = "Not checked";
			if (check != null)
			{
				if (check.HasError || check.DesignFailed)
				{
					// Uses the error's full message when one exists and a fixed advice text
					// otherwise.
					tip = check.Error?.FullMessage ?? "None of the available bar patterns are adequate.\nPlease include additional bar patterns or increase the footing thickness.";
				}
				else
				{
					var concreteParameters = VF.Controller.Project.Criteria.ConcreteCriteria;
					SlabRebarSet steel = check.MomentSteel(positiveMoment, isXDirection);
					// A missing bar set leaves the first line empty, though the As Required line
					// is still appended.
					tip = steel != null ? steel.Text(true) + "(" + concreteParameters.ShowQuantityPerUnitWidth(steel.AreaPerInch) + ")" : "";
					// MaxOrZero gives zero when there are no required-area results.
					double asRequired = check.AsRequired(positiveMoment, isXDirection).MaxOrZero(x => x.Item2);
					tip += "\nAs Required = " + concreteParameters.ShowQuantityPerUnitWidth(asRequired);
				}
			}
			addToBuffers(ref buf1, ref buf2, int.MaxValue, ref fillBufNumber, tip);
		}

		/// <summary>
		/// Formats the smallest and largest required area of the chosen layer and direction as a
		/// range.
		/// </summary>
		private static string PrintAsRequiredRange(PlateDesign check, bool isTop, bool isX)
		{
			return PrintAsRequiredRange(isX,
				AsRequired(check, isTop, isX, MoreLinq.MinOrValue),
				AsRequired(check, isTop, isX, MoreLinq.MaxOrValue));
		}

		/// <summary>
		/// Pulls the required areas for one layer and direction, skips null tuples, and reduces
		/// them with the given min or max function, passing 10 as its second argument.
		/// </summary>
		private static double AsRequired(PlateDesign check, bool isTop, bool isX, Func<IEnumerable<double>, double, double> extreme)
		{
			var sections = check.AsRequired(isTop, isX);
			return sections.Where(pair => pair != null)
				.Select(pair => pair.Item2)
				.Map(areas => extreme(areas, 10));
		}

		private static string PrintAsRequiredRange(bool isX, double asMin, double asMax)
		{
			string direction = isX ? "X" : "Y";
			return direction.Map(dir => "As Reqd. " + dir + ": " + PrintAsRequired(asMin) + " -> " + PrintAsRequired(asMax));
		}

		/// <summary>
		/// Converts an area per inch into the project's per-unit-width quantity and formats it as a
		/// small area.
		/// </summary>
		private static string PrintAsRequired(double asRequired)
		{
			return VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(asRequired)
				.Map(area => Unit.show(ETUnit.AREA_SMALL_UNIT, area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
		}

		/// <summary>
		/// Always includes result text through overrideFilter, joining the two buffers with a
		/// newline when the second one is non-empty; unchecked plates show "Not Checked".
		/// </summary>
		public override string FlyOverText
		{
			get
			{
				if (mDesignPlate.Check != null)
				{
					string buf1 = "";
					string buf2 = "";

					GetPlatePropertyBuffers(out buf1, out buf2, true);

					if (!string.IsNullOrEmpty(buf2))
						return buf1 + "\n" + buf2;

					return buf1;

				}
				return "Not Checked";
			}
		}

		/// <summary>
		/// Maps a steel area onto the suggested-bar colour scale. The area is converted per unit
		/// width, or replaced by FAILED_AS when the design failed. When it matches one of the
		/// program's bar steps within 0.01, its position in that list sets the value at the centre
		/// of its slot; with 4 steps and index 2 that is 0.625, returned as 0.375. A value with no
		/// match returns 0.01.
		/// </summary>
		private double GetSuggestedBarValueForTexture(double value)
		{
			value = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(value);
			if (mDesignPlate.Check?.DesignFailed ?? false)
				value = FAILED_AS;

			var bars = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.GraphicController.DesignBarSteps;
			if (bars != null && bars.Count() > 0 && bars.Any(s => s.EqualsWithTolerance(value, 0.01)))
			{
				var closest = DoubleUtility.Nearest(bars, value);

				var index = bars.ToList().IndexOf(closest);

				var step = 1.0 / bars.Count();
				value = (double)((double)index * step + step / 2.0);
			}
			else
			{
				value = .99;
			}
			return 1.0 - value;
		}

		/// <summary>
		/// Looks up one raw result value for each position of an unsplit mesh, using the current
		/// result type and boundary mode. By-slab and column-line values are the same for every
		/// position; by-plate values are looked up at the point itself.
		/// </summary>
		private List<Tuple<double, Point3D>> GetFullPlateTextures(IEnumerable<Point3D> pts)
		{
			var buffer = new List<Tuple<double, Point3D>>();

			var check = mDesignPlate.Check;
			var shearFactors = check.ShearFactors;
			var asRequired = check.AsRequired(IsPositiveMoment, IsXReinforcing);

			foreach (Point3D point in pts)
			{
				double bufferVal = 0.0;
				// Lookups use only X and Y of the mesh position.
				var ipt = new CoreGraphics.Point3D(point.X, point.Y);

				switch (DesignFilter.Filter.PlateResultType)
				{
					case DesignViewResult.SteelSuggested:
						switch (DesignFilter.Filter.PlatePatternBoundary)
						{
							case ReinforcingPatternBoundary.BySlab:
								bufferVal = GetBoundaryAsValue(pts);
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByColumnLines:
								bufferVal = GetColumnLineAsValue(mPlate.Centroid);
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByPlates:
								var steel = check.MomentSteel(IsPositiveMoment, IsXReinforcing);
								// A plate with no moment steel is treated as having an area of
								// 10.0.
								bufferVal = steel != null ? steel?.AreaPerInch ?? 10.0 : 10.0;
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
						}
						break;
					case DesignViewResult.SteelRequired:
						switch (DesignFilter.Filter.PlatePatternBoundary)
						{
							case ReinforcingPatternBoundary.BySlab:
								bufferVal = GetBoundaryAsValue(pts);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByColumnLines:
								bufferVal = GetColumnLineAsValue(mPlate.Centroid);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByPlates:
								// Required area at a vertex is the largest result at the same
								// location, or zero when none matches.
								var section = asRequired.Where(s => s.Item1.IsSameLocation(ipt));
								if (section.Any())
									bufferVal = section.Max(s => s.Item2);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
						}
						break;
					case DesignViewResult.BearingUnity:
						// A missing bearing unity at the point becomes zero.
						bufferVal = VF.Controller.Project.Design.BearingChecks.UnityAtPoint(mPlate.ID, ipt).GetValueOrDefault();
						break;
					case DesignViewResult.ShearFactor:
						var shearSection = shearFactors.Where(s => s.Item1.IsSameLocation(ipt));
						if (shearSection.Any())
							bufferVal = shearSection.Max(s => s.Item2);
						break;
				}
				buffer.Add(new Tuple<double, Point3D>(bufferVal, point));
			}
			return buffer;
		}

		/// <summary>
		/// Same lookups as GetFullPlateTextures for the pieces of a split plate, except that
		/// column-line values use the piece's own centroid, and each point gets Z = 0.
		/// </summary>
		private List<Tuple<double, Point3D>> GetInsidePlateTextures(IEnumerable<Point3D> pts, IPolygon3D poly)
		{
			var buffer = new List<Tuple<double, Point3D>>();

			var check = mDesignPlate.Check;
			var shearFactors = check.ShearFactors;
			var asRequired = check.AsRequired(IsPositiveMoment, IsXReinforcing);

			foreach (Point3D point in pts)
			{
				double bufferVal = 0.0;
				var ipt = new CoreGraphics.Point3D(point.X, point.Y, 0.0);

				switch (DesignFilter.Filter.PlateResultType)
				{
					case DesignViewResult.SteelSuggested:
						switch (DesignFilter.Filter.PlatePatternBoundary)
						{
							case ReinforcingPatternBoundary.BySlab:
								bufferVal = GetBoundaryAsValue(pts);
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByColumnLines:
								bufferVal = GetColumnLineAsValue(poly.Centroid);
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByPlates:
								var steel = check.MomentSteel(IsPositiveMoment, IsXReinforcing);
								bufferVal = steel != null ? steel?.AreaPerInch ?? 10.0 : 10.0;
								bufferVal = GetSuggestedBarValueForTexture(bufferVal);
								break;
						}
						break;
					case DesignViewResult.SteelRequired:
						switch (DesignFilter.Filter.PlatePatternBoundary)
						{
							case ReinforcingPatternBoundary.BySlab:
								bufferVal = GetBoundaryAsValue(pts);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByColumnLines:
								bufferVal = GetColumnLineAsValue(poly.Centroid);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
							case ReinforcingPatternBoundary.ByPlates:
								System.Collections.Generic.IEnumerable<Tuple<IPoint3D, double>> section = asRequired.Where(s => s.Item1.IsSameLocation(ipt));
								if (section.Any())
									bufferVal = section.Max(s => s.Item2);
								bufferVal = (double)VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(bufferVal);
								break;
						}
						break;
					// PlateNeedsSplit returns false for bearing unity, so this method isn't meant
					// to see that result type and asserts if it does.
					case DesignViewResult.BearingUnity:
						bufferVal = 0.0;
						Debugging.AssertCondition(false, "bad call to GetInsideTextures");
						break;
					case DesignViewResult.ShearFactor:
						var shearSection = shearFactors.Where(s => s.Item1.IsSameLocation(ipt));
						if (shearSection.Any())
							bufferVal = shearSection.Max(s => s.Item2);
						break;
				}
				buffer.Add(new Tuple<double, Point3D>(bufferVal, point));
			}
			return buffer;
		}

		/// <summary>
		/// Finds the slab boundaries under the given points and returns their result value. If one
		/// boundary lies under every point, only the first such boundary is used; otherwise the
		/// values of all boundaries found are averaged. With four points where area A is found at
		/// all four and B at two, only A counts.
		/// </summary>
		private double GetBoundaryAsValue(IEnumerable<Point3D> pts)
		{
			// The per-boundary results are built once and cached in a static field until
			// ResetBoundaryInformation clears them.
			if (BoundaryAreaResults == null)
				BoundaryAreaResults = RegionAreaOfSteel(Areas(), a => a.OutsideBoundary);

			Debugging.AssertCondition(BoundaryAreaResults != null && BoundaryAreaResults.Count > 0, "Bad boundary results ");

			List<Area> foundBoundaries = new List<Area>();
			List<int> foundBoundariesCount = new List<int>();
			foreach (Point3D to in pts)
			{
				// A point inside nested or overlapping areas counts toward each of them.
				foreach (Area boundary in VF.Controller.Project.BoundariesAt(to.X, to.Y))
				{
					if (foundBoundaries.Contains(boundary))
						foundBoundariesCount[foundBoundaries.IndexOf(boundary)]++;
					else
					{
						foundBoundaries.Add(boundary);
						foundBoundariesCount.Add(1);
					}
				}
			}

			// restrict to boundaries appearing in all points, if any
			List<Area> consensus = new List<Area>();
			if (foundBoundariesCount.Any(ac => ac == pts.Count()))
				consensus.Add(foundBoundaries[foundBoundariesCount.IndexOf(pts.Count())]);
			else
				consensus = foundBoundaries;

			double single = 0.0;
			foreach (Area boundary in consensus)
			{
				if (BoundaryAreaResults.ContainsKey(boundary))
				{
					var results = BoundaryAreaResults[boundary];
					// Suggested steel reads the first tuple item and required steel the second;
					// other result types add nothing.
					if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelSuggested)
						single += results.Item1;
					else if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired)
						single += results.Item2;
				}
			}
			single /= consensus.Count;

			return single;
		}

		/// <summary>
		/// Returns the cached result of the first column-line box that contains the centroid, or
		/// 0.0 when no box does.
		/// </summary>
		private double GetColumnLineAsValue(IPoint3D centroid)
		{
			if (ColumnLineResults == null)
				ColumnLineResults = RegionAreaOfSteel(ColumnLineBoxes(), b => b);

			Debugging.AssertCondition(ColumnLineResults != null && ColumnLineResults.Count > 0, "Bad column line results ");

			var box = ColumnLineResults.FirstOrDefault(res => res.Key.IsPointContained(centroid));
			// FirstOrDefault on a dictionary gives a default pair with a null Value when nothing
			// matches.
			if (box.Value != null)
			{
				var results = box.Value;
				if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelSuggested)
					return results.Item1;
				else if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired)
					return results.Item2;
			}

			return 0.0;
		}

		/// <summary>
		/// True when the filter selects X-direction reinforcing.
		/// </summary>
		public static bool IsXReinforcing
		{
			get { return DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X; }
		}

		/// <summary>
		/// True when the filter selects the top layer; this reads the filter directly, with no
		/// local-Z swap.
		/// </summary>
		public static bool IsPositiveMoment
		{
			get { return DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top; }
		}

        /// <summary>
        /// Clears both static region caches so the next lookup rebuilds them from the current
        /// project.
        /// </summary>
        public static void ResetBoundaryInformation()
        {
            BoundaryAreaResults = null;
            ColumnLineResults = null;
        }

		private static Dictionary<Area, Tuple<double, double>> BoundaryAreaResults = null;
		private static Dictionary<IPolygon3D, Tuple<double, double>> ColumnLineResults = null;

		/// <summary>
		/// For each region, finds the largest area provided by any design plate overlapping it and
		/// keeps only regions whose value is above zero. The first tuple item holds that area and
		/// the second holds 0.0.
		/// </summary>
		private static Dictionary<T, Tuple<double, double>> RegionAreaOfSteel<T>(IEnumerable<T> boundaries, Func<T, IPolygon3D> transform)
		{
			return boundaries.Select(boundary => new
			{
				Key = boundary,
				AreaProvided = IntersectedPlates(transform(boundary)).MaxOrZero(plate => AreaProvided(plate)),
			}).Where(pair => pair.AreaProvided > 0)
			  .Aggregate(new Dictionary<T, Tuple<double, double>>(), (dictionary, box) => dictionary
					.AddExpression(box.Key, Tuple.Create(box.AreaProvided, 0.0)));
		}

		/// <summary>
		/// Uses the column-line grid boxes, dropping any that are null.
		/// </summary>
		private static IEnumerable<IPolygon3D> ColumnLineBoxes()
		{
			return VF.Controller.Project.ColumnLines.NamedBoxes()
				.Select(pair => pair.Item2)
				.Where(boundary => boundary != null);
		}

		/// <summary>
		/// Hole areas are excluded from the slab boundaries.
		/// </summary>
		private static IEnumerable<Area> Areas()
		{
			return VF.Controller.Project.Areas.Where(a => !a.IsHole);
		}

		private static IEnumerable<DesignPlate> IntersectedPlates(IPolygon3D boundary)
		{
			return VF.Controller.Project.Design.DesignPlates.Where(plate => plate.Plate.Overlaps(boundary));
		}

		/// <summary>
		/// Area provided by a plate's moment steel for the filter's layer and direction, or 10.0
		/// when it has none.
		/// </summary>
		private static double AreaProvided(DesignPlate plate)
		{
			return plate.Check.MomentSteel(IsPositiveMoment, IsXReinforcing)?.AreaPerInch ?? 10.0;
		}

		/// <summary>
		/// Reports whether the points fall in different column-line grid boxes. It compares the
		/// first corner of each point's box with that of the first point and returns true on the
		/// first difference, or false for empty input or when all points share one box.
		/// </summary>
		private bool CrossesColumnLines(IEnumerable<IPoint3D> poly)
		{
			ColumnLines clines = VF.Controller.Project.ColumnLines;
			IPoint3D box = null;
			foreach (var pt in poly)
			{
				var cline = clines.BoundingBox(pt);
				if (box == null)
					box = cline.Corner(0);
				else if (!box.IsSameLocation(cline.Corner(0)))
					return true;
			}
			return false;
		}
	}
}
