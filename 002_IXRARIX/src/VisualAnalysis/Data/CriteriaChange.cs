using IXRARIX.Core.Monitoring;
using IXRARIX.Core.Resource.Untyped;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Analysis;
using IXRARIX.VisualAnalysis.Data.IO.Analysis;
using IXRARIX.VisualAnalysis.Data.IO.Loads;
using IXRARIX.VisualAnalysis.Data.IO.Model;

namespace IXRARIX.VisualAnalysis.Data
{
    //! Tracked change to criteria
    public class CriteriaChange : Change
    {
        /// <summary>
        /// Values rise as the needed rework shrinks, so a lower value means more of the pipeline
        /// must rerun.
        /// </summary>
        public enum PipelineLevel
        {
            Model    = 0, //!< Things changed that require a restart of the pipeline
            Loads    = 1, //!< Things changed so that only load processing was affected
            Design   = 2, //!< AISC Changed so that only the design process was affected, results remain the same
            Nothing  = 3, //!< Nothing changed to model or loads
        };

        private readonly PipelineLevel level;              //!< What level of execution
        private readonly bool          verticalDirection;  //!< Does vertical force change directions
        private readonly bool          memberLocation;     //!< area load ignores member offsets
        private readonly bool          changedConnections; //!< Has enable connection design changed

        //! Create a criteria change object
        //! - original - Criteria prior to change
        //! - template - Criteria after change-- this is the one whose values the criteria should take on
        public CriteriaChange(VACriteria original, VACriteria template)
            : base(ChangeType.Criteria)
        {
            // Both criteria are dereferenced below, so neither may be null.
            Debugging.AssertObject(original, "original sent to CriteriaChange");
            Debugging.AssertObject(template, "template sent to CriteriaChange");

            // The level and the three flags below are computed independently; a flag can be true
            // even when the level is Nothing if the compare methods ignore that setting.
            level = GetLevel(original, template);
            verticalDirection = original.VerticalDirection != template.VerticalDirection;
            // Either beam top placement or offset handling differing counts as a member location
            // change.
            memberLocation = original.BeamTopAtNodes != template.BeamTopAtNodes || original.IgnoreOffsets != template.IgnoreOffsets;
            changedConnections = original.EnableConnectionDesign != template.EnableConnectionDesign;
        }

        //! Level of change
        public PipelineLevel Level
        {
            get { return level; }
        }

        //! Has the vertical criteria changed
        public bool VerticalDirection
        {
            get { return verticalDirection; }
        }

        //! Has member location changed
        public bool MemberLocation
        {
            get { return memberLocation; }
        }

        //! Has Enable Connection Design changed
        public bool ChangedConnections
        {
            get { return changedConnections; }
        }

        /// <summary>
        /// Narrows from the most severe level down: each stricter equality is checked only if the
        /// broader one held, so the result is the first level whose comparison fails. Example:
        /// equal model, equal loads, differing analysis gives Loads, not Design.
        /// </summary>
        private static PipelineLevel GetLevel(VACriteria a, VACriteria b)
        {
            var pl = PipelineLevel.Model;
            if (a.ModelEqual(b))
            {
                pl = PipelineLevel.Loads;
                // Analysis differences are grouped with load differences, so either one stops the
                // level at Loads.
                if (a.LoadEqual(b) && a.AnalysisEqual(b))
                {
                    pl = PipelineLevel.Design;
                    if (a.DesignEqual(b))
                    {
                        pl = PipelineLevel.Nothing;
                    }
                }
            }

            return pl;
        }
    }
}
