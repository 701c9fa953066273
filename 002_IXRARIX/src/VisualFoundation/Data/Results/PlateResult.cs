/*
 * Wraps a plate result for a plate element, forwarding location and corner lookups to it while the
 * base class links the result to its plate. A static factory hook builds the visual, and deep
 * clones share the core while the base data is rebuilt against the read reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class PlateResult : Result<Plate>, IPlateResult
    {
        public static Action<PlateResult> GraphicsFactory;

        private readonly ImmutablePlateResult mCore;
        public ImmutablePlateResult Core => mCore;

        public PlateResult(string name, Plate plate, ImmutablePlateResult core) : base(name, plate)
        {
            Debugging.AssertObject(core, "core sent to PlateResult");
            mCore = core;
        }

        private PlateResult(IReadReference reference, PlateResult toClone) : base(reference, toClone)
        {
            mCore = toClone.Core;
        }

        public PlateResult DeepClone(IReadReference reference)
        {
            return new PlateResult(reference, this);
        }

        protected override void CreateVisual()
        {
            // Does nothing until a factory is assigned.
            GraphicsFactory?.Invoke(this);
        }

        /// <summary>
        /// The explicit interface member and the public Plate property both return the same model
        /// object.
        /// </summary>
        IPlate IPlateResult.Plate => ModelObject;

        public IPlateResultLocation this[PlanarLocation location] => Core[location];

        public Plate Plate => ModelObject;

        /// <summary>
        /// The name is read from the model object on each call, so a renamed plate shows its new
        /// name.
        /// </summary>
        public string PlateName => ModelObject.Name;

        /// <summary>
        /// The results at corner i (node order).
        /// </summary>
        public IPlateResultLocation Result(int corner) => Core.Result(corner);

        /// <summary>
        /// The results interpolated at a plan point of the plate, or null outside it.
        /// </summary>
        public IPlateResultLocation ResultAtPoint(double x, double y) => Core.ResultAtPoint(x, y);

        /// <summary>
        /// The local Z displacement at each corner.
        /// </summary>
        public IEnumerable<double> LocalDisplacementZ => Enumerable.Range(0, ModelObject.NodeCount).Select(i => Result(i)[PlateDisplacement.LocalZ]);
    }
}
