/*
 * Holds the settings for a circular copy: a rotation axis, a center point picked through a
 * PointSelection, a copy count, and an angle. The angle is read either as the whole sweep or as
 * the step between copies, depending on TypeOfAngle. The property grid reads the attributes on
 * each property, and EnumConverter supplies the display-name tables for the two enum properties.
 * IncrementAngle turns the stored angle into a per-copy step. IsValid reports the first bad
 * setting or returns null, and it changes nothing, so callers must check it before using the
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class CircularPattern : UIObject
    {
        #region Private Class Members

        private Cartesian mRotationAxis;
        private PointSelection mCenterPoint;
        private int mCopies;
        private AngleType mAngleType;
        private double mAngle;

        #endregion

        /// <summary>
        /// The defaults give one copy over a full turn about Z. mAngleType keeps its zero value,
        /// TotalAngleOfRotation, so IncrementAngle starts at 2π / 1 = 2π. The nodes list goes to
        /// the center PointSelection, which starts on the list's first entry.
        /// </summary>
        public CircularPattern(IReadOnlyList<NamedPoint> nodes)
        {
            mRotationAxis = Cartesian.Z;
            mCenterPoint = new PointSelection("Circular Copy", "Center", nodes);
            mCopies = 1;
            // 2π is one full turn in radians.
            mAngle = 2.0 * Math.PI;
        }

        [Description("The axis to rotate the copies about")]
        [Category("Circular Copy")]
        [DisplayName("Rotation Axis")]
        public Cartesian RotationAxis
        {
            get { return mRotationAxis; }
            set
            {
                if (mRotationAxis != value)
                {
                    mRotationAxis = value;
                }
            }
        }

        #region Circle Points
        public PointSelection CenterPoint
        {
            get { return mCenterPoint; }
        }
        #endregion

        #region Pattern Meta Data

        [Description("The total number of copies to make.")]
        [DisplayName("Number of copies")]
        [Category("Circular Copy")]
        public int Copies
        {
            get { return mCopies; }
            set
            {
                // Setters store any value, including zero or negative counts. Only IsValid rejects
                // them.
                if (mCopies != value)
                {
                    mCopies = value;
                }
            }
        }

        [DisplayName("Type of angle")]
        [Description("Choose whether to enter the total angle or the angle spacing between copies.")]
        [Category("Circular Copy")]
        public AngleType TypeOfAngle
        {
            get { return mAngleType; }
            set
            {
                if (mAngleType != value)
                {
                    mAngleType = value;
                }
            }
        }

        [DisplayName("Angle")]
        [Description("The incremental angle between copies or the total angle to be used.")]
        [Units(ETUnit.ANGLE_UNIT)]
        [Category("Circular Copy")]
        public double Angle
        {
            get { return mAngle; }
            set
            {
                if (mAngle != value)
                {
                    mAngle = value;
                }
            }
        }

        [Browsable(false)]
        public double IncrementAngle
        {
            get
            {
                // With a total angle, the sweep is split evenly: π with 4 copies gives π/4 per
                // copy. With spacing, the angle is already the step. A count below 1 also returns
                // the raw angle, which keeps a count of 0 from dividing by zero.
                if (mAngleType == AngleType.SpacingBetweenCopies || mCopies<1)
                {
                    return mAngle;
                }
                return mAngle / mCopies;
            }
        }  

        #endregion

        /// <summary>
        /// Returns the display-text-to-enum table for the named property. RotationAxis offers only
        /// the Z axis. Other names fall through to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "RotationAxis")
            {
                return mRotationAxisMap;
            }
            if (propertyName == "TypeOfAngle")
            {
                return mAngleTypeMap;
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Checks run in order, and only the first failure's message is returned. Null means every
        /// check passed.
        /// </summary>
        public string IsValid()
        {
            if (mCenterPoint == null)
            {
                return "Please specify a good center point for circular generation.";
            }
            if (mCopies < 1)
            {
                return "Please specify a positive number of copies for circular generation.";
            }
            // An angle within 0.01 of zero counts as zero, whichever angle type is chosen.
            if (DoubleUtility.IsZeroWithTolerance(mAngle, 0.01))
            {
                return "Please specify a nonzero angle for circular generation.";
            }
            return null;
        }

        #region Static Data
        /// <summary>
        /// Public static tables shared by every instance. The keys are the text shown in the grid's
        /// drop-down.
        /// </summary>
        public static Dictionary<string, Enum> mRotationAxisMap = new Dictionary<string, Enum>()
        {
            {"Z Axis", Cartesian.Z}
        };

        public static Dictionary<string, Enum> mAngleTypeMap = new Dictionary<string, Enum>()
        {
            {"Total angle of rotation", AngleType.TotalAngleOfRotation},
            {"Spacing between copies", AngleType.SpacingBetweenCopies}
        };

        /// <summary>
        /// Explicit values 0 and 1. Because 0 is TotalAngleOfRotation, a new pattern defaults to a
        /// total sweep.
        /// </summary>
        public enum AngleType
        {
            TotalAngleOfRotation = 0,
            SpacingBetweenCopies = 1
        }
        #endregion
    }
}
