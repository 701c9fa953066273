/*
 * Holds the mirror plane for mirror copies. The plane is either normal to a global axis and placed
 * through an axis point, or skewed and defined by three picked points. NormalDirection converts
 * between the stored normal vector and the string choices from StringDropDownOptions. Visible
 * shows only the point selections that the current choice uses. IsValid and the Plane property
 * build the same plane from these inputs: IsValid turns failures into messages, and Plane returns
 * null instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public class MirrorPattern : UIObject
    {
        private Vector3D mNormal;
        private PointSelection mPoint1;
        private PointSelection mPoint2;
        private PointSelection mPoint3;
        private PointSelection mAxisPoint;
        /// <summary>
        /// Maps the reported direction of mNormal back to a label. Plus and minus directions share
        /// one label, so a normal along −X still shows as "X-Axis".
        /// </summary>
        private static Dictionary<VectorDirection, String> mDirectionNames = new Dictionary<VectorDirection, String>()
        {
            { VectorDirection.PlusX, "X-Axis" },
            { VectorDirection.MinusX, "X-Axis" },
            { VectorDirection.PlusY, "Y-Axis" },
            { VectorDirection.MinusY, "Y-Axis" },
            { VectorDirection.PlusZ, "Z-Axis" },
            { VectorDirection.MinusZ, "Z-Axis" },
            { VectorDirection.Skewed, "Skewed" }
        };
        /// <summary>
        /// The choices offered in the drop-down. Each axis label maps to the plus direction only,
        /// so picking an axis always sets a positive normal.
        /// </summary>
        private static Dictionary<String, VectorDirection> mAxisMap = new Dictionary<String, VectorDirection>()
        {
            { "X-Axis", VectorDirection.PlusX },
            { "Y-Axis", VectorDirection.PlusY },
            { "Z-Axis", VectorDirection.PlusZ },
            { "Skewed", VectorDirection.Skewed },
        };

        [Category("Mirror Copy")]
        [DisplayName("Normal Direction")]
        [Description("The direction of the normal vector of the plane you wish to mirror over.")]
        [StringComboBox]
        public String NormalDirection
        {
            get
            {
                // Indexes mDirectionNames with whatever mNormal.Direction() reports, so that
                // result must be one of the seven keys.
                return mDirectionNames[mNormal.Direction()];
            }
            set
            {
                // Comparing with the current label leaves the normal unchanged when the same
                // choice is picked again. A label missing from mAxisMap throws
                // KeyNotFoundException from the indexer.
                if (NormalDirection != value)
                {
                    if (mAxisMap[value] == VectorDirection.Skewed)
                    {
                        // Choosing Skewed moves the normal to a vector off every axis. The actual
                        // skewed plane is built from Point1 to Point3, not from this vector.
                        mNormal.MoveTo(new Vector3D(0.5, 0.5, 0.0, true));
                    }
                    else
                    {
                        mNormal.MoveTo(mAxisMap[value]);
                    }
                }
            }
        }

        [Category("Mirror Copy")]
        [Description("A point that lies on the axis of the mirror plane.")]
        public PointSelection AxisPoint
        {
            get
            {
                return mAxisPoint;
            }
        }

        [Description("A point that lies in the specified mirror plane.")]
        [Category("Mirror Copy")]
        public PointSelection Point1
        {
            get
            {
                return mPoint1;
            }
        }

        [Description("A point that lies in the specified mirror plane.  For skewed planes, the 3 points cannot be colinear.")]
        [Category("Mirror Copy")]
        public PointSelection Point2
        {
            get
            {
                return mPoint2;
            }
        }

        [Category("Mirror Copy")]
        [Description("A point that lies in the specified mirror plane.  For skewed planes, the 3 points cannot be colinear.")]
        public PointSelection Point3
        {
            get
            {
                return mPoint3;
            }
        }

        public MirrorPattern(IReadOnlyList<INamedPoint> nodes)
        {
            mNormal = new Vector3D(Vector3D.GlobalX);
            mPoint1 = new PointSelection("Mirror Copy", "Pt. 1:", nodes);
            mPoint2 = new PointSelection("Mirror Copy", "Pt. 2:", nodes);
            mPoint3 = new PointSelection("Mirror Copy", "Pt. 3:", nodes);
            mAxisPoint = new PointSelection("Mirror Copy", "Axis Point: ", nodes);
        }

        public override IReadOnlyList<String> StringDropDownOptions(String propertyName)
        {
            if (propertyName == "NormalDirection")
            {
                return mAxisMap.Keys.ToList();
            }
            else
            {
                return base.StringDropDownOptions(propertyName);
            }
        }

        /// <summary>
        /// The three plane points are shown only for a skewed plane, and the axis point only for an
        /// axis-aligned one, so the grid shows just the inputs that Plane reads.
        /// </summary>
        public override Boolean Visible(String propertyName, String categoryName)
        {
            if (propertyName == "Point2" || propertyName == "Point3" || propertyName == "Point1")
            {
                return NormalDirection == "Skewed";
            }
            else if (propertyName == "AxisPoint")
            {
                return NormalDirection != "Skewed";
            }
            else
            {
                return base.Visible(propertyName, categoryName);
            }
        }

        public String IsValid()
        {
            // For a skewed plane, the three points must define a plane. TryConstructPlane3D
            // returning null is reported as points not forming a plane, which the Point2 and
            // Point3 descriptions link to collinear points.
            if (NormalDirection == "Skewed")
            {
                if (mPoint1 == null || mPoint2 == null || mPoint3 == null)
                {
                    return "Please specify skewed plane points.";
                }

                Plane3D plane = Plane3D.TryConstructPlane3D(new Point3D(mPoint1.X, mPoint1.Y, mPoint1.Z),
                                                            new Point3D(mPoint2.X, mPoint2.Y, mPoint2.Z),
                                                            new Point3D(mPoint3.X, mPoint3.Y, mPoint3.Z));
                if (plane == null)
                {
                    return "Please specify skewed plate points that are in a plane.";
                }
            }
            else
            {
                if (mPoint1 == null)
                {
                    return "Please specify a valid plane mirror point.";
                }
            }

            return null;
        }

        [Browsable(false)]
        public Plane3D Plane
        {
            get
            {
                if (NormalDirection == "Skewed")
                {
                    if (mPoint1 == null || mPoint2 == null || mPoint3 == null)
                    {
                        return null;
                    }

                    return Plane3D.TryConstructPlane3D(new Point3D(mPoint1.X, mPoint1.Y, mPoint1.Z), new Point3D(mPoint2.X, mPoint2.Y, mPoint2.Z), new Point3D(mPoint3.X, mPoint3.Y, mPoint3.Z));
                }
                else
                {
                    if (mPoint1 == null)
                    {
                        return null;
                    }

                    // The helper vector must not be parallel to the normal. For an X or Y normal,
                    // (0, 0, 1) is perpendicular. A Z normal has a nonzero Z component, so (1, 0,
                    // 0) is used instead.
                    Vector3D perpVector = new Vector3D(0, 0, 1);
                    if (!DoubleUtility.IsZero(mNormal.Z))
                    {
                        perpVector = new Vector3D(1, 0, 0);
                    }
                    // For axis-aligned planes, the plane passes through the axis point, not
                    // through Point1.
                    return new Plane3D(mNormal, perpVector, mAxisPoint.Point);
                }
            }
        }
    }
}
