/*
 * Holds the settings for repeating model items in a straight line: a copy count and a per-copy
 * offset along global X, Y and Z, edited through the attributed properties. IsValid returns a
 * message for the first unusable setting, or null when the settings can be used.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    public class LinearPattern : UIObject
    {
        private Int32 mCopies;

        private Double mSpacingX;
        private Double mSpacingY;
        private Double mSpacingZ;

        /// <summary>
        /// The count starts at 0, so IsValid rejects a new object until at least one copy is
        /// entered. The spacing defaults to 240 in X and 120 in Y, with no Z offset.
        /// </summary>
        public LinearPattern()
        {
            mCopies = 0;

            mSpacingX = 240.0;
            mSpacingY = 120.0;
            mSpacingZ = 0.0;
        }

        [Category("Linear Copy")]
        [DisplayName("Number of copies")]
        [Description("The number of copies to make.")]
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

        [Description("The spacing between each copy in the global X direction")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Linear Copy")]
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

        [DisplayName("Spacing in Y")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The spacing between each copy in the global Y direction")]
        [Category("Linear Copy")]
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
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Category("Linear Copy")]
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

        public String IsValid()
        {
            // A negative count fails here in the same way as zero.
            if (mCopies < 1)
            {
                return "Please specify at least one copy.";
            }

            // Spacing is rejected only when all three components are within 0.01 of zero. A single
            // nonzero component, for example X = 240 with Y = Z = 0, passes.
            if (Utility.DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.01) && Utility.DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.01) && Utility.DoubleUtility.IsZeroWithTolerance(mSpacingZ, 0.01))
            {
                return "Please specify a non-zero spacing distance.";
            }

            return null;
        }
    }
}
