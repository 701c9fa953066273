/*
 * Holds the area loads, plates and criteria for one area-load generation run.
 */
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

using System.Collections.Generic;
using System.Linq;

using static IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VisualFoundation.Data.LoadGeneration
{
    internal class LoadGenerationInput
    {
        private readonly IEnumerable<AreaLoad> mLoads;
        private readonly IEnumerable<Plate> mPlates;
        private readonly Criteria mCriteria;
               
        internal LoadGenerationInput(IEnumerable<AreaLoad> loads, IEnumerable<Plate> plates,
                                    Criteria criteria)
        {
            // Loads and plates must be non-null; criteria is stored without a check.
            AssertObject(loads, "loads sent to LoadGenerationInput");
            AssertObject(plates, "plates to LoadGenerationInput");

            // Both sequences are copied into lists here, so deferred queries run once and later
            // changes to the caller's collections do not reach the run.
            mLoads = loads.ToList();
            mPlates = plates.ToList();
            mCriteria = criteria;
        }

        public IEnumerable<AreaLoad> Loads { get { return mLoads; } }
        public IEnumerable<Plate> Plates { get { return mPlates; } }
        public Criteria Criteria { get { return mCriteria; } }
    }
}
