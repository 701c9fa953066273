/*
 * Records how the approximate fundamental period Ta was obtained. Period keeps the method name and
 * Ta; ApproximatePeriodMethod adds the coefficient Ct, structure height hn and exponent x, with
 * the method fixed to Eqn_12_8_7. Ta is always passed in, never computed from Ct, hn and x here,
 * so the caller must keep them consistent.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class Period : UIObject
    {
        public Period(PeriodCalculation mode, double ta)
        {
            // The method is turned into its text name once, at construction, so the display shows
            // a string rather than the enum.
            Mode = mode.Name();
            Ta = ta;
        }
        
        [Category("Building Period")]
        [DisplayName("Calculation Mode")]
        [Description("The method used to calculate the approximate fundamental period of the structure.")]
        public string Mode { get; }

        [DisplayName("Period, Ta")]
        [Category("Building Period")]
        [Units(ETUnit.TIME_UNIT)]
        [Description("The approximate fundamental period of the structure.")]
        public double Ta { get; }
    }

    [DisplayName("Building Period")]
    public class ApproximatePeriodMethod : Period
    {
        public ApproximatePeriodMethod(double ta, double ct, double hn, double x) 
            : base(PeriodCalculation.Eqn_12_8_7, ta)
        {
            Ct = ct;
            Hn = hn;
            CTExponent = x;
        }

        [Category("Details")]
        [DisplayName("CT")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The building period coefficient.")]
        public double Ct { get; }

        [Category("Details")]
        [DisplayName("Structure Height, hn")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The total height of the structure.")]
        public double Hn { get; }

        [Category("Details")]
        [DisplayName("x")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The building period exponent value.")]
        public double CTExponent { get; }
    }
}
