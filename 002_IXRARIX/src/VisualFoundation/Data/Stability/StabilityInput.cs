/*
 * Bundles the inputs a stability calculation reads: a read-only structural model, a read-only load
 * manager and the criteria. The constructor asserts that each argument is non-null through
 * Debugging.AssertObject before storing it, and the object offers no way to change them
 * afterwards.
 */
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    public class StabilityInput
    {
        private readonly IReadonlyModel _model;
        private readonly IReadonlyLoadManager _loads;
        private readonly Criteria _criteria;

        public IReadonlyModel Model => _model;

        public IReadonlyLoadManager Loads => _loads;

        public Criteria Criteria => _criteria;

        public StabilityInput(IReadonlyModel model, IReadonlyLoadManager loads, Criteria criteria)
        {
            Debugging.AssertObject(model, "model sent to StabilityInput");
            Debugging.AssertObject(loads, "loads sent to StabiltyInput");
            Debugging.AssertObject(criteria, "criteria sent to StabiltyInput");

            _model = model;
            _loads = loads;
            _criteria = criteria;
        }
    }
}
