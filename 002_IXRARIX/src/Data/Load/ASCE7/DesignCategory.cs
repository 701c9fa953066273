/*
 * Holds one fixed set of seismic results: site coefficients, maximum considered and design
 * spectral accelerations, a risk category and three seismic design categories, all set once in the
 * constructor and read-only after. Attributes give each visible property its label, group, unit
 * and description for a property display. The three category values are kept as hidden enum
 * properties and shown through string properties that call GetNiceName on them. DisplayValue keeps
 * the base formatting for every property and changes only Fv, appending the stored footnote when
 * one was given.
 */
using IXRARIX.Core.Units;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Seismic Design Category")]
    public class DesignCategory : UIObject
    {
        /// <summary>
        /// Every value is stored exactly as passed, with no range checks and nothing derived here;
        /// fvFootnote may be null or blank, and then Fv displays without a footnote.
        /// </summary>
        public DesignCategory(double fa, double fv, string fvFootnote, double sms, double sm1, double sds,
                              double sd1, string risk, SeismicDesignCategory sdc, SeismicDesignCategory sdcShort,
                              SeismicDesignCategory sdcLong)
        {
            Fa = fa;
            Fv = fv;
            mFvFootnote = fvFootnote;
            SMS = sms;
            SM1 = sm1;
            SDS = sds;
            SD1 = sd1;
            RiskCategory = risk;
            SDC = sdc;
            SDC_Short = sdcShort;
            SDC_Long = sdcLong;
        }

        [DisplayName("Fa")]
        [Category("Maximum Considered Earthquake")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The short-period site coefficient.")]
        public double Fa { get; }

        [DisplayName("Fv")]
        [Category("Maximum Considered Earthquake")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The long-period site coefficient.")]
        public double Fv { get; }

        [DisplayName("SMs, g")]
        [Category("Maximum Considered Earthquake")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The site modified maximum considered earthquake spectral response acceleration at short " +
                     "periods, 5% damped.")]
        public double SMS { get; }

        [DisplayName("SM1, g")]
        [Category("Maximum Considered Earthquake")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The site modified maximum considered earthquake spectral response acceleration at a " +
                     "1-second period, 5% damped.")]
        public double SM1 { get; }

        [DisplayName("SDs, g")]
        [Category("Design Spectral Response")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at short periods, 5% damped.")]
        public double SDS { get; }

        [DisplayName("SD1, g")]
        [Category("Design Spectral Response")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
        public double SD1 { get; }

        [DisplayName("Risk Category")]
        [Category("Seismic Design Category")]
        [Description("The Risk Category assigned to the structure.")]
        public string RiskCategory { get; }

        /// <summary>
        /// Computed from SDC on each read rather than stored, so the shown text can never drift
        /// from the enum value.
        /// </summary>
        [DisplayName("SDC")]
        [Category("Seismic Design Category")]
        [Description("The seismic design category of the structure.")]
        public string SDCDisplay => SDC.GetNiceName();

        [DisplayName("SDC - Short Period")]
        [Category("Seismic Design Category")]
        [Description("The seismic design category of the structure, based on SDs.")]
        public string SDCShortDisplay => SDC_Short.GetNiceName();

        [DisplayName("SDC - 1-second Period")]
        [Category("Seismic Design Category")]
        [Description("The seismic design category of the structure, based on SD1.")]
        public string SDCLongDisplay => SDC_Long.GetNiceName();

        /// <summary>
        /// Hidden so the category appears only once in the display, through SDCDisplay, while code
        /// can still compare the enum value.
        /// </summary>
        [Browsable(false)]
        public SeismicDesignCategory SDC { get; }

        [Browsable(false)]
        public SeismicDesignCategory SDC_Short { get; }

        [Browsable(false)]
        public SeismicDesignCategory SDC_Long { get; }

        /// <summary>
        /// Takes the base text first and only decorates it, so unit handling stays in the base
        /// class. For example, a base text of "1.5" for Fv with footnote "a" becomes "1.5 (a)",
        /// while every other property name returns the base text unchanged.
        /// </summary>
        public override string DisplayValue(string propertyName, bool showUnit)
        {
            var displayValue = base.DisplayValue(propertyName, showUnit);
            if (propertyName == nameof(Fv) && !string.IsNullOrWhiteSpace(mFvFootnote))
            {
                return $"{displayValue} ({mFvFootnote})";
            }

            return displayValue;
        }

        #region Fields

        /// <summary>
        /// Private field rather than a property, so it is seen only through Fv's displayed text; it
        /// is set only by the constructor.
        /// </summary>
        private string mFvFootnote;

        #endregion
    }
}
