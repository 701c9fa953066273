/*
 * Adds helpers for commands that locate design results by position on top of the BaseResultAction
 * lookups. An "(x, y)" token is parsed into a point, and a containment test finds the design plate
 * under it. A tolerance scaled from the project's nodal tolerance is available for point
 * comparisons.
 */
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Validation
{
    public abstract class BaseDesignAction : BaseResultAction
    {
        public BaseDesignAction(string command) : base(command) { }

        /// <summary>
        /// Returns null for an empty sequence instead of letting Max or Min throw; the sequence may
        /// be enumerated twice.
        /// </summary>
        protected static double? Extreme(System.Collections.Generic.IEnumerable<double> items, bool wantMax)
        {
            if (!items.Any())
                return null;

            return (wantMax) ? items.Max() : items.Min();
        }

        protected IPoint3D GetPoint(string point, out string failMessage)
        {
            failMessage = null;
            // Parentheses and all spaces are removed before splitting, so "(1.5, 2)" gives the
            // tokens "1.5" and "2".
            var tokens = point.Replace("(", "").Replace(")", "").Replace(" ", "").Split(',');

            if ((tokens.Count() != 2))
            {
                failMessage = Fail("Unable to convert " + point + " to a point. Format should be (0.0, 0.0), where first value is 'x' and second is 'y' location.");
                return new Point3D();
            }

            var x = DoubleUtility.TryParse(tokens[0]);
            var y = DoubleUtility.TryParse(tokens[1]);

            // A point is still returned when parsing fails, with 0 for any unparsed coordinate, so
            // callers must check failMessage.
            if (!x.HasValue || !y.HasValue)
                failMessage = Fail("Unable to convert " + point + " to a point. Format should be (0.0, 0.0), where first value is 'x' and second is 'y' location.");

            return new Point3D(x.GetValueOrDefault(), y.GetValueOrDefault());
        }

        protected double PointTolerance
        {
            // For example, a nodal tolerance of 0.001 gives 0.01.
            get { return 10 * VF.Controller.Project.Criteria.NodalTolerance; }
        }

        protected static DesignPlate GetPlateFromPoint(IPoint3D point)
        {
            // Returns the first plate whose geometry contains the point, or null when none does.
            return VF.Controller.Project.Design.DesignPlates.FirstOrDefault(p => p.Plate.IsPointContained(point, true, null));
        }
    }
}
