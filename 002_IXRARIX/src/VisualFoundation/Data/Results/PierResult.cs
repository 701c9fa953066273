/*
 * Ties a pier to the engine member result computed for it, exposing that result as Core; unlike
 * the member, pile and plate results it has no graphics hook.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class PierResult : Result<Pier>
    {
        private readonly IMemberResult mCore;
        public IMemberResult Core => mCore;

        public PierResult(string name, Pier pier, IMemberResult core) : base(name, pier)
        {
            Debugging.AssertObject(core, "core sent to PierResult ctor");
            mCore = core;
        }

        private PierResult(IReadReference reference, PierResult toClone) : base(reference, toClone)
        {
            // The clone shares the source's core object; only the base data is rebuilt against the
            // read reference.
            mCore = toClone.Core;
        }

        public PierResult DeepClone(IReadReference reference)
        {
            return new PierResult(reference, this);
        }
    }
}
