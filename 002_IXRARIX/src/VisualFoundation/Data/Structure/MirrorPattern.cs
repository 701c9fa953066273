/*
 * Describes a plan mirror line and builds the Plane3D used for a mirror copy. The line runs along
 * global X or Y through AxisPoint, or is skewed through Point1 and Point2. The chosen direction is
 * kept only as the vector mNormal and is read back as a name through the static tables, so the
 * name is derived rather than stored. Visible shows only the point inputs that fit the current
 * direction. IsValid reports missing or coincident points, and Plane builds the plane with global
 * Z as the up vector.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class MirrorPattern : UIObject
    {
        #region Private Members

        /// <summary>
        /// Maps the direction of mNormal to its display name. Every direction mNormal can take must
        /// be a key here, because the NormalDirection getter indexes this table directly.
        /// </summary>
        private static Dictionary<VectorDirection, string> mDirectionNames = new Dictionary<VectorDirection, string>()
        {
            { VectorDirection.PlusX, "X-Axis"},
            { VectorDirection.PlusY, "Y-Axis" },
            { VectorDirection.Skewed, "Skewed" }
        };

        /// <summary>
        /// The inverse of mDirectionNames. Its keys are also the drop-down entries offered for
        /// NormalDirection.
        /// </summary>
        private static Dictionary<string, VectorDirection> mAxisMap = new Dictionary<string, VectorDirection>()
        {
            { "X-Axis", VectorDirection.PlusX },
            { "Y-Axis", VectorDirection.PlusY },
            { "Skewed", VectorDirection.Skewed }
        };

        private Vector3D mNormal;
        private PointSelection mPoint1;
        private PointSelection mPoint2;
        private PointSelection mAxisPoint;

        #endregion

        /// <summary>
        /// The normal starts along global X, the "X-Axis" entry, so AxisPoint is the visible input.
        /// All three point inputs share the same nodes list.
        /// </summary>
        public MirrorPattern(IReadOnlyList<NamedPoint> nodes)
        {
            mNormal = new Vector3D(Vector3D.GlobalX);
            mPoint1 = new PointSelection("Mirror Copy", "Pt. 1:", nodes);
            mPoint2 = new PointSelection("Mirror Copy", "Pt. 2:", nodes);
            mAxisPoint = new PointSelection("Mirror Copy", "Axis Point: ", nodes);
        }

        #region Mirror Data

        [DisplayName("Line Direction")]
        [Category("Mirror Copy")]
        [StringComboBox]
        [Description("The direction of the line you wish to mirror about.")]
        public string NormalDirection
        {
            get { return mDirectionNames[mNormal.Direction()]; }
            // The name is looked up in mAxisMap, so a name not in that table throws. For "Skewed",
            // the vector is set to a diagonal only so that it reads back as skewed. Plane never
            // reads mNormal and takes the skewed line from Point1 and Point2.
            set
            {
                if (NormalDirection != value)
                {
                    if (mAxisMap[value] == VectorDirection.Skewed)
                    {
                        mNormal.MoveTo(new Vector3D(0.5, 0.5, 0, true));
                    }
                    else
                    {
                        mNormal.MoveTo(mAxisMap[value]);
                    }
                }
            }
        }

        [Category("Mirror Copy")]
        [Description("A point that lies on the mirror line.")]
        public PointSelection AxisPoint
        {
            get { return mAxisPoint; }
        }

        [Description("A point that lies on the mirror line.")]
        [Category("Mirror Copy")]
        public PointSelection Point1
        {
            get { return mPoint1; }
        }

        [Category("Mirror Copy")]
        [Description("A point that lies in the specified mirror line.  For skewed lines, the 2 points cannot be the same.")]
        public PointSelection Point2
        {
            get { return mPoint2; }
        }

        #endregion

        /// <summary>
        /// Offers the three direction names as the combo-box entries.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "NormalDirection")
            {
                return mAxisMap.Keys.ToList();
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// A skewed line shows the two line points and hides AxisPoint. An axis-aligned line does
        /// the reverse.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "Point2" || propertyName == "Point3" || propertyName == "Point1")
            {
                return NormalDirection == "Skewed";
            }
            if (propertyName == "AxisPoint")
            {
                return NormalDirection != "Skewed";
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// A skewed line needs two distinct points. The other directions check only Point1.
        /// </summary>
        public string IsValid()
        {
            if (NormalDirection == "Skewed")
            {
                if (mPoint1 == null || mPoint2 == null)
                {
                    return "Please specify skewed plane points.";
                }
                // Compares the points in plan, with Z forced to 0. Two picks at the same X and Y,
                // such as (5, 5) and (5, 5), have a squared distance of 0 and are rejected.
                if (DoubleUtility.IsZero(new Point3D(mPoint1.X, mPoint1.Y, 0.0).DistanceSquaredTo(new Point3D(mPoint2.X, mPoint2.Y, 0.0))))
                {
                    return "Please specify skewed line points that are different.";
                }
            }
            else if (mPoint1 == null)
            {
                return "Please specify a valid mirror line point.";
            }
            return null;
        }

        [Browsable(false)]
        public Plane3D Plane
        {
            // Returns null when a needed point is missing. Otherwise it passes Z × d, then d, then
            // a point on the line, where d is the line direction.
            get
            {
                Vector3D vector3D = new Vector3D(0.0, 0.0, 1.0);
                if (NormalDirection == "Skewed")
                {
                    if (mPoint1 == null || mPoint2 == null)
                    {
                        return null;
                    }
                    Vector3D normal = new Vector3D(mPoint2.X - mPoint1.X, mPoint2.Y - mPoint1.Y, 0.0);
                    normal.Normalize();
                    // For Point1 (0, 0) and Point2 (10, 0), d = (1, 0, 0) and Z × d = (0, 1, 0).
                    // The plane passes through Point1.
                    return new Plane3D(vector3D.Cross(normal), normal, new Point3D(mPoint1.X, mPoint1.Y, 0.0));
                }
                if (mPoint1 == null)
                {
                    return null;
                }
                Vector3D vector3D2 = new Vector3D(1.0, 0.0, 0.0);
                if (NormalDirection == "Y-Axis")
                {
                    vector3D2 = new Vector3D(0.0, 1.0, 0.0);
                }
                // For "X-Axis", Z × X = (0, 1, 0). For "Y-Axis", Z × Y = (-1, 0, 0). The plane is
                // anchored at AxisPoint's plan location.
                return new Plane3D(vector3D.Cross(vector3D2), vector3D2, new Point3D(mAxisPoint.X, mAxisPoint.Y, 0.0));
            }
        }
    }
}
