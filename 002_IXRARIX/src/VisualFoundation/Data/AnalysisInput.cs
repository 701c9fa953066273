/*
 * Bundles the model, load manager and criteria that an analysis reads into one object. The fields
 * are set once in the constructor and cannot be reassigned afterwards.
 */
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
    internal class AnalysisInput
    {
        internal readonly IReadonlyModel Model;
        internal readonly IReadonlyLoadManager LoadManager;
        internal readonly Criteria Criteria;
        /// <summary>
        /// Each argument goes through Debugging.AssertObject before it is stored, with a message
        /// naming the argument and this class.
        /// </summary>
        internal AnalysisInput(IReadonlyModel model, IReadonlyLoadManager manager, Criteria criteria)
        {
            Debugging.AssertObject(model, "model sent to AnalysisInput");
            Debugging.AssertObject(manager, "load manager sent to AnalysisInput");
            Debugging.AssertObject(criteria, "criteria sent to AnalysisInput");
            Model = model;
            LoadManager = manager;
            Criteria = criteria;
        }
    }
}
