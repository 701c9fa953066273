/*
 * Holds the copy count and the X and Y spacing for a straight-line copy, edited through the
 * attributed properties. The setters store any value without checks. IsValid returns a message for
 * the first setting that blocks the copy, or null when the copy can be made.
 */
using IXRARIX.Core.Utility;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class LinearPattern : UIObject
    {
        private int mCopies;
        private double mSpacingX;
        private double mSpacingY;

        /// <summary>
        /// A new pattern starts with zero copies, so IsValid fails until a count is entered. After
        /// these assignments the spacing is 240 in X and 0 in Y.
        /// </summary>
        public LinearPattern()
        {
            mCopies = 0;
            mSpacingX = 240.0;
            mSpacingY = 120.0;
            mSpacingY = 0.0;
        } 

        [DisplayName("Number of copies")]
        [Description("The number of copies to make.")]
        [Category("Linear Copy")]
        public int Copies
        {
            get { return mCopies; }
            set
            {
                if (mCopies != value)
                {
                    mCopies = value;
                }
            }
        }

        [DisplayName("Spacing in X")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The spacing between each copy in the global X direction")]
        [Category("Linear Copy")]
        public double SpacingX
        {
            get { return mSpacingX; }
            set
            {
                if (!DoubleUtility.Equals(mSpacingX, value))
                {
                    mSpacingX = value;
                }
            }
        }

        [Description("The spacing between each copy in the global Y direction")]
        [DisplayName("Spacing in Y")]
        [Category("Linear Copy")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double SpacingY
        {
            get { return mSpacingY; }
            set
            {
                if (!DoubleUtility.Equals(mSpacingY, value))
                {
                    mSpacingY = value;
                }
            }
        }

        /// <summary>
        /// Needs at least one copy and a spacing that is nonzero in at least one direction. Each
        /// spacing counts as zero within 0.01. For example, X = 0 with Y = 0.005 is rejected, while
        /// X = 0 with Y = 12 passes.
        /// </summary>
        public string IsValid()
        {
            if (mCopies < 1)
            {
                return "Please specify at least one copy.";
            }

            if (DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.01) 
                && DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.01))
            {
                return "Please specify a non-zero spacing distance.";
            }
            return null;
        }
    }
}
