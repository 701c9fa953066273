/*
 * Exposes the Y displacement range of member results as one read-only property-sheet entry, built
 * either from a ready summary or from a single member result.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    public class UIMemberDisplacement : UIBaseResult
    {
        #region Wrapped Data Members
        /// <summary>
        /// Readonly, so the summary shown is fixed once the object is constructed.
        /// </summary>
        public readonly MemberDisplacementSummary DisplacementResults;
        #endregion

        #region Construction
        public UIMemberDisplacement(MemberDisplacementSummary result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberDisplacement");
            DisplacementResults = result;
        }

        /// <summary>
        /// Wraps a single member result by building its displacement summary here.
        /// </summary>
        public UIMemberDisplacement(MemberResult result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberDisplacement");
            DisplacementResults = new MemberDisplacementSummary(result);
        }
        #endregion

        #region Exposed Properties
        /// <summary>
        /// The extreme displacement for selected members in this load case
        /// </summary>
        [Category("Displacements"), DisplayName("Displacement"), Description("Shows the extreme displacement for selected members in this load case."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange DisplacementY
        {
            // Reads Dy from the summary on every access, so only the Y component is shown.
            get { return DisplacementResults.Dy; }
        }
        #endregion
    }
}
