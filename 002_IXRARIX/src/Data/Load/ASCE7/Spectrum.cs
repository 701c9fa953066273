/*
 * Holds the corner periods and accelerations of a design response spectrum and samples the curve
 * as matching period and acceleration arrays. GetPoints chooses the sample periods, and low gives
 * the acceleration at each one.
 */
using System.Linq;
using System.ComponentModel;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Core.Utility.Serialization;
using ETUnit = IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Response Spectrum")]
    public class Spectrum : UIObject
    {
        public Spectrum(double sds, double sd1, double t0, double ts, double tl)
        {
            // The assertions require 0 < T0 < Ts < TL. SDS and SD1 are stored as given, and T0 and
            // Ts are not recomputed from them.
            Debugging.AssertCondition(t0 > 0, "t0 must be positive.");
            Debugging.AssertCondition(ts > t0, "ts must be greater than t0.");
            Debugging.AssertCondition(tl > ts, "tl must be greater than ts.");

            _sds = sds;
            _sd1 = sd1;
            _t0 = t0;
            _ts = ts;
            _tl = tl;
        }

        [DisplayName("SDs, g")]
        [Description("The design spectral response acceleration at short periods, 5% damped.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double SDS { get { return _sds; } }

        [DisplayName("SD1, g")]
        [Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double SD1 { get { return _sd1; } }

        [DisplayName("Period, T0")]
        [Description("0.2 * SDs / SD1")]
        [Units(ETUnit.TIME_UNIT)]
        public double T0 { get { return _t0; } }

        [DisplayName("Period, Ts")]
        [Description("SDs / SD1")]
        [Units(ETUnit.TIME_UNIT)]
        public double Ts { get { return _ts; } }

        [DisplayName("Period, TL")]
        [Description("The mapped long-period transition period.")]
        [Units(ETUnit.TIME_UNIT)]
        public double TL { get { return _tl; } }

        /// <summary>
        /// Places every property in the same single group.
        /// </summary>
        public override string Category(string propertyName) => "Response Spectrum";

        public void GetPoints(out double[] period, out double[] acceleration)
        {
            // The periods are 0, T0 and Ts, followed by a run from Ts to TL in steps of one
            // hundredth of that span; with Ts 0.6 and TL 8 the step is 0.074.
            period = MoreLinq.Enumerate(0d, T0, Ts)
                .Concat(MoreLinq.InclusiveRange_Step(Ts, TL, (TL - Ts) / 100))
                .ToArray();
            // Both arrays have the same length, and each acceleration sits at the index of its
            // period.
            acceleration = period.Select(low).ToArray();
        }

        /// <summary>
        /// Rises linearly from 0.4 SDS at t 0 to SDS at T0, holds SDS through Ts, then falls as SD1
        /// / t. For example, with SDS 1.0 and T0 0.12, t 0.06 gives 1.0 * (0.4 + 0.6 * 0.5) = 0.7;
        /// with SD1 0.6, t 2 gives 0.3.
        /// </summary>
        private double low(double t)
        {
            if (t < T0)
                return SDS * (0.4 + 0.6 * t / T0);
            if (t <= Ts)
                return SDS;
            return SD1 / t;
        }

        private readonly double _sds, _sd1, _t0, _ts, _tl;
    }
}
