/*
 * Draws one plate in the results view, moved by the analysis displacements and coloured by
 * per-corner values. RefreshGeometry builds the corner points from the node coordinates plus
 * amplified displacements, can shrink them toward the centroid, clears the old visuals and lets
 * the base class rebuild the mesh. It then reapplies any saved corner values through SetTexture.
 * SetTexture turns each corner value into a texture coordinate along the gradient brush.
 * FlyOverText lists the range of each slab result type, using GetResultRange. Both RefreshGeometry
 * and FlyOverText read mResult, so UpdateResult must have supplied a PlateResult first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Ab3d.Controls;

using IXRARIX.UI.Graphics;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.UI.Utilities;

using Point3D = IXRARIX.Core.Geometry.Point3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    /// <summary>
    /// Class for plate visual in results analysis (not modeling)
    /// </summary>
    public partial class PlateResultVisual : PlateVisual
    {
        /// <summary>
        /// Result set by UpdateResult; it stays null when the Result passed in is not a
        /// PlateResult.
        /// </summary>
        private PlateResult mResult = null;

        //Temporarily storing the values to be written to Texture
        private double[] mTextures;

        /// <summary>
        /// Overridden preferences for the plate visual
        /// </summary>
        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                // Builds the shared materials and preferences lazily, on first use.
                if (lineMaterial == null)
                    UpdateStaticObjects();
                if (mPlate != null)
                {
                    Color c = mPlate.Material.Color.ToMediaColor();
                    // A new brush is made only when the plate material colour has changed, and
                    // that new brush is given half opacity.
                    if (platePreferences.NormalBrush.Color != c)
                    {
                        platePreferences.NormalBrush = new SolidColorBrush(c);
                        platePreferences.NormalBrush.Opacity = 0.5;
                    }
                }
                return platePreferences;
            }
        }

        /// <summary>
        /// Storing for future use in authoring
        /// </summary>
        protected IXRARIX.VisualFoundation.Data.Structure.Plate mPlate = null;

        /// <summary>
        /// Name of the modeling plate that this was made from
        /// </summary>
        public string PlateName { get { return mPlate.Name; } }

        /// <summary>
        /// Updating with new result
        /// </summary>
        /// <param name="r"></param>
        public override void UpdateResult(Result r)
        {
            // The as cast yields null for any other result type.
            mResult = r as PlateResult;
            dataObject = mResult;
            // Specifically need not to set mTextures here, because they are set in SetTexture.
        }

        protected override void RefreshGeometry()
        {
            // Picks the corner order from the plate's winding; n4 is left null unless the plate
            // has four nodes.
            List<Node> nodes = mPlate.ReferencedNodes.ToList();
            if (mPlate.HasClockwiseOrdering)
            {
                n1 = nodes[2];
                n2 = nodes[1];
                n3 = nodes[0];
                n4 = null;
                if (nodes.Count == 4)
                    n4 = nodes[3];
            }
            else
            {
                n1 = nodes[0];
                n2 = nodes[1];
                n3 = nodes[2];
                n4 = null;
                if (nodes.Count == 4)
                    n4 = nodes[3];
            }
            // A triangle has three corners and anything else is treated as four, matching the
            // count checked in SetTexture.
            int N = 4;//Number of points to deal with
            if (mPlate.IsATriangle)
            {
                N = 3;
            }
            List<Point3D> points = new List<Point3D>();
            double dac = DisplacementAmplificationFactor;
            // Corner i pairs nodes[i] with mResult.Result(i). X and Y add the amplified
            // displacement to the node position, e.g. X 10 with GlobalX 0.01 and factor 100 gives
            // 11, while Z takes only the amplified displacement.
            for (int i = 0; i < N; i++)
            {
                IPlateResultLocation r = mResult.Result(i);
                points.Add(new Point3D(nodes[i].X + r[PlateDisplacement.GlobalX] * dac, nodes[i].Y + r[PlateDisplacement.GlobalY] * dac, r[PlateDisplacement.GlobalZ] * dac));
            }
            n1 = points[0];
            n2 = points[1];
            n3 = points[2];
            if (N == 4)
                n4 = points[3];
            else
                n4 = null;
            // Moves each corner 20 percent of the way to the plate centroid, e.g. corner X 10 with
            // centroid X 5 becomes 9, so neighbouring plates show gaps between them.
            if (ResultFilter.Filter.ShowSlabShrink)
            {
                IPoint3D centroid = mPlate.Centroid;
                n1 = new Point3D(n1.X * .8 + centroid.X * .2, n1.Y * .8 + centroid.Y * .2, n1.Z * .8 + centroid.Z * .2);
                n2 = new Point3D(n2.X * .8 + centroid.X * .2, n2.Y * .8 + centroid.Y * .2, n2.Z * .8 + centroid.Z * .2);
                n3 = new Point3D(n3.X * .8 + centroid.X * .2, n3.Y * .8 + centroid.Y * .2, n3.Z * .8 + centroid.Z * .2);
                if (nodes.Count == 4)
                    n4 = new Point3D(n4.X * .8 + centroid.X * .2, n4.Y * .8 + centroid.Y * .2, n4.Z * .8 + centroid.Z * .2);
            }
            // Both child collections are cleared before the base rebuild so old meshes do not stay
            // on screen next to the new ones.
            pictureViewVisuals.Children.Clear();
            lineViewVisuals.Children.Clear();

            base.RefreshGeometry();

            // Saved values are reapplied only when a gradient brush also exists; this call passes
            // no brush, so mTextures is not overwritten.
            if (mTextures != null && mGradientBrush != null)
                SetTexture(mTextures);
        }

        /// <summary>
        /// Sets the color textures of the plate
        /// </summary>
        /// <param name="values">One value for each of the corners, normally in the range [0,1]</param>
        /// <param name="brush">The order for the delivered values is 0) lower left, 1) lower right, 2) upper right, 3) upper left, assuming plate is horizontal</param>
        public void SetTexture(double[] values, Brush brush = null)
        {
            // An array whose length differs from the corner count is ignored without any change.
            int N = 4;//Number of points to deal with
            if (mPlate.IsATriangle)
            {
                N = 3;
            }
            if (values.Length != N)
            {
                return;
            }
            // Calls without a brush, such as the one from RefreshGeometry, reuse the stored values
            // instead of replacing them.
            if (brush != null)
            {
                //Only save these if actually sent in a new shadeing brush
                mTextures = new double[N];
                for (int i = 0; i < N; i++)
                {
                    mTextures[i] = values[i];
                }
            }
            // Picture quality colours the solid mesh and other qualities colour the line-view
            // plane, each only when its geometry already exists.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                if (pictureViewVisuals.Children.Count < 1)
                    return;
                if (pictureViewObject.Geometry == null)
                    return;
                MeshGeometry3D picturedGeometry = (MeshGeometry3D)pictureViewObject.Geometry;
                if (picturedGeometry == null)
                    return;
                // The value becomes the horizontal texture coordinate and the vertical one stays
                // at 0.5, so a value of 0.25 samples the brush a quarter of the way across its
                // middle line.
                Point p1 = new Point(values[0], .5);
                Point p2 = new Point(values[1], .5);
                Point p3 = new Point(values[2], .5);
                Point p4;
                if (N == 4)
                {
                    p4 = new Point(values[3], .5);
                    // Texture coordinates match mesh positions by index, so the corner sequence is
                    // repeated, six times for a quad and eight times for a triangle, giving 24
                    // entries either way.
                    picturedGeometry.TextureCoordinates = new PointCollection(new Point[] { p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4, p1, p2, p3, p4 });
                }
                else
                {
                    picturedGeometry.TextureCoordinates = new PointCollection(new Point[] { p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3, p1, p2, p3 });
                }
            }
            else
            {
                if (lineViewPlane.Geometry == null)
                    return;
                MeshGeometry3D picturedGeometry = (MeshGeometry3D)lineViewPlane.Geometry;
                if (picturedGeometry == null)
                    return;
                // The plane is expected to hold each corner twice; with another count the
                // coordinates would not line up, so nothing is set.
                if (picturedGeometry.Positions.Count != N * 2)
                    return;
                // The two loops write the same N coordinates one after another, one set for each
                // copy of the corners.
                picturedGeometry.TextureCoordinates = new PointCollection();
                for (int i = 0; i < N; i++)
                {
                    Point p = new Point(values[i], .5);
                    picturedGeometry.TextureCoordinates.Add(p);
                }
                for (int i = 0; i < N; i++)
                {
                    Point p = new Point(values[i], .5);
                    picturedGeometry.TextureCoordinates.Add(p);
                }
            }
            // The brush is replaced only after the coordinates are in place, and only when a new
            // one was passed in.
            if (brush != null)
            {
                this.ReplaceNormalBrush(brush);
            }
        }

        /// <summary>
        /// Overridden Flyover text
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                // Builds the tooltip as a heading plus one line for each shown result type.
                string text = "Plate: " + mResult.Name;

                foreach (ResultFilter.SlabResultType rt in Enum.GetValues(typeof(ResultFilter.SlabResultType)))
                {
                    //Skip the None option
                    if (rt == ResultFilter.SlabResultType.None)
                        continue;
                    bool show = false;
                    // With the filter at None every type is listed; otherwise only the selected
                    // type is.
                    if (ResultFilter.Filter.SlabResult == ResultFilter.SlabResultType.None)
                    {
                        show = true;
                    }
                    else
                    {
                        show = ResultFilter.Filter.SlabResult == rt;
                    }
                    if (show)
                    {
                        // The converter maps display names to types, so the name is found by
                        // taking the key at the same index as rt among the values. This needs keys
                        // and values to be listed in matching order.
                        int index = ResultFilter.mSlabResultConverter.Values.ToList().IndexOf(rt);
                        string name = ResultFilter.mSlabResultConverter.Keys.ToList()[index];
                        ETUnit unit;
                        double[] range = GetResultRange(rt, out unit);
                        // A range that is zero at both ends is skipped; for Bearing the tooltip
                        // says the plate is not bearing instead.
                        if (range[0].IsZero() && range[1].IsZero())
                        {
                            if (rt == ResultFilter.SlabResultType.Bearing)
                                text += "\n Not bearing";
                            continue;
                        }

                        // Equal ends print one value; otherwise the line reads min --> max in the
                        // type's unit.
                        if (DoubleUtility.Equals(range[0], range[1]))
                        {
                            //Show a single value
                            text += "\n " + name + ": " + Unit.show(unit, range[0]);
                        }
                        else
                        {
                            //Show from min to max
                            text += "\n " + name + ": " + Unit.show(unit, range[0]) + " --> " + Unit.show(unit, range[1]);
                        }
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// Returns the result range of the specified type
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private double[] GetResultRange(ResultFilter.SlabResultType rt, out ETUnit unit)
        {
            // Chooses the value series and display unit for the requested type; a type without a
            // case throws.
            PlateResult pr = mResult;
            unit = ETUnit.UNITLESS_UNIT;
            IReadOnlyList<double> vals;
            switch (rt)
            {
                case ResultFilter.SlabResultType.dz:
                    vals = pr.Displacements(PlateDisplacement.LocalZ);
                    unit = ETUnit.LENGTH_LARGE_UNIT;
                    break;
                case ResultFilter.SlabResultType.MX:
                    vals = pr.Forces(PlateGlobalForce.MomentX);
                    unit = ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                case ResultFilter.SlabResultType.MY:
                    vals = pr.Forces(PlateGlobalForce.MomentY);
                    unit = ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                case ResultFilter.SlabResultType.VX:
                    vals = pr.Forces(PlateGlobalForce.ShearX);
                    unit = ETUnit.LINEAR_FORCE_UNIT;
                    break;
                case ResultFilter.SlabResultType.VY:
                    vals = pr.Forces(PlateGlobalForce.ShearY);
                    unit = ETUnit.LINEAR_FORCE_UNIT;
                    break;
                case ResultFilter.SlabResultType.Bearing:
                    vals = pr.BearingPressures();
                    unit = ETUnit.PRESSURE_UNIT;
                    break;
                case ResultFilter.SlabResultType.MXY:
                    vals = pr.Forces(PlateGlobalForce.MomentXY);
                    unit = ETUnit.LINEAR_MOMENT_UNIT;
                    break;
                default:
                    throw new IXRARIXException("Add new VAResultFilter.PlateResultType?");
            }
            // The range starts inverted so the first value sets both ends, e.g. values 3, -1, 2
            // give {-1, 3}. With no values it keeps these starting extremes.
            double[] range = { double.MaxValue, double.MinValue };
            foreach (double d in vals)
            {
                range[0] = Math.Min(range[0], d);
                range[1] = Math.Max(range[1], d);
            }
            return range;
        }
    }
}
