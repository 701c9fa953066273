/*
 * Holds the settings for copying model items around a global axis: the axis, a center point, the
 * number of copies, an angle and whether members also turn about their own axes. The property grid
 * edits these through the attributed properties, and EnumConverter supplies the labels for the two
 * enum properties. IncrementAngle turns the entered angle into the step between copies according
 * to TypeOfAngle. IsValid returns the first problem as a message, or null when the settings can be
 * used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public class CircularPattern : UIObject
    {
        /// <summary>
        /// Decides how Angle is read: as the whole sweep shared among the copies, or directly as
        /// the step between neighbouring copies.
        /// </summary>
        public enum AngleType
        {
            TotalAngleOfRotation,
            SpacingBetweenCopies
        }
        private Cartesian mRotationAxis;
        private PointSelection mCenterPoint;
        private Int32 mCopies;
        private AngleType mAngleType;
        private Double mAngle;
        private Boolean mRotateBetaAngle;

        /// <summary>
        /// Label-to-value table that EnumConverter returns for RotationAxis, so the grid lists
        /// these three labels.
        /// </summary>
        public static Dictionary<String, Enum> mRotationAxisMap = new Dictionary<String, Enum>() {
            { "X Axis", Cartesian.X },
            { "Y Axis", Cartesian.Y },
            { "Z Axis", Cartesian.Z }
        };

        public static Dictionary<String, Enum> mAngleTypeMap = new Dictionary<String, Enum>()
        {
            { "Total angle of rotation", AngleType.TotalAngleOfRotation },
            { "Spacing between copies", AngleType.SpacingBetweenCopies },
        };

        [DisplayName("Rotation Axis")]
        [Category("Circular Copy")]
        [Description("The axis to rotate the copies about")]
        public Cartesian RotationAxis
        {
            get
            {
                return mRotationAxis;
            }
            set
            {
                if (mRotationAxis != value)
                {
                    mRotationAxis = value;
                }
            }
        }

        public PointSelection CenterPoint
        {
            get
            {
                return mCenterPoint;
            }
        }

        [Description("The total number of copies to make.")]
        [Category("Circular Copy")]
        [DisplayName("Number of copies")]
        public Int32 Copies
        {
            get
            {
                return mCopies;
            }
            set
            {
                if (mCopies != value)
                {
                    mCopies = value;
                }
            }
        }

        [Category("Circular Copy")]
        [Description("Choose whether to enter the total angle or the angle spacing between copies.")]
        [DisplayName("Type of angle")]
        public AngleType TypeOfAngle
        {
            get
            {
                return mAngleType;
            }
            set
            {
                if (mAngleType != value)
                {
                    mAngleType = value;
                }
            }
        }

        [Category("Circular Copy")]
        [DisplayName("Angle")]
        [Description("The incremental angle between copies or the total angle to be used.")]
        [Units(ETUnit.ANGLE_UNIT)]
        public Double Angle
        {
            get
            {
                return mAngle;
            }
            set
            {
                if (mAngle != value)
                {
                    mAngle = value;
                }
            }
        }

        /// <summary>
        /// Rotation step between successive copies. With TotalAngleOfRotation, the default 2π and 4
        /// copies give 2π / 4 ≈ 1.5708; with SpacingBetweenCopies, Angle is returned as entered.
        /// </summary>
        [Browsable(false)]
        public Double IncrementAngle
        {
            get
            {
                // A count below 1 would divide by zero or by a negative number, so Angle is
                // returned unchanged; IsValid reports such a count on its own.
                if (mAngleType == AngleType.SpacingBetweenCopies || mCopies < 1)
                {
                    return mAngle;
                }
                else
                {
                    return mAngle / mCopies;
                }
            }
        }

        [Description("Members will also rotate about their own axes if the axis is parallel to the axis of rotation.")]
        [DisplayName("Rotate member beta angle")]
        [Category("Circular Copy")]
        public Boolean RotateBetaAngle
        {
            get
            {
                return mRotateBetaAngle;
            }
            set
            {
                if (mRotateBetaAngle != value)
                {
                    mRotateBetaAngle = value;
                }
            }
        }

        /// <summary>
        /// mAngleType is not set here and keeps its default of TotalAngleOfRotation, so
        /// IncrementAngle starts at 2π / 1. The node list goes to the center PointSelection, which
        /// fills its node drop-down from it.
        /// </summary>
        public CircularPattern(IReadOnlyList<INamedPoint> nodes)
        {
            mRotationAxis = Cartesian.Z;
            mCenterPoint = new PointSelection("Circular Copy", "Center", nodes);
            mCopies = 1;
            mAngle = 6.283185307179586;
            mRotateBetaAngle = false;
        }

        /// <summary>
        /// Property names other than the two handled here fall through to the base class.
        /// </summary>
        public override IReadOnlyDictionary<String, Enum> EnumConverter(String propertyName)
        {
            if (propertyName == "RotationAxis")
            {
                return mRotationAxisMap;
            }
            else if (propertyName == "TypeOfAngle")
            {
                return mAngleTypeMap;
            }
            else
            {
                return base.EnumConverter(propertyName);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure returns its message. The angle check ignores
        /// TypeOfAngle, so a near-zero total and a near-zero spacing are both rejected.
        /// </summary>
        public String IsValid()
        {
            if (mCenterPoint == null)
            {
                return "Please specify a good center point for circular generation.";
            }

            if (mCopies < 1)
            {
                return "Please specify a positive number of copies for circular generation.";
            }

            // Any Angle within 0.01 of zero, such as 0.005, counts as zero here.
            if (Utility.DoubleUtility.IsZeroWithTolerance(mAngle, 0.01))
            {
                return "Please specify a nonzero angle for circular generation.";
            }

            return null;
        }
    }
}
