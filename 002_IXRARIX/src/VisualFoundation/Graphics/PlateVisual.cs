/*
 * Builds the WPF 3D geometry for one plate: a flat two-sided surface for line views and a slab of
 * the plate's thickness for picture views. Both are cut from shared, frozen index tables that
 * InitializeClass creates once, and each instance fills in its own corner positions. Update
 * compares the cached corner nodes and thickness with the plate and, on any change, clears both
 * model groups and marks the transform unset. The next RefreshGeometry then reapplies the
 * transformation and SetupVisuals rebuilds whatever is missing. Brushes and line materials are
 * static, shared by all plates, and rebuilt whenever the graphics preferences change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
   /// <summary>
   /// Draws a triangular or quadrilateral plate, taking its corner nodes and thickness from the
   /// Plate it wraps.
   /// </summary>
   public class PlateVisual : VFBaseVisual3D
   {
      /// <summary>
      /// Thickness in pixels from GraphicSizes, refreshed by UpdateStaticObjects; it becomes the
      /// line pixel size in platePreferences.
      /// </summary>
      public static int plateSize;
      public static System.Windows.Media.Color plateColor;
      /// <summary>
      /// Opacity given to every plate brush, including the cached ones in plateMaterials.
      /// </summary>
      public static double plateOpacity = 0.99;
      /// <summary>
      /// One preference object shared by every plate; the Preferences getter swaps its brushes to
      /// match whichever plate asks.
      /// </summary>
      protected static BaseVisual3D.PreferenceData platePreferences = null;

      protected static System.Windows.Media.Media3D.DiffuseMaterial lineMaterial = null;
      protected static System.Windows.Media.Media3D.DiffuseMaterial hazyLineMaterial = null;

      /// <summary>
      /// Brush cache keyed by color: the Preferences getter adds a brush only when no cached brush
      /// has that color, and nothing removes one, so it holds one brush per distinct color
      /// requested.
      /// </summary>
      private static List<System.Windows.Media.SolidColorBrush> plateMaterials =
         new List<System.Windows.Media.SolidColorBrush>();

      static private System.Windows.Media.Media3D.MeshGeometry3D triangleMesh = null; // These are what we need to "store" the faces.
      /// <summary>
      /// Index tables for the thick slab, built once in InitializeClass; each plate clones one and
      /// sets its own Positions.
      /// </summary>
      static private System.Windows.Media.Media3D.MeshGeometry3D quadrilateralMesh = null;
      /// <summary>
      /// Index tables for the flat two-sided surface shown in line views.
      /// </summary>
      static private System.Windows.Media.Media3D.MeshGeometry3D trianglePlaneMesh = null;
      static private System.Windows.Media.Media3D.MeshGeometry3D quadrilateralPlaneMesh = null;
      static private System.Windows.Media.Media3D.MeshGeometry3D boxLineMesh = null;
      protected static System.Windows.Media.Media3D.MeshGeometry3D PlateUnitLine = null;

      /// <summary>
      /// Subscribes once per process, so a preferences change rebuilds the static brushes and
      /// materials for all plates together.
      /// </summary>
      static PlateVisual()
      {
         BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="p"></param>
      public PlateVisual(Plate p, VisualObjectType type, GraphicObjectLayer myLayer)
         : base(p, type, myLayer)
      {
         mPlate = p;
         mLayer = myLayer;

         // The offset and selection-shrink flags combine into a single VisualTransform, and the
         // picture view is handed the same object, so both views move together.
         lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);
         pictureViewTransform = lineViewTransform;

         lineViewVisuals = new System.Windows.Media.Media3D.Model3DGroup();
         pictureViewVisuals = new System.Windows.Media.Media3D.Model3DGroup();

         // Boundary line visual; it is added to Children only when CreateLines runs, and
         // SetupVisuals hides it when it rebuilds the slab.
         mLineVisual = new BaseMultiLineVisual3D(this);
         mAssignBackMaterial = true;

      }
      private static void OnPreferencesChange(object sender, EventArgs args)
      {
         UpdateStaticObjects();
      }

      /// <summary>
      /// This function is used to initialize the static objects used by plate visuals.
      /// Since these classes are Singelton objects, this function only needs to be
      /// called once during the lifespan of the program. 
      ///
      /// This initialization is done whenever InitializeClass gets called, but it may
      /// also be needed if the floor plate color is changed in preferences.
      /// </summary>

      public static void UpdateStaticObjects()
      {
         // Reads the current preferences, so calling this again after a change picks up the new
         // thickness and plate color.
         plateSize = GraphicSizes.PlateThickness;
         plateColor = ColorUtility.ToMediaColor(ProgramColors.MeshedPlateColorPreference.ColorValue);

         // The normal brush and the line brush start out as two separate brushes of the same
         // color, which the Preferences getter later compares against the plate's color.
         platePreferences = new PreferenceData(plateSize,
                                               new System.Windows.Media.SolidColorBrush(plateColor),
                                               new System.Windows.Media.SolidColorBrush(plateColor),
                                               plateOpacity);

         lineMaterial = new System.Windows.Media.Media3D.DiffuseMaterial(System.Windows.Media.Brushes.Black);
         lineMaterial.Freeze();
         // Black at opacity 0.25, a faded version of lineMaterial.
         hazyLineMaterial = new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black) { Opacity = 0.25 });
         hazyLineMaterial.Freeze();

         // A unit segment along Z from the origin at the preference pixel size; it and its
         // collections are frozen so every plate can share it.
         PlateUnitLine = Line(new System.Windows.Media.Media3D.Point3D(0, 0, 0), new System.Windows.Media.Media3D.Point3D(0, 0, 1), platePreferences.PixelSize, 4, false, false);
         PlateUnitLine.Positions.Freeze();
         PlateUnitLine.TriangleIndices.Freeze();
         PlateUnitLine.Freeze();
      }

      /// <summary>
      /// Only called during creation
      /// </summary>
      protected override void InitializeClass()
      {
         // lineMaterial serves as the marker for whether the static objects exist yet; it stays
         // null until UpdateStaticObjects has run once.
         if (lineMaterial == null)
         {
            UpdateStaticObjects(); // This method is called to initialize all of the static objects used by this class.
         }
         
         if (triangleMesh == null)
         {
            triangleMesh = new System.Windows.Media.Media3D.MeshGeometry3D();
            // Positions used with this table are top p5,p6,p7 at 0-2, bottom p1,p2,p3 at 3-5, and
            // three more copies at 6-23. 0,1,2 is the top face and 3,5,4 the bottom face with
            // reversed winding. The side quads draw only on the copies, so they share no vertex
            // with the top or bottom face.
            triangleMesh.TriangleIndices = new Int32Collection(new int[] {
            0,1,2, 
            7,6,9, 9,10,7, 
            14,13,16, 16,17,14, 
            18,20,23, 23,21,18, 
            3,5,4 });
            triangleMesh.TriangleIndices.Freeze();
         }
         if (quadrilateralMesh == null)
         {
            quadrilateralMesh = new System.Windows.Media.Media3D.MeshGeometry3D();
            // Same layout for four corners: top p5-p8 at 0-3 and bottom p1-p4 at 4-7, each face
            // split along the 1-3 diagonal. 5,4,7 and 6,5,7 reverse the bottom winding, and the
            // four side quads use indices 8-23.
            quadrilateralMesh.TriangleIndices = new Int32Collection(new int[] { 
            0,1,3, 1,2,3, 
            9,8,12, 12,13,9, 
            18,17,21, 21,22,18, 
            11,10,14, 14,15,11, 
            16,19,23, 23,20,16, 
            5,4,7, 6,5,7 });
            quadrilateralMesh.TriangleIndices.Freeze();
         }
         if (trianglePlaneMesh == null)
         {
            trianglePlaneMesh = new System.Windows.Media.Media3D.MeshGeometry3D();
            // Positions are p1,p2,p3 twice; 0,1,2 and 3,5,4 are the same triangle wound both ways,
            // so the surface shows from either side.
            trianglePlaneMesh.TriangleIndices = new Int32Collection(new int[] {
            0,1,2,3,5,4});
            trianglePlaneMesh.TriangleIndices.Freeze();
         }
         if (quadrilateralPlaneMesh == null)
         {
            quadrilateralPlaneMesh = new System.Windows.Media.Media3D.MeshGeometry3D();
            // Four corners listed twice; the second pair of triangles repeats the first with
            // reversed winding, so both faces of the quad are drawn.
            quadrilateralPlaneMesh.TriangleIndices = new Int32Collection(new int[] { 
            0,1,3,1,2,3,5,4,7,6,5,7 });
            quadrilateralPlaneMesh.TriangleIndices.Freeze();
         }
         if (boxLineMesh == null)
         {
            boxLineMesh = new System.Windows.Media.Media3D.MeshGeometry3D();
            // Eight triangles forming four quads; the indices go up to 15, so any mesh cloned from
            // this table needs at least sixteen positions.
            boxLineMesh.TriangleIndices = new Int32Collection(new int[] {
            1,0,5, 0,4,5,
            10,9,14, 9,13,14, 
            3,2,7, 2,6,7, 
            8,11,12, 11,15,12, 
         });
            boxLineMesh.TriangleIndices.Freeze();
         }
      }

      protected override BaseVisual3D.PreferenceData Preferences
      {
         get
         {
            if (lineMaterial == null) UpdateStaticObjects();

            if (mPlate != null)
            {
               // Picture views use the preference plate color; flat line views switch to the color
               // of the plate's material.
               System.Windows.Media.Color color = plateColor;
               if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FLAT_LINE_VIEW_QUALITY)
               {
                  color = ColorUtility.ToMediaColor(mPlate.Material.Color);
               }

               // The shared preferences are touched only when a brush differs from the wanted
               // color. For example, after a steel-colored plate sets them, a default-colored
               // plate finds a mismatch and takes the default brush, creating and caching it on
               // first use.
               if ((platePreferences.NormalBrush.Color != color) || (platePreferences.LineBrush.Color != color))
               {
                  System.Windows.Media.SolidColorBrush brush = plateMaterials.Find(delegate(System.Windows.Media.SolidColorBrush m)
                  {
                     return m.Color == color;
                  });

                  if (brush == null) // Didn't find one..lets create it.
                  {
                     brush = new System.Windows.Media.SolidColorBrush(color);
                     brush.Opacity = plateOpacity;
                     plateMaterials.Add(brush);
                  }

                  // All three brush slots point at one brush, so the next comparison sees the
                  // normal brush and the line brush agree.
                  platePreferences.NormalBrush = brush;
                  platePreferences.MaterialBrush = platePreferences.NormalBrush;
                  platePreferences.LineBrush = platePreferences.MaterialBrush;
               }
            } // End if != null

            return platePreferences;

         }
      }

      /// <summary>
      /// This is to take the points and convert them to the points what will be used to generate the mesh.
      /// There are six points per point in the mesh.
      /// _____
      ///  /\ /
      ///  \/_/
      /// </summary>
      protected void SetupVisuals()
      {
         // Check to see if it is a triangle.
         bool isTri = (n4 == null) || (n4 == n1);

         // Rebuilds only when the plane is absent or was cleared out of the group, which
         // SetTransformation and Update do to force a rebuild.
         if ((lineViewPlane == null)
             || (!lineViewVisuals.Children.Contains(lineViewPlane)))
         {
            Point3D p1 = new Point3D(n1.X, n1.Y, n1.Z);
            Point3D p2 = new Point3D(n2.X, n2.Y, n2.Z);
            Point3D p3 = new Point3D(n3.X, n3.Y, n3.Z);
            // For a triangle p4 stays at the origin and is never placed into a mesh.
            Point3D p4 = new Point3D();
            if (!isTri)
            {
               p4 = new Point3D(n4.X, n4.Y, n4.Z);
            }
            MeshGeometry3D plateMesh = new MeshGeometry3D();

            if (!isTri)
            {
               plateMesh = quadrilateralPlaneMesh.Clone();
               // The corners are listed twice to match the eight indices of the two-sided plane
               // table.
               plateMesh.Positions = new Point3DCollection(new Point3D[] { p1, p2, p3, p4, p1, p2, p3, p4 });
               plateMesh.Positions.Freeze();
            }
            else
            {
               plateMesh = trianglePlaneMesh.Clone();
               plateMesh.Positions = new Point3DCollection(new Point3D[] { p1, p2, p3, p1, p2, p3 });
               plateMesh.Positions.Freeze();
            }
            lineViewPlane = new GeometryModel3D();
            lineViewPlane.Geometry = plateMesh;
            lineViewPlane.Material = Material;
            // Pixel transformations are cleared before the new model replaces the old one in
            // lineViewVisuals.
            ClearPixelTransformations();
            lineViewVisuals.Children.Clear();
            lineViewVisuals.Children.Add(lineViewPlane);
            lineViewVisuals.Transform = lineViewTransform.Transform;
            // The assertion expects RefreshGeometry to have applied a transformation before this
            // method runs.
            Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");
         }

         if ((pictureViewObject == null)
             || (!pictureViewVisuals.Children.Contains(pictureViewObject)))
         {
            //Find the vector from p1 to p2 calculate the offset in x, y and z then add it back to all the points
            IXRARIX.Core.Geometry.Vector3D vectOne = new IXRARIX.Core.Geometry.Vector3D(n2, n1);
            IXRARIX.Core.Geometry.Vector3D vectTwo = new IXRARIX.Core.Geometry.Vector3D(n3, n1);
            // Crossing the two edge vectors that start at n1 gives the plate normal, which is
            // normalized so the offsets below scale with thickness alone.
            IXRARIX.Core.Geometry.Vector3D normal = vectOne.Cross(vectTwo);
            normal.Normalize();
            IXRARIX.Core.Geometry.Vector3D vectThickness = normal.Cross(vectOne);
            // Each face sits half the thickness from the nodes. For example, with thickness 10 and
            // normal (0,0,1), p1-p4 drop to z-5 and p5-p8 rise to z+5.
            double offSetX = mThickness / 2 * normal.X;
            double offSetY = mThickness / 2 * normal.Y;
            double offSetZ = mThickness / 2 * normal.Z;

            Point3D p1 = new Point3D(n1.X - offSetX, n1.Y - offSetY, n1.Z - offSetZ);
            Point3D p2 = new Point3D(n2.X - offSetX, n2.Y - offSetY, n2.Z - offSetZ);
            Point3D p3 = new Point3D(n3.X - offSetX, n3.Y - offSetY, n3.Z - offSetZ);
            Point3D p4 = new Point3D();
            if (!isTri)
            {
               p4 = new Point3D(n4.X - offSetX, n4.Y - offSetY, n4.Z - offSetZ);
            }
            Point3D p5 = new Point3D(n1.X + offSetX, n1.Y + offSetY, n1.Z + offSetZ);
            Point3D p6 = new Point3D(n2.X + offSetX, n2.Y + offSetY, n2.Z + offSetZ);
            Point3D p7 = new Point3D(n3.X + offSetX, n3.Y + offSetY, n3.Z + offSetZ);
            Point3D p8 = new Point3D();
            if (!isTri)
            {
               p8 = new Point3D(n4.X + offSetX, n4.Y + offSetY, n4.Z + offSetZ);
            }
            MeshGeometry3D plateMesh;

            if (!isTri)
            {

               plateMesh = quadrilateralMesh.Clone();
               // Three copies of the eight corners supply the 24 positions that quadrilateralMesh
               // indexes.
               plateMesh.Positions = new Point3DCollection(new Point3D[] {
                  p5,p6,p7,p8, p1,p2,p3,p4,// Top and bottom.
                  p5,p6,p7,p8, p1,p2,p3,p4,// Top and bottom.
                  p5,p6,p7,p8, p1,p2,p3,p4});// Top and bottom.
               plateMesh.Positions.Freeze();
            }
            else
            {
               plateMesh = triangleMesh.Clone();
               // Four copies of the six corners give 24 positions, of which triangleMesh uses
               // 0-23.
               plateMesh.Positions = new Point3DCollection(new Point3D[] {
                  p5,p6,p7, p1,p2,p3,
                  p5,p6,p7, p1,p2,p3,
                  p5,p6,p7, p1,p2,p3,
                  p5,p6,p7, p1,p2,p3,});
               plateMesh.Positions.Freeze();
            }
            pictureViewObject = new GeometryModel3D();
            pictureViewObject.Geometry = plateMesh;
            pictureViewObject.Material = Material;
            ClearPixelTransformations();
            // Hides the boundary lines whenever the slab is rebuilt; CreateLines makes them
            // visible again.
            mLineVisual.IsVisible = false;
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);
            Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");
            pictureViewVisuals.Transform = pictureViewTransform.Transform;
         }
         // When the picture group holds a second child beside the slab and the line group has only
         // its plane, that second child is copied into the line view as well.
         if (lineViewVisuals.Children.Count() == 1 && pictureViewVisuals.Children.Count() == 2)
         {
            lineViewVisuals.Children.Add(pictureViewVisuals.Children[1]);
         }
      }

      /// <summary>
      /// String to show up in the top
      /// </summary>
      public override System.Collections.Generic.List<IXRARIX.UI.Graphics.GraphicText> Text
      {
         get
         {
            // Builds at most one GraphicText, placed at the plate centroid and oriented along the
            // plate's local X axis. Its paragraph holds one line for each non-empty buffer, in
            // buffer order.
            System.Collections.Generic.List<IXRARIX.UI.Graphics.GraphicText> textList = new List<IXRARIX.UI.Graphics.GraphicText>();
            string buf1, buf2;
            // Each returned buffer is non-null, so the Length checks below cannot throw.
            GetPlatePropertyBuffers(out buf1, out buf2);
            if ((buf1.Length > 0) || (buf2.Length > 0))
            {
               // Display the text right above the surface normal.
               IXRARIX.UI.Graphics.GraphicText graphicText = new IXRARIX.UI.Graphics.GraphicText();
               graphicText.Vector = mPlate.LocalX;
               System.Windows.Media.Media3D.Point3D location = new System.Windows.Media.Media3D.Point3D(mPlate.Centroid.X,
                                                                                                          mPlate.Centroid.Y,
                                                                                                          mPlate.Centroid.Z);
               graphicText.LineSpacing = 0;
               graphicText.Location3D = location;

               if ((buf1.Length > 0) && (buf2.Length > 0))
               {
                  graphicText.Paragraph = new string[2];
                  graphicText.Paragraph[0] = buf1;
                  graphicText.Paragraph[1] = buf2;
                  textList.Add(graphicText);
               }
               else if (buf1.Length > 0)
               {
                  graphicText.Paragraph = new string[1];
                  graphicText.Paragraph[0] = buf1;
                  textList.Add(graphicText);
               }
               else if (buf2.Length > 0)
               {
                  graphicText.Paragraph = new string[1];
                  graphicText.Paragraph[0] = buf2;
                  textList.Add(graphicText);
               }
            }
            return textList;
         }
      }

      /// <summary>
      /// Gets the text shown beside the plate on the screen; both buffers are empty.
      /// </summary>
      private void GetPlatePropertyBuffers(out string buf1, out string buf2)
      {
         buf1 = "";
         buf2 = "";
      }
      /// <summary>
      /// Creates the lines that will make up the boudary of the plate
      /// </summary>
      /// <param name="p1">Corner at p1</param>
      /// <param name="p2">Corner at p2</param>
      /// <param name="p3">Corner at p3</param>
      /// <param name="p4">Corner at p4 or p1 if this is a triangle</param>
      /// <param name="isTri">True if this is a three sided polygon</param>
      private void CreateLines(System.Windows.Media.Media3D.Point3D p1, System.Windows.Media.Media3D.Point3D p2, System.Windows.Media.Media3D.Point3D p3, System.Windows.Media.Media3D.Point3D p4, bool isTri)
      {
         // Line width follows the preference pixel size; it is read from the static preferences,
         // so UpdateStaticObjects must have run first.
         mLineVisual.LineThickness = platePreferences.PixelSize;
         if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
         {
            mLineVisual.LineColor = System.Windows.Media.Colors.Black;
         }
         else
         {
            // In transparent line view the edges use a soft grey with alpha 200 in place of black.
            mLineVisual.LineColor = System.Windows.Media.Color.FromArgb(200, 100, 100, 100);
         }

         System.Windows.Media.Media3D.Point3DCollection points = new Point3DCollection();
         // Points are taken in pairs, one pair per edge: 2-3-3-4-4-1 for a quad gives four edges
         // in eight points, and for a triangle the six points close 3 back to 1.
         points.Add(p1);
         points.Add(p2);
         points.Add(p2);
         points.Add(p3);
         points.Add(p3);

         if (!isTri)
         {
            points.Add(p4);
            points.Add(p4);
            points.Add(p1);
         }
         else
         {
            points.Add(p1);
         }

         points.Freeze();
         mLineVisual.Positions = points;
         // The line visual joins Children once and is reused after that; later calls only replace
         // its positions.
         if (!this.Children.Contains(mLineVisual))
         {
            this.Children.Add(mLineVisual);
         }
         mLineVisual.IsVisible = true;
      }

      /// <summary>
      /// Reconstructs the visual from the datamodel
      /// </summary>
      protected override void RefreshGeometry()
      {
         // SetupVisuals asserts that a transform has been set, so the transformation is applied
         // first after Update has cleared it.
         if (!CurrentTransform.HasBeenSet)
         {
            SetTransformation(BaseVisual3D.ETGraphicChangeType.Everything);
         }

         SetupVisuals();
         base.RefreshGeometry();
         // Snap points are updated last, after the geometry and the base refresh.
         UpdateSnapPoints();
      }

      /// <summary>
      /// Sets the visual transformations of the primative shapes to create
      /// </summary>
      /// <param name="type">Everything means that it needs to be complete</param>
      protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
      {
         // Reentrancy guard: a nested call made while base.SetTransformation runs returns at once.
         if (transforming)
         {
            return;
         }

         transforming = true;
         Transform.Freeze();

         if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FLAT_LINE_VIEW_QUALITY)
         {
            // The constructor gives both fields the same VisualTransform, so with that setup
            // either branch sets the centroid on one shared object.
            pictureViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mPlate.Centroid.X,
                                                          mPlate.Centroid.Y,
                                                          mPlate.Centroid.Z);
         }
         else
         {
            lineViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mPlate.Centroid.X,
                                                       mPlate.Centroid.Y,
                                                       mPlate.Centroid.Z);
         }

         base.SetTransformation(type);

         // A change of everything, of geometry or of the update list empties both groups, so the
         // next SetupVisuals rebuilds the plane and the slab.
         if (type == BaseVisual3D.ETGraphicChangeType.Everything || type == BaseVisual3D.ETGraphicChangeType.Geometry
             || type == BaseVisual3D.ETGraphicChangeType.UpdateList)
         {
            lineViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Clear();
         }

         transforming = false;
      }

      /// <summary>
      /// Assigns the materials used based on the DrawingQuality
      /// </summary>
      protected override void AssignMaterials()
      {
         // Same color rule as CreateLines, applied here so a change of drawing quality recolors
         // the lines without rebuilding them.
         if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
         {
            mLineVisual.LineColor = System.Windows.Media.Colors.Black;
         }
         else
         {
            // This is a soft color, not a bright black.
            mLineVisual.LineColor = System.Windows.Media.Color.FromArgb(200, 100, 100, 100);
         }
         base.AssignMaterials();
      }
      /// <summary>
      /// This function Removes the visuals from the view
      /// </summary>
      public override void RemoveVisual()
      {
         base.RemoveVisual();
      }

      /// <summary>
      /// This function gets the screen ready to redraw itself from the new data values.
      /// </summary>
      public override void Update()
      {
         bool needsReset = false;

         // Result visuals skip the node comparison, so for them only base.Update runs.
         if (!(this is PlateResultVisual))
         {
            // A change between triangle and quadrilateral forces a reset no matter where the nodes
            // are.
            if ((mPlate.IsATriangle && n4 != null) || (!mPlate.IsATriangle && n4 == null))
            {
               needsReset = true;
            }
            else if (n1 == null
                        || !DoubleUtility.IsZero(n1.DistanceSquaredTo(mPlate.ReferencedNode(0)))

                        || n2 == null
                        || !DoubleUtility.IsZero(n2.DistanceSquaredTo(mPlate.ReferencedNode(1)))

                        || n3 == null
                        || !DoubleUtility.IsZero(n3.DistanceSquaredTo(mPlate.ReferencedNode(2)))

                        || ((n4 != null)
                            && (mPlate.ReferencedNode(3) != null)
                            && !DoubleUtility.IsZero(n4.DistanceSquaredTo(mPlate.ReferencedNode(3))))

                        || (!DoubleUtility.Equals(mThickness, mPlate.Thickness)))
            {
               needsReset = true;
            }
         }

         if (needsReset)
         {
            // Cached nodes are replaced with the plate's current references; for a triangle the
            // fourth comes from ReferencedNode(3), which the check above expects to be null.
            n1 = mPlate.ReferencedNode(0);
            n2 = mPlate.ReferencedNode(1);
            n3 = mPlate.ReferencedNode(2);
            n4 = mPlate.ReferencedNode(3);
            mThickness = mPlate.Thickness;

            // This is to trick this object to next time rebuild itself from various nodes on its next refresh.
            pictureViewVisuals.Children.Clear();
            lineViewVisuals.Children.Clear();
            // Marking the transform unset makes the next RefreshGeometry call SetTransformation
            // before SetupVisuals.
            CurrentTransform.HasBeenSet = false;
         }

         base.Update();
      }

      /// <summary>
      /// Gets:  The text for the flyover
      /// </summary>
      public override string FlyOverText
      {
         get
         {
            // Each value after the plate name goes through Unit.show with its own unit kind, and
            // the lines are joined by a newline followed by a space.
            return "Plate: " + dataObject.Name +
                   "\n Thickness: " + Unit.show(ETUnit.LENGTH_SMALL_UNIT,
                                                mPlate.Thickness,
                                                ETUnitFormat.NICE_UNIT,
                                                -1,      // Unit decimal precision.
                                                ETShowUnit.SHOW_UNIT) +
                   "\n Material: " + mPlate.Material.ShortName +
                   "\n Weight: " + Unit.show(ETUnit.FORCE_UNIT,
                                             mPlate.Weight,
                                             ETUnitFormat.NICE_UNIT,
                                             -1,      // Unit decimal precision.
                                             ETShowUnit.SHOW_UNIT) +
                   "\n Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT,
                                           mPlate.Area,
                                           ETUnitFormat.NICE_UNIT,
                                           -1,      // Unit decimal precision.
                                           ETShowUnit.SHOW_UNIT);
         }
      }

      /// <summary>
      /// Clearing n1 makes the next Update see a null node and reload all four nodes from the
      /// plate.
      /// </summary>
      public void ResetNodes()
      {
         n1 = null;
         n2 = null;
         n3 = null;
         n4 = null;
      }

      private Plate mPlate;

      // Nodes are "eaten" from the underlying model and can't be set as part of the construstor.
      // We do it here so that we can then update the points more easily
      protected IPoint3D n1;
      protected IPoint3D n2;
      protected IPoint3D n3;
      protected IPoint3D n4; // Note that n4 may not exist, so we will use a triangular end shape if this is not here.
      /// <summary>
      /// Thickness cached at the last reset; SetupVisuals builds the slab from this value, not from
      /// the plate directly.
      /// </summary>
      protected double mThickness;
      private GraphicObjectLayer mLayer;
      private BaseMultiLineVisual3D mLineVisual;

      /// <summary>
      /// Set only while SetTransformation is running, which is what lets the guard at its start
      /// stop nested calls.
      /// </summary>
      protected bool transforming;
   }
}
