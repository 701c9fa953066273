/*
 * Checks the required flexural steel area of the design plates against an expected value. The
 * second token is either max or min, which reduces over every plate's required areas for the
 * chosen face and direction, or a point, which reduces only the areas whose locations lie within
 * the point tolerance. Both paths draw on the same flattened list of point and area pairs from all
 * design plates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation {

    public class FlexureDesignRequired : BaseDesignAction {
        public FlexureDesignRequired() : base("FlexureDesignRequired") { }

        protected override string Validate(IReadOnlyList<string> tokens) {

            string err = CheckNumberOfTokens(tokens, 5);
            if (!string.IsNullOrEmpty(err)) return err;

            bool? wantTop = CheckTrueFalseInput(tokens[2], "top", "bottom");
            if (!wantTop.HasValue) return Fail("Unknown parameter. Expecting Top or Bottom, but got " + tokens[2] + " instead.");

            bool? wantX = CheckTrueFalseInput(tokens[3], "X", "Y");
            if (!wantX.HasValue) return Fail("Unknown parameter. Expecting X or Y, but got " + tokens[3] + " instead.");

            double? expected = DoubleUtility.TryParse(tokens[4]);
            if (!expected.HasValue) return Fail("Unable to parse the expected value (" + tokens[4] + ").");

            // The max or min token is tried first; any other text in tokens[1] is parsed as a
            // point, so a misspelled "max" is reported as a point error.
            bool? wantMax = CheckTrueFalseInput(tokens[1], "max", "min");
            double? asRequired = null;

            if (!wantMax.HasValue) {
                IPoint3D point = GetPoint(tokens[1], out err);
                if (!string.IsNullOrEmpty(err)) return err;
                asRequired = GetAsRequired(point, wantTop.Value, wantX.Value);
                // The error is stored rather than returned so that both branches share the single
                // check that follows the if and else.
                if (!asRequired.HasValue) err = Fail("No plate design checks exist close to the input point of " + point.PrintXY() + ".  Try a different point or increase the NodalTolerance");
            }
            else {
                asRequired = GetAsRequired(wantMax.Value, wantTop.Value, wantX.Value);
                if (!asRequired.HasValue) err = Fail("Unable to locate a plate design check that meets the input criteria (" + tokens[1] + ", " + tokens[2] + ", " + tokens[3] + ").");
            }

            if (!string.IsNullOrEmpty(err)) return err;

            return ValidateValue(expected.Value, asRequired.Value);

        }

        private double? GetAsRequired(bool wantMax, bool wantTop, bool wantX) {
            // Location is dropped and only the areas are reduced, with wantMax passed straight to
            // Extreme as the flag.
            return GetFlexureResults(wantTop, wantX)
                .Select(pair => pair.Item2)
                .Map(areasOfSteel => Extreme(areasOfSteel, wantMax));
        }

        /// <summary>
        /// Several checks can fall within the tolerance of one point; Extreme is passed true, the
        /// flag the max token gives, so they collapse to one value.
        /// </summary>
        private double? GetAsRequired(IPoint3D point, bool wantTop, bool wantX) {
            return GetFlexureResults(wantTop, wantX)
                .Where(check => check.Item1.IsClose(point, PointTolerance))
                .Select(check => check.Item2)
                .Map(areasOfSteel => Extreme(areasOfSteel, true));
        }

        /// <summary>
        /// Each plate's check yields its own pairs of location and required area, which SelectMany
        /// joins into one sequence across all design plates.
        /// </summary>
        private IEnumerable<Tuple<IPoint3D, double>> GetFlexureResults(bool wantTop, bool wantX) {
            return VF.Controller.Project.Design.DesignPlates
                .Select(plate => plate.Check)
                .SelectMany(check => check.AsRequired(wantTop, wantX));
        }
    }

}
