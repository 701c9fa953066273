using System;
using System.Collections.Generic;
using IXRARIX.VisualFoundation.Inspectors.Design;

namespace IXRARIX.VisualFoundation.Inspectors
{
    /// <summary>
    /// Inspects design conditions or design results, if applicable <see cref="BaseInspector"/>(s) can be constructed from any selected entities.
    /// </summary>
    public class DesignInspector : SelectionInspector
    {
        /// <summary>
        /// <see cref="BaseInspector"/> factories that might be called upon to select the inspector represented by this class.
        /// </summary>
        private static readonly IEnumerable<Func<BaseInspector>> smInspectorFactories = new List<Func<BaseInspector>>()
        {
            BeamDesignInsp.TryConstruct,
            PileDesignInsp.TryConstruct,
            PierDesignInspector.TryConstruct,
            ConcreteParamInsp.TryConstruct
        };

        /// <summary>
        /// Category to which this inspector belongs.
        /// </summary>
        protected override string Category => "Design";

        /// <summary>
        /// Name of this inspector to display to the user.
        /// </summary>
        protected override string DisplayName => "Modify";

        /// <summary>
        /// Description of what this inspector represents.
        /// </summary>
        protected override string Description => "Select a subset of the graphically selected design objects you would like to modify in the Project Manager";

        /// <summary>
        /// Returning <see cref="BaseInspector"/> factories that might be called upon to select the inspector represented by this class.
        /// </summary>
        protected override IEnumerable<Func<BaseInspector>> InspectorFactories => smInspectorFactories;
    }
}
