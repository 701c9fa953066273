using System.Collections.Generic;
using System.Linq;
using Gigasoft.ProEssentials;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// Shows one plate's result or an envelope over many plates or load cases.
    /// </summary>
    [DisplayName("Plate Result")]
    public class UIPlateResult : UIBaseResult
    {
        #region Wrapped Data Members

        readonly PlateGlobalForceSummary mForces;
        readonly bool mIsResultCaseSummary;

		readonly string mCategoryOverride;
        readonly string mPlateName;
        readonly ResultRange mDisplacement;
        readonly ResultRange mBearing;
		#endregion

        #region Construction
        /// <summary>
        /// traditional headless constructor.  does not put the model object into the UI.
        /// </summary>
        /// <param name="result"></param>
        public UIPlateResult(PlateResult result)
        {
            mForces = new PlateGlobalForceSummary(result);
			// Only the global Z displacement is shown.
			mDisplacement = result.GetRange(PlateDisplacement.GlobalZ);
			mBearing = result.BearingPressureRange();
            mPlateName = result.ModelObject.Name;

			mCategoryOverride = null;
            this.mIsResultCaseSummary = false;
        }

        /// <summary>
        /// grouping constructor for many objects or load cases
        /// </summary>
        /// <param name="results"></param>
        public UIPlateResult(IEnumerable<UIPlateResult> _results, bool rcSummary, string categoryOverride)
        {
            // Materialised once so Any, Count and indexing do not re-run the source.
            var results = _results.ToList();
            mForces = new PlateGlobalForceSummary(results.Select(o => o.mForces));
			// With no results, zero ranges tagged "empty" are used so the sheet still has values
			// in the right units.
			mDisplacement = results.Any() ? ResultRange.Envelope(results.Select(r => r.Displacement)) : new ResultRange(0, ETUnit.LENGTH_SMALL_UNIT, "empty");
			mBearing = results.Any() ? ResultRange.Envelope(results.Select(r => r.Bearing)) : new ResultRange(0, ETUnit.PRESSURE_UNIT, "empty");

            // One item keeps its plate name; zero or many read "envelope".
            mPlateName = results.Count == 1 ? results[0].PlateName : "envelope";
            this.mIsResultCaseSummary = rcSummary;
			mCategoryOverride = categoryOverride;
        }

        /// <summary>
        /// The envelope of a result case's plate results.
        /// </summary>
        public UIPlateResult(IEnumerable<PlateResult> results, bool isShowAll, string categoryOverride)
            : this(results.Select(r => new UIPlateResult(r)), isShowAll, categoryOverride)
        {
        }
        #endregion
        #region Exposed Properties

        /// <summary>
        /// The data object associated with this result
        /// </summary>
        [Category("Selected"), DisplayName("Plate"), Description("The data object associated with this result.")]
        public string PlateName
        {
            get { return mPlateName; }
        }

		[Category("Flexural Results"), DisplayName("Displacement"), Description("Displacements in the Z direction"), Units(ETUnit.LENGTH_SMALL_UNIT)]
		public ResultRange Displacement
		{
			get { return mDisplacement; }
		}

		/// <summary>
        /// Global X moments on the plate
        /// </summary>
        [Category("Flexural Results"), DisplayName("Moment X"), Description("Moments on the plate's global X face"), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentX
        {
            get { return mForces.MomentX; }
        }
        
		/// <summary>
        /// Global Y moments on the plate.
        /// </summary>
        [Category("Flexural Results"), DisplayName("Moment Y"), Description("Moments on the plate's global Y face"), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentY
        {
            get { return mForces.MomentY; }
        }

        /// <summary>
        /// Twisting moments on the global X face
        /// </summary>
        [Category("Flexural Results"), DisplayName("Moment XY"), Description("Twisting moments"), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentXY
        {
            get { return mForces.MomentXY; }
        }

        /// <summary>
        /// Shear forces on the global X face. Positive is in the global X direction
        /// </summary>
        [Category("Flexural Results"), DisplayName("Shear X"), Description("Global X shear forces"), Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ShearX
        {
            get { return mForces.ShearX; }
        }

        /// <summary>
        /// Shear forces on the global Y face. Positive is in the global Y direction
        /// </summary>
        [Category("Flexural Results"), DisplayName("Shear Y"), Description("Global Y shear forces"), Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ShearY
        {
            get { return mForces.ShearY; }
        }

        [Category("Bearing Results"), DisplayName("Bearing"), Description("Shows the bearing pressure calculated from soil springs."), Units(ETUnit.PRESSURE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange Bearing
        {
            get { return mBearing; }
        }

        #endregion

        #region Overrides

		public override string Category(string propertyName)
		{
			// A null override falls back to the attribute category.
			return mCategoryOverride ?? base.Category(propertyName);
		}

        /// <summary>
        /// Because some aspects of the display for a result summary don't apply to a result.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public override bool Visible(string propertyName, string categoryName)
        {
            // A result-case summary hides the plate name and displacement, which do not apply to a
            // summary.
            if (propertyName == "PlateName" || propertyName == "Displacement")
            {
				return !mIsResultCaseSummary;
            }
            return base.Visible(propertyName, categoryName);
        }

        #endregion

    }
}
