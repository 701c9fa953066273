/*
 * Static helpers for concrete column checks: spacing checks that compare clear bar spacing against
 * limits, spiral core geometry, a biaxial bending unity, and the longitudinal steel area on one
 * side of a section line. Each spacing check takes a bar spacing from the shape and subtracts bar
 * diameters to get a clear spacing. It returns a CheckUnity of 10 on failure or 0 on pass, with
 * both the actual and limit values attached as details. The two spiral helpers share DcSpiral, the
 * gross diameter less two covers. The methods keep no state and may be called in any order.
 */
using System;
using System.Linq;
using IXRARIX.Design.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Concrete.Column
{
    public static class ConcreteColumnUtility
    {
        public static CheckUnity MinLongitudinalBarsSpacing(ConcreteColumnShape shape, SpliceType spliceType, double minClrSpacing)
        {
            // Clear spacing is the smallest spacing less one bar diameter, or less two diameters
            // for tangential splices, where the lapped bars sit side by side. For example, a
            // spacing of 3.0 with 1.0 bars gives 1.0 for tangential splices and 2.0 otherwise.
            double fs = shape.SmallestBarSpacing(), fs1 = spliceType == SpliceType.Tangential ? fs - 2 * Rebar.RebarDiameter(shape.Reinforcement.BarSize) : fs - Rebar.RebarDiameter(shape.Reinforcement.BarSize);
            // A failure gives a unity of 10 rather than a ratio, and only a failure adds the
            // warning text.
            return (fs1 < minClrSpacing ? new CheckUnity(10, "Ref.") : new CheckUnity(0, "Ref.")).WithDetail("s,clear actual", fs1, ETUnit.LENGTH_SMALL_UNIT).WithDetail("s,clear min", minClrSpacing, ETUnit.LENGTH_SMALL_UNIT)
                .MapIf(fs1 < minClrSpacing, c => c.WithWarning("Longitudinal bars do not fit in the cross-section based on the pattern and splice type."));
        }

        public static CheckUnity MaxLongitudinalBarsSpacing(ConcreteColumnShape shape, double maxClrSpacing)
        {
            // The largest spacing less one bar diameter is the widest clear gap, and splice type
            // plays no part here. A gap above the maximum gives 10, with no warning attached.
            double fs = shape.LargestBarSpacing(), fs1 = fs - Rebar.RebarDiameter(shape.Reinforcement.BarSize);
            return new CheckUnity(fs1 > maxClrSpacing ? 10 : 0, "Ref.").WithDetail("s,clear actual", fs1, ETUnit.LENGTH_SMALL_UNIT).WithDetail("s,clear max", maxClrSpacing, ETUnit.LENGTH_SMALL_UNIT);

        }

        public static double VolumeOfSpiralPerLoop(ConcreteColumnShape shape)
        {
            double dc = DcSpiral(shape.Depth, shape.Cover); var barSize = shape.Reinforcement.ConfinementSize;
            // Multiplies the bar area by the circumference at the bar centreline, which is dc less
            // one bar diameter. Depth 20, cover 1.5 and a 0.5 bar give dc 17 and a centreline
            // diameter of 16.5.
            return Rebar.RebarArea(barSize) * Math.PI * (dc - Rebar.RebarDiameter(barSize));
        }

        public static double AchSpiral(double shapeDiameter, double cover)
        {
            // Gross area of the core circle bounded by dc; depth 20 and cover 1.5 give π/4 × 17².
            return Math.PI / 4 * Math.Pow(DcSpiral(shapeDiameter, cover), 2);
        }

        private static double DcSpiral(double shapeDiameter, double cover)
        {
            return shapeDiameter - 2 * cover;
        }

        public static (double Unity, string Equation) ParmeContourUnity(ConcreteColumnShape shape, double Muz, double Muy, double Mzuni, double Myuni, double beta)
        {
            if (shape.IsRectangleShape)
            {
                // Exponent of the Parme contour. Beta 0.5 gives p = 1, a straight-line sum of the
                // two ratios, and beta 0.65 gives p of about 1.61.
                double p = Math.Log10(0.5) / Math.Log10(beta);
                // If either uniaxial capacity is zero or negative, the unity falls back to 10
                // instead of dividing.
                return ((Mzuni > 0 && Myuni > 0 ? (Math.Pow(Muz / Mzuni, p) + Math.Pow(Muy / Myuni, p)) : 10, "Biaxial (Parme)"));
            }
            else
            {
                // Non-rectangular shapes ignore beta and Myuni, and divide the resultant of the
                // two moments by Mzuni alone.
                return ((Mzuni > 0 ? Math.Sqrt(Muz * Muz + Muy * Muy) / Mzuni : 10, "Biaxial (Resultant)"));
            }
        }

        public static double LongitudinalBarArea(ConcreteColumnShape shape, double beyondRatio, bool majorAxisDirection, int? circleCountOverride = null)
        {
            // A ratio at or below 0 returns the full longitudinal area, and a ratio at or above 1
            // returns none, before any bar is counted.
            if (beyondRatio <= 0)
                return shape.Reinforcement.LongitudinalAs();
            if (beyondRatio >= 1)
                return 0;

            // The major-axis case measures against Width and tests each bar's Z coordinate. The
            // minor-axis case uses Depth and Y.
            var shapeDimension = majorAxisDirection ? shape.Width : shape.Depth;

            double barArea;
            if (!shape.Reinforcement.IsRectanglePattern())
            {
                var longitudinalAs = shape.Reinforcement.LongitudinalAs();
                // For round patterns the total area is shared out evenly over the override count;
                // with no override the single bar area is used per bar.
                barArea = circleCountOverride.HasValue ? longitudinalAs / circleCountOverride.Value : Rebar.RebarArea(shape.Reinforcement.BarSize);
            }
            else
            {
                // Rectangular patterns always use the single-bar area, even when an override count
                // is passed.
                barArea = Rebar.RebarArea(shape.Reinforcement.BarSize);
            }

            // Counts bars whose coordinate lies below (0.5 - beyondRatio) times the dimension and
            // multiplies the count by the per-bar area. Width 20 with ratio 0.1 sets the limit at
            // 8.
            return shape.BarLocations(circleCountOverride).Count(bar => majorAxisDirection && bar.Z < (0.5 - beyondRatio) * shapeDimension ||
                                                                        !majorAxisDirection && bar.Y < (0.5 - beyondRatio) * shapeDimension) * barArea;
        }
    }
}
