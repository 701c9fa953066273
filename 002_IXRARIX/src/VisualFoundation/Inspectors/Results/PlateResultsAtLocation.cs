/*
 * Shows plate results at a global X/Y point chosen by the user: the displacement, a selectable
 * force component and the bearing pressure, all taken from the first plate result in the visible
 * result case that contains the point. Setting either coordinate or the force type recomputes all
 * four read-only strings through Update, which reports each of them through the notify callback.
 * The coordinates and force type are static, so every instance shares them and a new instance
 * starts from the last values entered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Inspectors.Results
{
    public class PlateResultsAtLocation : UIObject
    {
        public const string CATEGORY_NAME = "Location Results";
        /// <summary>
        /// Called by Update with each recomputed property name; it must be non-null, because the
        /// constructor already calls Update.
        /// </summary>
        private readonly Action<string> mNotify;

        public PlateResultsAtLocation(Action<string> notify)
        {
            mNotify = notify;
            // Fills the read-only strings before the constructor returns.
            Update();
        }

        #region Properties

        private static PlateGlobalForce mForceType = PlateGlobalForce.MomentX;
        private static double mX;
        private static double mY;

        [DisplayName("Location X")]
        [Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
        [Description("The Global X location for results.")]
        public double XLocation
        {
            get => mX;
            set
            {
                // Skips Update when the value is unchanged as judged by DoubleUtility.Equals.
                if (DoubleUtility.Equals(XLocation, value)) return;
                mX = value;
                Update();
            }
        }

        [DisplayName("Location Y")]
        [Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
        [Description("The Global Y location for results.")]
        public double YLocation
        {
            get => mY;
            set
            {
                if (DoubleUtility.Equals(YLocation, value)) return;
                mY = value;
                Update();
            }
        }

        [DisplayName("Plate")]
        [ReadOnly(true)]
        [Description("The plate at the specified location.")]
        public string PlateAtLocation { get; private set; }

        [DisplayName("Displacement")]
        [ReadOnly(true)]
        [Description("The plate displacement at the specified location.")]
        public string DispAtLocation { get; private set; }

        [DisplayName("Force Type")]
        [Description("The plate force type to display at the specified location.")]
        public PlateGlobalForce ForceTypeAtLocation
        {
            get => mForceType;
            set
            {
                if (ForceTypeAtLocation == value) return;
                mForceType = value;
                Update();
            }
        }

        [DisplayName("Force")]
        [ReadOnly(true)]
        [Description("The plate force at the specified location.")]
        public string ForceAtLocation { get; private set; }

        [DisplayName("Bearing")]
        [ReadOnly(true)]
        [Description("The bearing pressure at the specified location.")]
        public string BearingAtLocation { get; private set; }

        #endregion

        private void Update()
        {
            var pt = new Point3D(mX, mY);

            //Get Result & Location
            if (VF.Controller.IsProjectOpen && VF.Controller.Project.Model.HasABoundaryAt(pt, true))
            {
                // The first plate result whose model object contains the point wins; with no
                // visible result case the chain gives null, and the else branch reports that no
                // plate result was found.
                var result = ResultFilter.Filter.VisibleResultCase
                    ?.PlateResults.FirstOrDefault(p => p.ModelObject.IsPointContained(pt, true));
                var location = result?.ResultAtPoint(pt.X, pt.Y);

                if (location != null)
                {
                    PlateAtLocation = result.Plate.Name;
                    // Displacement is the global Z component in small length units, while the
                    // force uses the unit of the chosen force type.
                    DispAtLocation = Core.Units.Unit.ShowWithUnit(location[PlateDisplacement.GlobalZ],
                        Core.Units.ETUnit.LENGTH_SMALL_UNIT);
                    var force = location[ForceTypeAtLocation];
                    var unit = ForceTypeAtLocation.Unit();
                    ForceAtLocation = Core.Units.Unit.ShowWithUnit(force, unit);
                    BearingAtLocation = Core.Units.Unit.ShowWithUnit(location.BearingPressure,
                        Core.Units.ETUnit.PRESSURE_UNIT);
                }
                else
                {
                    PlateAtLocation = "Unable to find the plate result at this location.";
                    // Clears the other three strings so that values from an earlier point are not
                    // shown.
                    BearingAtLocation = ForceAtLocation = DispAtLocation = null;
                }
            }
            else
                DispAtLocation = ForceAtLocation =
                    BearingAtLocation = PlateAtLocation = "Location does not lie on the foundation.";

            // Outside the boundary, or with no project open, all four strings hold the same
            // message; in every branch all four names are notified, while the editable X, Y and
            // force type are not notified here.
            mNotify.Invoke(nameof(PlateAtLocation));
            mNotify.Invoke(nameof(DispAtLocation));
            mNotify.Invoke(nameof(ForceAtLocation));
            mNotify.Invoke(nameof(BearingAtLocation));
        }

        #region UIObject Overrides

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Supplies display labels for the five force types only to ForceTypeAtLocation; other
            // properties use the base mapping.
            return propertyName == nameof(ForceTypeAtLocation) ? mForceTypes : base.EnumConverter(propertyName);
        }

        private static readonly IReadOnlyDictionary<string, Enum> mForceTypes = new Dictionary<string, Enum>
        {
            {"Moment X", PlateGlobalForce.MomentX},
            {"Moment Y", PlateGlobalForce.MomentY},
            {"Moment XY", PlateGlobalForce.MomentXY},
            {"Shear X", PlateGlobalForce.ShearX},
            {"Shear Y", PlateGlobalForce.ShearY}
        };

        public override string Category(string propertyName)
        {
            // Every property falls in the single Location Results category.
            return CATEGORY_NAME;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Hides every property, whatever its name or category, unless a project is open and
            // the visible result case has at least one plate result.
            if (!VF.Controller.IsProjectOpen) return false;
            var rCase = ResultFilter.Filter.VisibleResultCase;
            return rCase != null && rCase.PlateResults.Any();
        }

        #endregion
    }
}
