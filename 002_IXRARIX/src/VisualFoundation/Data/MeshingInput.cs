/*
 * Pairs the model and criteria that a meshing run takes as input. Each one is checked with
 * Debugging.AssertObject and then stored in a readonly field.
 */
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data
{
    public class MeshingInput
    {
		public readonly IReadonlyModel Model;
		public readonly Criteria Criteria;

		public MeshingInput(IReadonlyModel model, Criteria criteria)
        {
            Debugging.AssertObject(model, "model sent to MeshingInput");
            Debugging.AssertObject(criteria, "criteria sent to MeshingInput");
			Model = model;
            Criteria = criteria;
        }
    }
}
