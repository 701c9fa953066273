using System.ComponentModel;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// Shows axial, shear, moment and torsion ranges, with an optional single category for every
    /// property.
    /// </summary>
    public class UIMemberForce : UIBaseResult
    {
        #region Wrapped Data Members
        public readonly MemberForceSummary Results;
        private string mCategoryOverride;
        #endregion

        #region Construction
        public UIMemberForce(MemberForceSummary result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberForce");
            this.Results = result;
            this.mCategoryOverride = null;
        }

        public UIMemberForce(MemberResult result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberForce");
            this.Results = new MemberForceSummary(result);
            this.mCategoryOverride = null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A null name restores the per-property categories.
        /// </summary>
        public void OverrideAllCategories(string catName)
        {
            this.mCategoryOverride = catName;
        }
        #endregion

        #region Exposed Properties
        /// <summary>
        /// The extreme axial force for selected members in this load case
        /// </summary>
        [Category("Forces"), DisplayName("Axial"), Description("The extreme axial force for selected members in this load case."), Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ForceX
        {
            get { return Results.Fx; }
        }

        /// <summary>
        /// The extreme shear force for selected members in this load case.
        /// Force is the direction of the members's major principal axis.
        /// </summary>
        [Category("Forces"), DisplayName("Shear"), Description("The extreme shear force for selected members in this load case.\r\nForce is the direction of the members's major principal axis."), Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ShearY
        {
            get
            {
                return Results.Vy;
            }
        }

        /// <summary>
        /// Gets the extreme moment for the selected members in this load case.
        /// Moment is about the members's major principal axis.
        /// </summary>
        [Category("Forces"), DisplayName("Moment"), Description("The extreme moment for selected members in this load case.\r\nMoment is about the members's major principal axis."), Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentZ
        {
            get
            {
                return Results.Mz;
            }
        }

        /// <summary>
        /// Gets the extreme torsional moment for the selected members in this load case.
        /// Torisonal moment is about the members's axial direction.
        /// </summary>
        [Category("Forces"), DisplayName("Torsion"), Description("The extreme torsional moment for selected members in this load case."), Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentX
        {
            get
            {
                return Results.Mx;
            }
        }

        /// <summary>
        /// The override replaces every category, which lets a parent sheet gather all forces under
        /// one heading.
        /// </summary>
        public override string Category(string propertyName)
        {
            if (mCategoryOverride != null)
                return mCategoryOverride;
            return base.Category(propertyName);
        }

        #endregion
    }
}
