/*
 * Reads one value from the worst punching check of a named punching design group and either
 * compares it with an expected number or stores it as a variable. Validate checks for five tokens
 * and finds the group by name. It then maps tokens[3] through GetValueFromPunchingCheck to a
 * detail entry, a demand field, the capacity or the worst-case unity. GetValue scans detail lists
 * by label, so a detail-based key fails when the worst check lacks that label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation {
    public class PunchingDesign : BaseDesignAction {
        public PunchingDesign() : base("PunchingDesign") {
        }

        protected override string Validate(IReadOnlyList<string> tokens) {
            // Layout: tokens[1] is Validate or Set, [2] the group name, [3] the item key, and [4]
            // the expected number or a variable name.
            var result = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(result))
                return result;

            var isValidate = CheckTrueFalseInput(tokens[1], "validate", "set");
            if (isValidate == null)
                return Fail("Unknown parameter. Expecting Validate or Set but got " + tokens[1] + " instead.");

            var group = GetPunchingDesignGroup(tokens[2]);
            if (group == null)
                return Fail("Cannot match the input name of '" + tokens[2] + "' to a Design Punching Group in the project.");

            var vValue = GetValueFromPunchingCheck(group.Check, tokens[3]);
            if (vValue == null)
                return Fail("Unknown parameter: " + tokens[3] + ". Verify that the requested item is present in the worst check Details.");

            if (isValidate.Value) {
                var expectValue = tokens[4].TryParse();
                if (expectValue == null)
                    return Fail("Unable to parse the expected value (" + tokens[4] + ").");

                return ValidateValue(expectValue.Value, vValue.Value);
            }
            else {
                var variableName = tokens[4];
                if (IXRARIX.UI.Validation.Validator.Process.IsVariableNameInvalid(variableName))
                    return Fail("Invalid variable name (" + variableName + ")");

                IXRARIX.UI.Validation.Validator.Process.StoreVariable(variableName, vValue.Value);
                return null;
            }
        }

        private static IXRARIX.VisualFoundation.Data.Design.DesignPunchingGroup GetPunchingDesignGroup(string expectedName) {
            // Matches names without regard to case under the current culture. The first group wins
            // if names repeat, and the result is null when none matches.
            return VF.Controller.Project.Design.DesignPunchingGroups.FirstOrDefault(group => group.Name.Equals(expectedName, StringComparison.CurrentCultureIgnoreCase));
        }

        private static double? GetValueFromPunchingCheck(IXRARIX.Design.Plates.Concrete.SlabDesign.Punching.PunchingCheck check, string token) {
            // The key is lower-cased, so "PhiVn" and "phivn" reach the same case, while the labels
            // passed to GetValue keep their exact casing.
            switch (token.ToLower()) {
                case "av/s":
                    return GetValue(check.WorstCheck.Unity.Details, "Av/s");

                case "alpha":
                    // Tries the interior label first, then edge, then corner. The first label
                    // present in the details supplies the value, so if several are present the
                    // interior one wins.
                    return GetValue(check.WorstCheck.Unity.Details, "αs (" + IXRARIX.Core.Utility.EnumHelpers.GetNiceName(IXRARIX.Design.Plates.Concrete.PunchingLocation.Interior) + ")")
                           ?? GetValue(check.WorstCheck.Unity.Details, "αs (" + IXRARIX.Core.Utility.EnumHelpers.GetNiceName(IXRARIX.Design.Plates.Concrete.PunchingLocation.Edge) + ")")
                           ?? GetValue(check.WorstCheck.Unity.Details, "αs (" + IXRARIX.Core.Utility.EnumHelpers.GetNiceName(IXRARIX.Design.Plates.Concrete.PunchingLocation.Corner) + ")");

                case "beta":
                    return GetValue(check.WorstCheck.Unity.Details, "β");

                case "d":
                    return GetValue(check.WorstCheck.Unity.Details, "d");

                case "bo":
                    return GetValue(check.WorstCheck.Unity.Details, "bo");

                case "boinner":
                    return GetValue(check.WorstCheck.Unity.Details, "boInner");

                case "boouter":
                    return GetValue(check.WorstCheck.Unity.Details, "boOuter");

                case "appliedloadresultant":
                    // The keys from here on read the worst check's demand, capacity or unity
                    // directly instead of searching the details.
                    return check.WorstCheck.Demand.AppliedLoadResultant;

                case "pileforceresultant":
                    return check.WorstCheck.Demand.PileForceResultant;

                case "bearingresultant":
                    return check.WorstCheck.Demand.BearingResultant;

                case "footingweight":
                    return check.WorstCheck.Demand.FootingWeight;

                case "vu":
                    return check.WorstCheck.Demand.Vu;

                case "phivn":
                    return check.WorstCheck.Unity.Capacity;

                case "unity":
                    return check.WorstCaseUnity;
            }
            return null;
        }

        private static double? GetValue(IReadOnlyCollection<IXRARIX.Design.Results.Detail> details, string name) {
            // Only PhysicalDetail entries are considered, and the label must match exactly, case
            // included. The first match gives the value; with no match the result is null.
            return details.Select(d => d as IXRARIX.Design.Results.PhysicalDetail).FirstOrDefault(d => d != null && d.Name == name)?.Value;
        }
    }
}
