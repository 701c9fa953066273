/*
 * Wraps an engine member result for a structural member. Every geometry, location, force, stress,
 * displacement and governing-case query is passed straight to the wrapped core, while the base
 * class ties the result to its member. Visuals come from a static hook, and deep clones rebind
 * through the read reference but keep the same core object.
 */
using System;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class MemberResult : Result<Member>, IMemberResult
    {
        public static Action<MemberResult> GraphicsFactory;

        private readonly IMemberResult mCore;

        public MemberResult(string name, Member member, IMemberResult core) : base(name, member)
        {
            // The core is asserted non-null because every forwarding member dereferences it.
            Debugging.AssertObject(core, "core sent to MemberResult ctor");
            mCore = core;
        }

        /// <summary>
        /// The clone keeps the source's core reference instead of copying it, so both results read
        /// the same data.
        /// </summary>
        private MemberResult(IReadReference reference, MemberResult toClone) : base(reference, toClone)
        {
            mCore = toClone.mCore;
        }

        public MemberResult DeepClone(IReadReference reference)
        {
            return new MemberResult(reference, this);
        }

        protected override void CreateVisual()
        {
            // While no factory is assigned, no visual is created.
            GraphicsFactory?.Invoke(this);
        }

        public IMemberResult Core => mCore;

        public string MemberName => mCore.MemberName;

        public ILine3D UndisplacedLocation => mCore.UndisplacedLocation;
        public double Length => mCore.Length;

        public int Locations => mCore.Locations;
        public double Offset(int location) => mCore.Offset(location);

        public double this[MemberStress type, int location] => mCore[type, location];
        public double this[MemberForce type, int location] => mCore[type, location];
        public double this[MemberDisplacement type, int location] => mCore[type, location];

        public IWhen When(MemberDisplacement type, int location) => mCore.When(type, location);
        public IWhen When(MemberForce type, int location) => mCore.When(type, location);
        public IWhen When(MemberStress type, int location) => mCore.When(type, location);
    }
}
