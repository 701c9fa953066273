/*
 * Reads one grade beam result from a result case and either compares it with an expected number or
 * stores it as a named variable. Validate checks the seven tokens in order and looks up the member
 * and the result case. The component key then decides whether a force summary or a displacement
 * summary is built. GetActualValue routes that key to the matching component of the summary, and
 * GetExtremeResult picks its max or min. The first step that fails returns its message, and a null
 * return means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Validation {
    public class GradeBeamResult : BaseResultAction {

        public GradeBeamResult() : base("GradeBeamResult") {
            // Do nothing;
        }

        protected override string Validate(IReadOnlyList<string> tokens) {
            // Expected layout: tokens[1] is Validate or Set, [2] the beam name, [3] the result
            // case, [4] the component key, [5] Max or Min, and [6] the expected number or a
            // variable name.
            var count = CheckNumberOfTokens(tokens, 7);
            if (!string.IsNullOrEmpty(count))
                return count;

            var isValidate = CheckTrueFalseInput(tokens[1], "validate", "set");
            if (isValidate == null)
                return Fail("Unknown parameter. Expecting Validate or Set but got " + tokens[1] + " instead.");

            var isMax = CheckTrueFalseInput(tokens[5], "max", "min");
            if (isMax == null)
                return Fail("Unknown parameter. Expected Max or Min but got " + tokens[5] + " instead.");

            var beam = ObjectByName<Member>(tokens[2]);
            if (beam == null)
                return Fail("Grade beam '" + tokens[2] + "' does not exist in project.");

            var resultCase = GetResultCase(tokens[3]);
            if (resultCase == null)
                return Fail("Result case for '" + beam.Name + "' in '" + tokens[3] + "' is missing.");

            // Gives true for Fx, Vy or Mz (force summary), false for Dz (displacement summary) and
            // null for any other key. GetActualValue reads the same key again, so both must accept
            // the same set of keys.
            var isForceResult = WantForceResult(tokens[4]);
            if (isForceResult == null)
                return Fail("Change me.");

            var result = GetResultSummary(resultCase, beam, isForceResult.Value);
            if (result == null)
                return Fail("Change me.");

            var vValue = GetActualValue(tokens[4], isForceResult.Value, result, isMax.Value);
            if (vValue == null)
                return Fail("Unable to get '" + tokens[4] + "' member result from the result case");

            if (isValidate.Value) {
                var expectValue = tokens[6].TryParse();
                if (expectValue == null)
                    return Fail("Unable to parse the expected value (" + tokens[6] + ").");

                return ValidateValue(expectValue.Value, vValue.Value);
            }
            else {
                // In Set mode the value is stored under tokens[6] instead of being compared, and
                // returning null signals success.
                var variableName = tokens[6];
                if (IXRARIX.UI.Validation.Validator.Process.IsVariableNameInvalid(variableName))
                    return Fail("Invalid variable name (" + variableName + ")");

                IXRARIX.UI.Validation.Validator.Process.StoreVariable(variableName, vValue.Value);
                return null;
            }
        }

        /// <summary>
        /// Matches the key against both lists without regard to case. No key is in both lists, so
        /// the two flags are equal only when the key is unknown. Example: "mz" gives wantForce
        /// false and displacement true, so the method returns true.
        /// </summary>
        private bool? WantForceResult(string token) {
            var wantForce = new[] { "Dz" }.Any(s => s.Equals(token, StringComparison.CurrentCultureIgnoreCase));
            var displacement = new[] { "Fx", "Vy", "Mz" }.Any(s => s.Equals(token, StringComparison.CurrentCultureIgnoreCase));
            return wantForce == displacement ? null : (bool?)displacement;
        }

        private IXRARIX.Core.Engineering.Results.ResultSummary GetResultSummary(ResultCase resultCase, Member beam, bool wantForceResult) {
            var mr = GetMemberResult(resultCase, beam);
            if (mr == null)
                return null;

            if (!wantForceResult)
                return new IXRARIX.Core.Engineering.Results.MemberDisplacementSummary(mr);

            return new IXRARIX.Core.Engineering.Results.MemberForceSummary(mr);
        }

        private MemberResult GetMemberResult(ResultCase resultCase, Member beam) {
            // Takes the first member result whose data object equals the beam under ==. It returns
            // null when the case holds no result for the beam, and GetResultSummary passes that
            // null on.
            return resultCase.MemberResults.FirstOrDefault(mr => mr.DataObject == beam);
        }

        /// <summary>
        /// The as casts give null if the summary type does not match the flag. The getters then
        /// return null, which ends in the 'Unable to get' failure.
        /// </summary>
        private double? GetActualValue(string sKey, bool wantForceResult, IXRARIX.Core.Engineering.Results.ResultSummary result, bool wantMax) {
            if (!wantForceResult)
                return GetDisplacementResult(sKey, result as IXRARIX.Core.Engineering.Results.MemberDisplacementSummary, wantMax);

            return GetForceResult(sKey, result as IXRARIX.Core.Engineering.Results.MemberForceSummary, wantMax);
        }



        private double? GetForceResult(string sKey, IXRARIX.Core.Engineering.Results.MemberForceSummary result, bool wantMax) {
            if (result == null)
                return null;
            // The key is lower-cased before the switch, and a null key falls through the switch to
            // null.
            switch (sKey?.ToLower()) {
                case "fx":
                    return GetExtremeResult(result.Fx, wantMax);
                case "vy":
                    return GetExtremeResult(result.Vy, wantMax);
                case "mz":
                    return GetExtremeResult(result.Mz, wantMax);
            }

            return null;
        }

        private double? GetDisplacementResult(string sKey, IXRARIX.Core.Engineering.Results.MemberDisplacementSummary result, bool wantMax) {
            if (result == null)
                return null;

            switch (sKey?.ToLower()) {
                // The Dz key reads the summary's Dy series.
                case "dz":
                    return GetExtremeResult(result.Dy, wantMax);
            }
            return null;
        }
    }
}
