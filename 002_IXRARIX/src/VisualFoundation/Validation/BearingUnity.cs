/*
 * Validates the project's maximum bearing unity against an expected number. It needs exactly three
 * tokens: the command, "max" and the expected value. The project must have bearing checks.
 */
using System.Collections.Generic;
using static IXRARIX.UI.Validation.Validator;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
    public class BearingUnity : BaseResultAction
    {
        public BearingUnity() : base("BearingUnity") { }
      
        protected override string Validate(IReadOnlyList<string> tokens)
        {
            var emptyExp = CheckNumberOfTokens(tokens, 3);
            if (!string.IsNullOrEmpty(emptyExp))
                return emptyExp;

            BearingDesign bearingChecks = VF.Controller.Project.Design.BearingChecks;

            if (!bearingChecks.HasChecks)
                return Fail("There are no Design Bearing Nodes in the project.");

            // This match ignores case; anything other than max or min is unknown, and min is
            // refused in the next step, so only "max" reaches the comparison.
            var minmax = CheckTrueFalseInput(tokens[1], "max", "min");
            if (!minmax.HasValue)
                return Fail("Unknown parameter. Expected Max or Min but got " + tokens[1] + " instead.");

            if (!minmax.Value)
                return Fail("Only the Max bearing unity can be checked.");

            // This command has no variable-storing mode, so the third token must parse as a
            // number, as in "BearingUnity Max 0.92".
            var expected = DoubleUtility.TryParse(tokens[2]);
            if (!expected.HasValue)
                return Fail("Unable to parse the expected value (" + tokens[2] + ").");

            return this.ValidateValue(expected.Value, bearingChecks.MaxUnity);
        }
    }
}
