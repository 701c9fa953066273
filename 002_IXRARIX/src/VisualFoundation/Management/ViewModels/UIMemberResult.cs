using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Gigasoft.ProEssentials;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// View Model for single element result.
    /// Usage: feed in multiple elements, or a combo of elements and
    /// multiple/combo load case results.
    /// </summary>
    [DisplayName("Member Result")]
    public class UIMemberResult : UIBaseResult
    {
        #region Wrapped Data Members

        /// <summary>
        /// Current active member result
        /// </summary>
        readonly UIMemberDisplacement mMemberDisplacement;

        /// <summary>
        /// Current active member forces
        /// </summary>
        readonly UIMemberForce mMemberForce;
        /// <summary>
        /// Member name for one result, or "envelope" when several are combined.
        /// </summary>
        readonly string mName;
        #endregion

        #region Construction
        /// <summary>
        /// Headless constructor
        /// </summary>
        /// <param name="result"></param>
        public UIMemberResult(MemberResult result)
        {
            Debugging.AssertObject(result, "result passed to UIMemberResult");
            mMemberDisplacement = new UIMemberDisplacement(result);
            mMemberForce = new UIMemberForce(result);
            mName = result.MemberName;

        }

        /// <summary>
        /// Grouping constructor
        /// </summary>
        /// <param name="disp"></param>
        /// <param name="force"></param>
        /// <param name="name"></param>
        public UIMemberResult(MemberDisplacementSummary disp, MemberForceSummary force, string name)
        {
            // The grouping constructor does not check its inputs, unlike the single-result one.
            mMemberDisplacement = new UIMemberDisplacement(disp);
            mMemberForce = new UIMemberForce(force);

            mName = name;
        }

        /// <summary>
        /// Construct from any collection of results.
        /// </summary>
        /// <param name="results"></param>
        public UIMemberResult(IEnumerable<MemberResult> results)
        {
            // The sequence is read several times here, so a lazy query is evaluated again on each
            // read.
            var disp = new MemberDisplacementSummary(results);
            var force = new MemberForceSummary(results);

            mMemberDisplacement = new UIMemberDisplacement(disp);
            mMemberForce = new UIMemberForce(force);

            // Only a single result keeps its own name; an empty or multi-item sequence is labelled
            // "envelope".
            if (results.Count() == 1)
            {
                mName = results.First().MemberName;
            }
            else
            {
                mName = "envelope";
            }
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// The data object associated with this result
        /// </summary>
        [Category("Selected"), DisplayName("Member"), Description("The data object associated with this result.")]
        public string MemberName
        {
            get
            {
                return mName;
            }
        }

        public UIMemberDisplacement Displacement
        {
            get
            {
                return mMemberDisplacement;
            }
        }

        public UIMemberForce Force
        {
            get
            {
                return mMemberForce;
            }
        }

        #endregion
    }
}
