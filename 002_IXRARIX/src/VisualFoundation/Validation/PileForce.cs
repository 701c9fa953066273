/*
 * Compares the force of one pile in a named result case with an expected number; there is no Set
 * mode. The tokens are [1] the pile name, [2] the result case and [3] the expected value. Each
 * lookup that fails returns its own message before any comparison is made.
 */
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Validation {
    public class PileForce : BaseResultAction {

        public PileForce() : base("PileForce") {
            // Do nothing;
        }

        protected override string Validate(IReadOnlyList<string> tokens) {
            var count = CheckNumberOfTokens(tokens, 4);
            if (!string.IsNullOrEmpty(count))
                return count;

            var pile = ObjectByName<IXRARIX.VisualFoundation.Data.Structure.Pile>(tokens[1]);
            if (pile == null)
                return Fail("Pile '" + tokens[1] + "' does not exist in project.");

            var resultCase = GetResultCase(tokens[2]);
            if (resultCase == null)
                return Fail("Result case for '" + pile.Name + "' in '" + tokens[2] + "' is missing.");

            // Pulls the PileResult that matches this pile from the case; null means the pile has
            // no entry there.
            var pResult = GetResult<PileResult>(resultCase, pile);
            if (pResult == null)
                return Fail("Cannot match Pile " + pile.Name + " to the result case " + resultCase.FullName + ".");

            var expectValue = tokens[3].TryParse();
            if (expectValue == null)
                return Fail("Unable to parse the expected value (" + tokens[3] + ").");

            return ValidateValue(expectValue.Value, pResult.Force);
        }

    }
}
