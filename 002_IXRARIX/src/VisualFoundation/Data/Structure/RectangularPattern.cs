/*
 * Holds the settings for a grid copy: a copy count and a spacing for each of the global X and Y
 * directions. The setters store any value. IsValid needs at least one copy in total, and a nonzero
 * spacing only in a direction that has copies. IsPropertyReadOnly locks a spacing while its count
 * is zero or less, so the editable spacings match the ones IsValid checks.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class RectangularPattern : UIObject
    {
        private int mCopiesX;
        private int mCopiesY;
        private double mSpacingX;
        private double mSpacingY;

        /// <summary>
        /// All values start at zero, so a new pattern fails IsValid until a count is entered.
        /// </summary>
        public RectangularPattern()
        {
            mCopiesX = 0;
            mCopiesY = 0;
            mSpacingX = 0.0;
            mSpacingY = 0.0;
            mSpacingY = 0.0;
        } 

        [Description("The number of copies to make in the global X direction.")]
        [Category("Rectangular Copy")]
        [DisplayName("Copies in X")]
        public int CopiesX
        {
            get { return mCopiesX; }
            set
            {
                if (mCopiesX != value)
                {
                    mCopiesX = value;
                }
            }
        }

        [Description("The number of copies to make in the global Y direction.")]
        [DisplayName("Copies in Y")]
        [Category("Rectangular Copy")]
        public int CopiesY
        {
            get { return mCopiesY; }
            set
            {
                if (mCopiesY != value)
                {
                    mCopiesY = value;
                }
            }
        }

        [Description("The spacing between each copy in the global X direction")]
        [DisplayName("Spacing in X")]
        [Category("Rectangular Copy")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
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
        [Category("Rectangular Copy")]
        [DisplayName("Spacing in Y")]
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
        /// The message for the first failing check is returned, and null means valid. A direction
        /// whose count is zero or less skips its spacing check.
        /// </summary>
        public string IsValid()
        {
            if (mCopiesX + mCopiesY < 1)
            {
                return "Please specify at least one copy to make.";
            }
            // A spacing within 0.001 of zero counts as zero. For example, CopiesX = 3 with
            // SpacingX = 0.0005 gives the X spacing message, while SpacingY is not checked when
            // CopiesY = 0.
            if (mCopiesX > 0)
            {
                if (DoubleUtility.IsZeroWithTolerance(mSpacingX, 0.001))
                {
                    return "Please specify a non-zero X spacing distance.";
                }
            }
            if (mCopiesY > 0)
            {
                if (DoubleUtility.IsZeroWithTolerance(mSpacingY, 0.001))
                {
                    return "Please specify a non-zero Y spacing distance.";
                }
            }
            return null;
        }

        /// <summary>
        /// Locks each spacing while its count is zero or less, so spacing is only edited in
        /// directions that will be copied. Other properties use the base rule.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "SpacingX")
            {
                return mCopiesX <= 0;
            }
            if (propertyName == "SpacingY")
            {
                return mCopiesY <= 0;
            }
            return base.IsPropertyReadOnly(propertyName);
        }
    }
}
