/*
 * Presents one analysis result case in a property grid as a summary: member forces, plate results,
 * pile results, the Z displacement range, self weight and sliding friction. The constructor builds
 * the child result views once from the wrapped case, and when the case carries a statics check it
 * builds one UIStaticsCheck for each of five directions. The selected statics direction is static,
 * so choosing a direction in one case view changes what StaticsCheck returns in every instance.
 * Visible decides each property on its own, using self-weight presence, the project's piles, grade
 * beams and areas, and whether statics data exists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA.Results;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management.ViewModels.Results;

namespace IXRARIX.VisualFoundation.Management.ViewModels {
    [DisplayName("Case Summary")]
    public class UIResultCase : UIBaseResult {

        private readonly ResultCase mResult;

        private readonly UIMemberResult mMember;
        private readonly UIPlateResult mPlate;
        private readonly UIPileResult mPile;
        /// <summary>
        /// Soil friction coefficient, used only by SlidingFriction.
        /// </summary>
        private readonly double mSoilCoefficient;

        /// <summary>
        /// Shared by all instances and kept between views, starting on vertical forces.
        /// </summary>
        private static GlobalDOF mSelectedStaticsDirection = GlobalDOF.DZ;
        private readonly Dictionary<GlobalDOF, UIStaticsCheck> mStaticsChecks;
        /// <summary>
        /// Maps the labels offered in the Direction drop-down to directions; its keys also serve as
        /// the drop-down options.
        /// </summary>
        private static Dictionary<string, GlobalDOF> mStaticsCheckDirectionMap = new Dictionary<string, GlobalDOF>() { { "X Forces", GlobalDOF.DX }, { "Y Forces", GlobalDOF.DY }, { "Z Forces", GlobalDOF.DZ }, { "X Moment", GlobalDOF.RX }, { "Y Moment", GlobalDOF.RY } };

        public UIResultCase(ResultCase result, double mu)
        {
            mResult = result;
            mMember = new UIMemberResult(mResult.MemberResults);
            // Puts every member force field under one "Members" category.
            mMember.Force.OverrideAllCategories("Members");
            mPlate = new UIPlateResult(mResult.PlateResults, isShowAll: true, "Plates");
            mPile = new UIPileResult(mResult.PileResults, isShowAll: true);
            mSoilCoefficient = mu;
            // Stays null when the case has no statics check; StaticsCheck, SlidingFriction and
            // Visible all test for that.
            mStaticsChecks = null;
            StaticsCheck check = result.StaticsCheck;
            // All five entries are added together, so once the dictionary exists every key in
            // mStaticsCheckDirectionMap has an entry.
            if(check != null)
            {
                mStaticsChecks = new Dictionary<GlobalDOF, UIStaticsCheck>();
                mStaticsChecks.Add(GlobalDOF.DX, new UIStaticsCheck(check, GlobalDOF.DX));
                mStaticsChecks.Add(GlobalDOF.DY, new UIStaticsCheck(check, GlobalDOF.DY));
                mStaticsChecks.Add(GlobalDOF.DZ, new UIStaticsCheck(check, GlobalDOF.DZ));
                mStaticsChecks.Add(GlobalDOF.RX, new UIStaticsCheck(check, GlobalDOF.RX));
                mStaticsChecks.Add(GlobalDOF.RY, new UIStaticsCheck(check, GlobalDOF.RY));
            }
        }

        [Browsable(false)]
        public ResultCase WrappedCase => mResult;

        [Description("Shows the extreme displacement in the global Z direction.")]
        [Category("Displacements")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Displacement")]
        public ResultRange DisplacementZ
        {
            get
            {
                return mResult.Extremes.DZ;
            }
        }

        public UIPileResult PileResults => mPile;

        public UIMemberForce MemberForceResult => mMember.Force;

        public UIPlateResult PlateResult => mPlate;

        [StringComboBox]
        [Category("Statics Check")]
        [Description("Selects the global direction for Static Check information. The static check shows the sum of forces \r\nand reactions in this direction. For moments, the summation is performed about the global origin.")]
        [DisplayName("Direction")]
        public string Direction
        {
            get
            {
                // Gives the label for the shared direction, or null for any direction outside the
                // five listed.
                return mSelectedStaticsDirection switch
                {
                    GlobalDOF.DX => "X Forces",
                    GlobalDOF.DY => "Y Forces",
                    GlobalDOF.DZ => "Z Forces",
                    GlobalDOF.RX => "X Moment",
                    GlobalDOF.RY => "Y Moment",
                    _ => null,
                };
            }
            set
            {
                // Skips the work when the same label is picked again.
                if(value != this.Direction)
                {
                    // The label must be one of the map's keys; the Dictionary indexer throws for
                    // any other string.
                    mSelectedStaticsDirection = mStaticsCheckDirectionMap[value];

                    // Makes the grid refresh, because StaticsCheck now returns the view for the
                    // new direction.
                    this.InvalidateCategories();
                }
            }
        }

        public UIStaticsCheck StaticsCheck
        {
            // Null when the case has no statics data; otherwise the view for the shared selected
            // direction.
            get { return mStaticsChecks != null ? mStaticsChecks[mSelectedStaticsDirection] : null; }
        }

        [Description("Shows the weight of the model (members and plates) in this load \r\ncase.  If the loads are factored, this will also be factored.")]
        [Category("Self Weight")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Weight")]
        public double Weight
        {
            get
            {
                // Reports the Length of the SelfWeight value as the weight.
                return this.mResult.SelfWeight.Length;
            }
        }

        [Description("Shows the global X location for the center of gravity for this model.  \r\nThis only appears when self-weight is included in the result case.")]
        [Category("Self Weight")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("X Center")]
        public double CenterX
        {
            get
            {
                return this.mResult.SelfWeightLocation.X;
            }
        }

        [Description("Shows the global Y location for the center of gravity for this model.  \r\nThis only appears when self-weight is included in the result case.")]
        [Category("Self Weight")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Y Center")]
        public double CenterY
        {
            get
            {
                return this.mResult.SelfWeightLocation.Y;
            }
        }

        [Description("Shows the resultant vertical reaction times the soil\r\nfriction coefficent. This value is added to any passive\r\npressure and pile resistance to calculate the sliding \r\nsafety factor.  If the loads are factored, this may also \r\nbe factored.")]
        [Category("Sliding")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Friction")]
        public double SlidingFriction
        {
            get
            {
                // Always uses the vertical (DZ) reaction, whatever direction is selected; for
                // example a reaction of 200 with a coefficient of 0.4 gives 80, and a case with no
                // statics check gives 0.
                return this.mStaticsChecks != null ? this.mStaticsChecks[GlobalDOF.DZ].Reaction * this.mSoilCoefficient : 0.0;
            }
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if(propertyName == "Direction")
            {
                // Copies the keys into a list, giving the five direction labels in the order they
                // were added.
                return mStaticsCheckDirectionMap.Keys.ToList();
            }

            return base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            bool b = true;

            // Every property in the Self Weight category is hidden when the case has no self
            // weight.
            if(categoryName == "Self Weight")
            {
                b = this.mResult.HasSelfWeight;
            }

            // These names set b outright, so their result does not depend on the category test
            // above.
            switch(propertyName)
            {
                case "PileResults":
                    b = VF.Controller.Project.Piles.Any();
                    break;
                case "MemberForceResult":
                    b = VF.Controller.Project.GradeBeams.Any();
                    break;
                case "PlateResult":
                    b = VF.Controller.Project.Areas.Any();
                    break;
                case "Direction":
                    b = mStaticsChecks != null;
                    break;
            }

            // Properties not named in the switch default to visible, since the base class is not
            // consulted here.
            return b;
        }
    }
}
