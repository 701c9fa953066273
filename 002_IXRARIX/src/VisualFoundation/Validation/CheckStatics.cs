/*
 * Validates the statics checks of a project's result cases, choosing the form of the check from
 * the number of tokens. With one or two tokens it gathers every non-null statics check across the
 * result cases and treats the set as failed when any percent error, over any degree of freedom,
 * exceeds the threshold; a second token states that failure is expected. With four tokens it
 * compares a named result case's self weight or friction force to an expected value. With five
 * tokens it compares one applied or reaction component of a named result case to an expected
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.FEA.Results;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Management;
using static System.Double;

namespace IXRARIX.VisualFoundation.Validation {

    /// <summary>
    ///     This action validates the statics checks of the result cases.
    /// </summary>
    public class CheckStatics : BaseResultAction {

        public CheckStatics() : base("CheckStatics") {
        }

        /// <summary>
        /// Three tokens, or more than five, fall to the syntax error, so each other count reaches
        /// exactly one of the three forms.
        /// </summary>
        protected override string Validate(IReadOnlyList<string> tokens) {

            switch (tokens.Count) {
                case 1:
                case 2:
                    return Validate(GetChecks(), tokens);
                case 4:
                    return ValidateFour(tokens);
                case 5:
                    return ValidateFive(tokens);
                default:
                    return Fail("The CheckStatics Command could not recoginize the input string.  Check the syntax.");
            }
        }

        /// <summary>
        /// An empty set of checks returns a fixed message instead of the null that ValidateMsg
        /// gives for a match, so having nothing to check is never reported as a pass.
        /// </summary>
        private static string Validate(IEnumerable<StaticsCheck> checks, IReadOnlyList<string> tokens) {
            return checks.Any() ? ValidateMsg(Failed(checks), ExpectedFailure(tokens)) : "No statics checks to validate.";
        }

        private static string ValidateMsg(bool failed, bool expecedFailure) {
            // The outcome matches only when failed equals expecedFailure, giving null. A pass when
            // failure was expected gives the first message, and a failure when none was expected
            // gives the second.
            return failed == expecedFailure ? null : !failed ? "Statics check was expected to fail but didn't" : "Statics check failed.";
        }

        private static IEnumerable<StaticsCheck> GetChecks() {
            return VF.Controller.Project.Results.Select(r => r.StaticsCheck)
                          .Where(check => check != null);
        }

        /// <summary>
        /// Flattens the errors of every degree of freedom of every check, so one bad component in
        /// one result case fails the whole set; Any stops at the first such error.
        /// </summary>
        private static bool Failed(IEnumerable<StaticsCheck> checks) {
            return checks.SelectMany(check => PercentErrors(check))
                         .Any(error => BeyondThreshold(error));
        }

        private static IEnumerable<double> PercentErrors(StaticsCheck check) {
            return DegreesOfFreedom.DOFs.Select(dof => check.PercentError(dof));
        }

        private static bool BeyondThreshold(double error) {
            // The comparison is strictly greater, so an error of exactly 0.05 passes while 0.051
            // fails.
            return error > 0.05;
        }

        private static bool ExpectedFailure(IReadOnlyList<string> tokens) {
            // Only the count matters, not the text of the second token, so any extra token marks
            // the failure as expected.
            return tokens.Count > 1;
        }

        /// <summary>
        /// Tokens are, in order: result case name, degree of freedom, Applied or Reaction, and
        /// expected value; each parse failure returns its own message before later tokens are read.
        /// </summary>
        private string ValidateFive(IReadOnlyList<string> tokens) {
            string err = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(err)) return err;

            ResultCase rc = GetResultCase(tokens[1]);
            if (rc == null) return Fail("Unable to locate the result case '" + tokens[1] + "' in the project.");

            GlobalDOF? dof = MapDOF(tokens[2]);
            if (!dof.HasValue) return Fail("Could not parse GlobalDOF token (" + tokens[2] + ")");

            bool? applied = CheckTrueFalseInput(tokens[3], "Applied", "Reaction");
            if (!applied.HasValue) return Fail("Expecting Applied or Reaction, but got " + tokens[3] + ".");

            // The force is read from the result case before the expected value is parsed, so a bad
            // expected value is reported only after the lookup has succeeded.
            double force = applied.Value ? Applied(rc, dof.Value) : Reaction(rc, dof.Value);

            double? expectedForce = DoubleUtility.TryParse(tokens[4]);
            if (!expectedForce.HasValue) return Fail("Unable to parse the expected value (" + tokens[4] + ").");

            return ValidateValue(expectedForce.Value, force);
        }

        private static double Applied(ResultCase rc, GlobalDOF dof) {
            return rc.StaticsCheck.Applied(dof);
        }

        private static double Reaction(ResultCase rc, GlobalDOF dof) {
            return rc.StaticsCheck.Reaction(dof);
        }

        private static GlobalDOF? MapDOF(string dof) {
            // Matching is case-insensitive, so "DX", "dx" and "Dx" all map to GlobalDOF.DX; any
            // other text returns null, which ValidateFive reports as unparsable.
            switch (dof.ToLower()) {
                case "dx":
                    return GlobalDOF.DX;
                case "dy":
                    return GlobalDOF.DY;
                case "dz":
                    return GlobalDOF.DZ;
                case "rx":
                    return GlobalDOF.RX;
                case "ry":
                    return GlobalDOF.RY;
                case "rz":
                    return GlobalDOF.RZ;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Tokens are, in order: result case name, SelfWeight or Friction, and expected value.
        /// </summary>
        private string ValidateFour(IReadOnlyList<string> tokens) {

            string err = CheckNumberOfTokens(tokens, 4);
            if (!string.IsNullOrEmpty(err)) return err;

            ResultCase rc = GetResultCase(tokens[1]);
            if (rc == null) return Fail("Unable to locate the result case '" + tokens[1] + "' in the project.");

            bool? parameter = CheckTrueFalseInput(tokens[2], "SelfWeight", "Friction");
            if (!parameter.HasValue) return Fail("Unrecogonized token '" + tokens[2] + "'");

            double? expectedForce = DoubleUtility.TryParse(tokens[3]);
            if (!expectedForce.HasValue) return Fail("Unable to parse the expected value (" + tokens[3] + ").");

            // SelfWeight compares the Length of the case's SelfWeight, and Friction compares the
            // value CalcFriction derives.
            return ValidateValue(expectedForce.Value, parameter.Value ? rc.SelfWeight.Length : CalcFriction(rc));
        }

        /// <summary>
        /// Friction is the vertical (DZ) reaction times the project's sliding coefficient; for
        /// example, a reaction of 200 with a coefficient of 0.4 gives 80, and the reaction's sign
        /// carries through to the result.
        /// </summary>
        private static double CalcFriction(ResultCase rc) {
            double cof = VF.Controller.Project.Criteria.SlidingCoefficientOfFriction;
            return rc.StaticsCheck.Reaction(GlobalDOF.DZ) * cof;
        }

    }

}
