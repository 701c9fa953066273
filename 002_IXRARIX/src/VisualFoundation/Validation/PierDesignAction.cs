/*
 * Checks a pier design result: a unity token picks the check, and then either its unity ratio or
 * an intermediate value named by a token is read. Validate dispatches on the token count: four
 * tokens take the ratio, five take an intermediate value, and any other count returns a syntax
 * message. Both paths share ValidateCommon for the pier lookup and the unity token check. Each
 * then hands its value to ValidateOrStore along with the last token.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Design.Results;

namespace IXRARIX.VisualFoundation.Validation {
    public class PierDesignAction : BaseDesignAction {
        public PierDesignAction() : base("PierDesign") {
        }

        protected override string Validate(IReadOnlyList<string> tokens) {
            switch (tokens.Count) {
                case 4:
                    return ValidateDesign(tokens);

                case 5:
                    return ValidateIntermediateDesign(tokens);

                default:
                    return "The PierDesign Command could not recoginize the input string. Check the syntax.";
            }
        }

        private string ValidateDesign(IReadOnlyList<string> tokens) {
            var count = CheckNumberOfTokens(tokens, 4);
            if (!string.IsNullOrEmpty(count))
                return count;

            var (check, commonError) = ValidateCommon(tokens);
            if (!string.IsNullOrEmpty(commonError))
                return commonError;

            // When no check result is found for the pier, 10.0 is used in place of the ratio
            // instead of failing.
            var vValue = check?.Unity.Ratio ?? 10.0;

            return ValidateOrStore(tokens[3], true, vValue);
        }

        private string ValidateIntermediateDesign(IReadOnlyList<string> tokens) {
            var count = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(count))
                return count;

            var (check, commonError) = ValidateCommon(tokens);
            if (!string.IsNullOrEmpty(commonError))
                return commonError;

            // tokens[3] names the intermediate value, and tokens[4] carries the expected number or
            // the variable name.
            var vValue = GetIntermediateValue(check, tokens[3]);
            if (vValue == null)
                return Fail("Unable to located the intermediate value based on the given string token.");

            return ValidateOrStore(tokens[4], true, vValue.Value);
        }

        /// <summary>
        /// Returns the check result together with an error message. When the message is non-empty
        /// the result is null. On success the result itself may still be null if the pier has no
        /// check.
        /// </summary>
        private (IXRARIX.Design.Members.Results.CheckResult, string) ValidateCommon(IReadOnlyList<string> tokens) {
            var pier = ObjectByName<VisualFoundation.Data.Design.DesignPier>(tokens[1]);
            if (pier == null)
                return (null, Fail("Unable to locate the pier '" + tokens[1] + "' in the project."));

            var isUnity = CheckUnityTokenForError(tokens[2]);
            if (!string.IsNullOrEmpty(isUnity))
                return (null, isUnity);

            return (GetSingleCheckResult(pier, tokens[2]), null);
        }

        private IXRARIX.Design.Members.Results.CheckResult GetSingleCheckResult(IXRARIX.VisualFoundation.Data.Design.DesignPier pier, string unityToken) {
            // If the stripped token equals Unity in any case, the overall worst check is taken;
            // otherwise the worst check for that named item is taken.
            var vToken = StripUnityFromToken(unityToken);
            if (string.Equals(vToken, "Unity", StringComparison.InvariantCultureIgnoreCase))
                return pier.Check?.WorstCheck();

            return pier.Check?.WorstCheck(vToken);
        }
    }
}
