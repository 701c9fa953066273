/*
 * Bundles the inputs for one foundation design run: analysis result cases, design criteria, the
 * model, and the grade beams, piles and piers to design. The lists are fixed when the object is
 * built, while nodes and the foundation boundary are read from the model on every access.
 */
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VisualFoundation.Data.Design
{
    internal class DesignInput
    {
        private readonly IReadOnlyList<ResultCase> analysisResults;
        private readonly IEnumerable<DesignMember> beams;
        private readonly IReadOnlyList<DesignPile> piles;
        private readonly IReadOnlyList<DesignPier> piers;
        private readonly Criteria criteria;
        private readonly IReadonlyModel model;

        public DesignInput(IEnumerable<ResultCase> analysisResults, Criteria criteria, IReadonlyModel model, IEnumerable<DesignMember> beams, IEnumerable<DesignPile> piles, IEnumerable<DesignPier> piers)
        {
            // Each argument sequence must be non-null. Each is turned into an immutable array
            // once, so later changes to the caller's collections do not show here and repeated
            // enumeration does not re-run the source.
            this.analysisResults = analysisResults.ToImmutableArray();
            this.criteria = criteria;
            this.model = model;
            this.beams = beams.ToImmutableArray();
            this.piles = piles.ToImmutableArray();
            this.piers = piers.ToImmutableArray();
        }

        public IReadOnlyList<ResultCase> AnalysisResults => this.analysisResults;

        public IEnumerable<DesignMember> GradeBeams => this.beams;

        public IReadOnlyList<DesignPile> Piles => this.piles;
        public IReadOnlyList<DesignPier> Piers => this.piers;


        public IEnumerable<Node> Nodes => Model.AllNodes;

        public FoundationBoundary Foundation => Model.Foundation;


        public Criteria Criteria => this.criteria;

        public IReadonlyModel Model => this.model;

    }
}
