/*
 * Checks the flexural unity ratios of the design plates against an expected value, using the same
 * token order as the required steel check: max, min or a point, then Top or Bottom, X or Y, and
 * the expected value. The max and min form reduces over every non-null flexure check of every
 * plate. The point form finds a single plate at the point and reduces over its checks for the
 * chosen face and direction.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation {

    internal class FlexureDesignUnityAction : BaseDesignAction {

        public FlexureDesignUnityAction() : base("FlexureDesignUnity") { }

        protected override string Validate(IReadOnlyList<string> tokens) {

            string err = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(err)) return err;

            bool? wantTop = CheckTrueFalseInput(tokens[2], "top", "bottom");
            if (!wantTop.HasValue) return Fail("Unknown parameter. Expecting Top or Bottom, but got " + tokens[2] + " instead.");

            bool? wantX = CheckTrueFalseInput(tokens[3], "X", "Y");
            if (!wantX.HasValue) return Fail("Unknown parameter. Expecting X or Y, but got " + tokens[3] + " instead.");

            double? expected = DoubleUtility.TryParse(tokens[4]);
            if (!expected.HasValue) return Fail("Unable to parse the expected value (" + tokens[4] + ").");

            // Any text in tokens[1] other than max or min is parsed as a point.
            bool? wantMax = CheckTrueFalseInput(tokens[1], "max", "min");
            double? unity = null;

            if (!wantMax.HasValue) {
                IPoint3D point = GetPoint(tokens[1], out err);
                if (!string.IsNullOrEmpty(err)) return err;
                unity = GetUnity(point, wantTop.Value, wantX.Value);
                if (!unity.HasValue) {
                    // When no unity can be found at the point and zero was expected, the
                    // comparison is made against 0 instead of failing, so an expected zero passes
                    // where no check exists.
                    if (DoubleUtility.IsZero(expected.Value)) return ValidateValue(expected.Value, 0);
                    err = Fail("No plate design checks exist close to the input point of " + point.PrintXY() + ".  Try a different point or increase the NodalTolerance");
                }
            }
            else {
                unity = GetUnity(wantMax.Value, wantTop.Value, wantX.Value);
                if (!unity.HasValue) err = Fail("Unable to locate a plate design check that meets the input criteria (" + tokens[1] + ", " + tokens[2] + ", " + tokens[3] + ").");
            }

            if (!string.IsNullOrEmpty(err)) return err;

            return ValidateValue(expected.Value, unity.Value);
        }

        private static double? GetUnity(IPoint3D point, bool wantTop, bool wantX) {
            // Unlike the required steel check, this uses the one plate at the point rather than
            // filtering check locations by tolerance, and reduces that plate's unities with the
            // max flag.
            return GetPlateFromPoint(point).Map(plate => plate == null
                    ? (double?) null
                    : plate.Check.FlexureByLocation(wantTop, wantX).Select(c => c.Unity).Map(u => Extreme(u, true)));
        }

        private static double? GetUnity(bool wantMax, bool wantTop, bool wantX) {
            return GetFlexureChecks(wantTop, wantX).Select(c => c.Unity).Map(u => Extreme(u, wantMax));

        }

        private static IEnumerable<PlateFlexureCheck> GetFlexureChecks(bool wantTop, bool wantX) {
            // Null checks are dropped here so that the Unity read in GetUnity is not reached for
            // them.
            return VF.Controller.Project.Design.DesignPlates.SelectMany(plate => plate.Check.FlexureByLocation(wantTop, wantX)).Where(c => c != null);
        }
    }

}
