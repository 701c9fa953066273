/*
 * Holds a pile's computed force and displacement as two fixed numbers, with visuals built through
 * a static factory hook that does nothing while unset.
 */
using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class PileResult : Result<Pile>
    {
        public static Action<PileResult> GraphicsFactory;
        private readonly double mForce;
        private readonly double mDisplacement;

        public PileResult(string name, Pile pile, double f, double d) : base(name, pile)
        {
            mForce = f;
            mDisplacement = d;
        }

        private PileResult(IReadReference reference, PileResult toClone)
            : base(reference, toClone)
        {
            // Cloning copies the two numbers, so the clone needs no engine result object.
            mForce = toClone.Force;
            mDisplacement = toClone.Displacement;
        }

        public PileResult DeepClone(IReadReference reference)
        {
            return new PileResult(reference, this);
        }

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }

        /// <summary>
        /// DataObject returns the model object, so this is the pile's own name.
        /// </summary>
        public string PileName => DataObject.Name;

        public double Force => mForce;
        public double Displacement => mDisplacement;
    }
}
