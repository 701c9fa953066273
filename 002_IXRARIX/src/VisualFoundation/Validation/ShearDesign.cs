/*
 * Compares a shear unity from plate design checks with an expected number. tokens[1] is either Max
 * or Min, or else a point. Max or Min takes the extreme over every shear factor of every design
 * plate. A point takes the largest factor of the plate found there. tokens[2] is the expected
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation {
    public class ShearDesign : BaseDesignAction {
        public ShearDesign() : base("ShearDesign") {
        }

        protected override string Validate(IReadOnlyList<string> tokens) {
            var count = CheckNumberOfTokens(tokens, 3);
            if (!string.IsNullOrEmpty(count))
                return count;

            // Null here means the token is not Max or Min, and it is then read as a point.
            var vMax = CheckTrueFalseInput(tokens[1], "max", "min");

            // The expected value is parsed before any lookup, so a bad expected value is reported
            // even when the point or plate lookup would also fail.
            var expectValue = tokens[2].TryParse();
            if (expectValue == null)
                return Fail("Unable to parse the expected value (" + tokens[2] + ").");

            double? vValue = null;

            if (vMax == null) {
                var pnt = GetPoint(tokens[1], out var vError);
                if (!string.IsNullOrEmpty(vError))
                    return vError;

                vValue = GetShearUnity(pnt);
                if (vValue == null)
                    return Fail("Unable to find a design plate at the location " + pnt.PrintXY() + " that has a shear check.");
            }
            else {
                vValue = GetShearUnity(vMax.Value);
                if (vValue == null)
                    count = Fail("Unable to locate a shear design check");
            }
            if (!string.IsNullOrEmpty(count))
                return count;

            return ValidateValue(expectValue.Value, vValue.Value);
        }

        private double? GetShearUnity(IXRARIX.Core.Interfaces.IPoint3D point) {
            var plate = GetPlateFromPoint(point);
            // Always takes the largest shear factor of the plate found at the point, and gives
            // null when no plate is found there.
            return plate == null ? null : Extreme(plate.Check.ShearFactors.Select(unity => unity.Item2), true);
        }

        private double? GetShearUnity(bool wantMax) {
            return Extreme(GetShearResults().Select(pair => pair.Item2), wantMax);
        }

        private IEnumerable<Tuple<IXRARIX.Core.Interfaces.IPoint3D, double>> GetShearResults() {
            // Flattens the (point, factor) pairs from every design plate's check into one
            // sequence.
            return VF.Controller.Project.Design.DesignPlates.Select(plate => plate.Check)
                        .SelectMany(check => check.ShearFactors);
        }
    }
}
