/*
 * Checks the moment steel area per inch provided by the design plate at a given point against an
 * expected value. The tokens are, in order: point, Top or Bottom, X or Y, and expected value. Each
 * parse or lookup failure returns its own message before the comparison is made.
 */
using System.Collections.Generic;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Validation {

    public class FlexureDesignProvided : BaseDesignAction {

        public FlexureDesignProvided() : base("FlexureDesignProvided") { }

        protected override string Validate(IReadOnlyList<string> tokens) {
            string err = CheckNumberOfTokens(tokens, 5);
                if (!string.IsNullOrEmpty(err)) return err;

            IPoint3D point = GetPoint(tokens[1], out err);
            if (!string.IsNullOrEmpty(err)) return err;

            bool? wantTop = CheckTrueFalseInput(tokens[2], "top", "bottom");
            if (!wantTop.HasValue) return Fail("Unknown parameter. Expecting Top or Bottom, but got " + tokens[2] + " instead.");

            bool? wantX = CheckTrueFalseInput(tokens[3], "X", "Y");
            if (!wantX.HasValue) return Fail("Unknown parameter. Expecting X or Y, but got " + tokens[3] + " instead.");

            double? expected = DoubleUtility.TryParse(tokens[4]);
            if (!expected.HasValue) return Fail("Unable to parse the expected value (" + tokens[4] + ").");

            // A null here means no plate was found at the point; the message echoes the face and
            // direction tokens so the failing combination can be seen.
            double? asProvided = GetAsProvided(point, wantTop.Value, wantX.Value);
            if (!asProvided.HasValue) return Fail("Unable to find a design plate at the location " + point.PrintXY() + " that meets the input criteria (" + tokens[2] + ", " + tokens[3] + ").");

            return ValidateValue(expected.Value, asProvided.Value);
        }

        private double? GetAsProvided(IPoint3D point, bool wantTop, bool wantX) {
            // The lambda turns a null plate into a null area, and otherwise reads AreaPerInch from
            // the plate's moment steel for the chosen face and direction.
            return GetPlateFromPoint(point).Map(plate => plate == null ? (double?)null : plate.Check.MomentSteel(wantTop, wantX).AreaPerInch);
        }
    }

}
