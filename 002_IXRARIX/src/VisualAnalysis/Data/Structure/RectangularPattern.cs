/*
 * Holds the settings for a grid of copies: separate copy counts and spacings along global X, Y and
 * Z, edited through the attributed properties. IsValid returns the first unusable setting as a
 * message, or null when the settings can be used. Visible is overridden so the grid shows every
 * property at all times.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public class RectangularPattern : UIObject
    {
        /// <summary>
        /// Copy counts per global axis. Zero on an axis means no copies in that direction, and
        /// IsValid then skips that axis's spacing check.
        /// </summary>
        private int mCopiesX;
        private int mCopiesY;
        private int mCopiesZ;
        private Double mSpacingX;
        private Double mSpacingY;
        private Double mSpacingZ;

        [DisplayName("Copies in X")]
        [Description("The number of copies to make in the global X direction.")]
        [Category("Rectangular Copy")]
        public Int32 CopiesX
        {
            get
            {
                return mCopiesX;
            }
            set
            {
                if (mCopiesX != value)
                {
                    mCopiesX = value;
                }
            }
        }

        [Category("Rectangular Copy")]
        [DisplayName("Copies in Y")]
        [Description("The number of copies to make in the global Y direction.")]
        public Int32 CopiesY
        {
            get
            {
                return mCopiesY;
            }
            set
            {
                if (mCopiesY != value)
                {
                    mCopiesY = value;
                }
            }
        }

        [DisplayName("Copies in Z")]
        [Description("The number of copies to make in the global Z direction.")]
        [Category("Rectangular Copy")]
        public Int32 CopiesZ
        {
            get
            {
                return mCopiesZ;
            }
            set
            {
                if (mCopiesZ != value)
                {
                    mCopiesZ = value;
                }
            }
        }

        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The spacing between each copy in the global X direction")]
        [Category("Rectangular Copy")]
        [DisplayName("Spacing in X")]
        public Double SpacingX
        {
            get
            {
                return mSpacingX;
            }
            set
            {
                if (!Utility.DoubleUtility.Equals(mSpacingX, value))
                {
                    mSpacingX = value;
                }
            }
        }

        [Category("Rectangular Copy")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [DisplayName("Spacing in Y")]
        [Description("The spacing between each copy in the global Y direction")]
        public Double SpacingY
        {
            get
            {
                return mSpacingY;
            }
            set
            {
                if (!Utility.DoubleUtility.Equals(mSpacingY, value))
                {
                    mSpacingY = value;
                }
            }
        }

        [Description("The spacing between each copy in the global Z direction")]
        [DisplayName("Spacing in Z")]
        [Category("Rectangular Copy")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public Double SpacingZ
        {
            get
            {
                return mSpacingZ;
            }
            set
            {
                if (!Utility.DoubleUtility.Equals(mSpacingZ, value))
                {
                    mSpacingZ = value;
                }
            }
        }

        /// <summary>
        /// All counts start at 0, so IsValid rejects a new object until at least one count is
        /// raised.
        /// </summary>
        public RectangularPattern()
        {
            mCopiesX = 0;
            mCopiesY = 0;
            mCopiesZ = 0;
            mSpacingX = 0.0;
            mSpacingY = 0.0;
            mSpacingY = 0.0;
        }

        public String IsValid()
        {
            // Only the total across the three axes must reach 1. For example, CopiesX = 3 with
            // CopiesY = CopiesZ = 0 passes this check.
            if (mCopiesX + mCopiesY + mCopiesZ < 1)
            {
                return "Please specify at least one copy to make.";
            }

            // Spacing is checked only on axes that have copies, using a 0.001 tolerance. With
            // CopiesX = 3 and SpacingX = 0.0005, this returns the X message even if the other
            // spacings are set.
            if (mCopiesX > 0 && Utility.DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.001))
            {
                return "Please specify a non-zero X spacing distance.";
            }

            if (mCopiesY > 0 && Utility.DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.001))
            {
                return "Please specify a non-zero Y spacing distance.";
            }

            if (mCopiesZ > 0 && Utility.DoubleUtility.IsZeroWithTolerance(mSpacingZ, 0.001))
            {
                return "Please specify a non-zero Z spacing distance.";
            }

            return null;
        }

        /// <summary>
        /// Returns true for every property, so no property is hidden.
        /// </summary>
        public override bool Visible(String propertyName, String categoryName)
        {
            return true;
        }
    }
}
