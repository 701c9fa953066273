/*
 * Holds the finished inputs and results of one seismic response coefficient calculation as
 * read-only values for display. The constructor stores every argument unchanged and does no checks
 * or arithmetic. As a result, CsDesign is exactly the number the caller passes; it is not derived
 * here from the calculated, maximum and minimum CodeValue results. The attributes on each property
 * supply its label, description, unit and group when it is shown.
 */
using System.ComponentModel;

using IXRARIX.Core.Utility.Serialization;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Seismic Response Coefficient")]
    public class ResponseCoefficient : UIObject
    {
        /// <summary>
        /// Arguments are positional and many share type double, so swapping sds and sd1, or t and
        /// tl, still compiles; callers must keep this exact order.
        /// </summary>
        public ResponseCoefficient(double sds, double sd1, bool useReducedSDS, double t, double tl, double ie, double r, CodeValue csCalc, CodeValue csMax, CodeValue csMin, double cs)
        {
            _sds = sds;
            _sd1 = sd1;
            _useReducedSDS = useReducedSDS;
            _t = t;
            _tl = tl;
            _ie = ie;
            _r = r;
            _csCalc = csCalc;
            _csMax = csMax;
            _csMin = csMin;
            _cs = cs;
        }

        [DisplayName("SDs, g")]
        [Description("The design spectral response acceleration at short periods, 5% damped.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Spectral Response Accelerations")]
        public double SDS { get { return _sds; } }

        [DisplayName("SD1, g")]
        [Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Spectral Response Accelerations")]
        public double SD1 { get { return _sd1; } }

        /// <summary>
        /// The flag is stored as given, and nothing in this class adjusts SDS because of it.
        /// </summary>
        [DisplayName("Reduced SDs per 12.8.1.3")]
        [Description("Per Section 12.8.1.3, was a reduced value of SDs used for determining Cs")]
        [Category("Spectral Response Accelerations")]
        [BooleanText("Yes", "No")]
        public bool UseReducedSDS { get { return _useReducedSDS; } }

        [DisplayName("Fundamental Period, T")]
        [Description("The fundamental period of the structure.")]
        [Units(ETUnit.TIME_UNIT)]
        [Category("Period")]
        public double T { get { return _t; } }

        [DisplayName("Long-Period Transition, TL")]
        [Description("The mapped long-period transition period.")]
        [Units(ETUnit.TIME_UNIT)]
        [Category("Period")]
        public double TL { get { return _tl; } }

        [DisplayName("Importance Factor, Ie")]
        [Description("The seismic importance factor of the structure.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Seismic Response Coefficient")]
        public double Ie { get { return _ie; } }

        [DisplayName("Response Modification Factor, R")]
        [Description("The response modification coefficient for the seismic force resisting system.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Seismic Response Coefficient")]
        public double R { get { return _r; } }

        /// <summary>
        /// The three Cs text properties read Display from the matching CodeValue, so reading one
        /// throws a NullReferenceException if null was passed for that value. They carry no Units
        /// attribute because they return text, not a number.
        /// </summary>
        [DisplayName("Cs, Calculated")]
        [Description("The calculated seismic response coefficient.")]
        [Category("Seismic Response Coefficient")]
        public string CsCalcDisplay { get { return CsCalc.Display; } }

        [DisplayName("Cs, Max")]
        [Description("The upper limit of the seismic response coefficient.")]
        [Category("Seismic Response Coefficient")]
        public string CsMaxDisplay { get { return CsMax.Display; } }

        [DisplayName("Cs, Min")]
        [Description("The lower limit of the seismic response coefficient.")]
        [Category("Seismic Response Coefficient")]
        public string CsMinDisplay { get { return CsMin.Display; } }

        [DisplayName("Cs, Design")]
        [Description("The design seismic response coefficient.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Category("Seismic Response Coefficient")]
        public double CsDesign { get { return _cs; } }

        /// <summary>
        /// The raw CodeValue objects are hidden from browsing so only their string form is listed;
        /// code that needs the values themselves reads these properties.
        /// </summary>
        [Browsable(false)]
        public CodeValue CsCalc { get { return _csCalc; } }
        [Browsable(false)]
        public CodeValue CsMax { get { return _csMax; } }
        [Browsable(false)]
        public CodeValue CsMin { get { return _csMin; } }

        /// <summary>
        /// Every field is readonly and set once in the constructor, so an instance never changes
        /// after it is created.
        /// </summary>
        private readonly double _sds, _sd1, _t, _tl, _ie, _r, _cs;
        private readonly bool _useReducedSDS;
        private readonly CodeValue _csCalc, _csMax, _csMin;
    }
}
