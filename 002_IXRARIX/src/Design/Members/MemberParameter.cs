/*
 * Holds read-only inputs for building member design parameters: DesignParameterCriteria pairs a
 * LoadCaseSummary with a metric-rebar flag, and LoadCaseSummary records which strength and
 * allowable loads and results exist and derives whether LRFD or ASD design is meaningful. Both
 * classes are set once in their constructors, and each exposes a shared Default instance built in
 * its static constructor.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members
{
    public class DesignParameterCriteria
    {
        private static readonly DesignParameterCriteria sDefault;
        private readonly LoadCaseSummary mCaseSummary;

        private readonly bool mUseMetricRebar;

        public static DesignParameterCriteria Default => sDefault;

        static DesignParameterCriteria()
        {
            // The default criteria use the all-false case summary with useMetricRebar false.
            sDefault = new DesignParameterCriteria(LoadCaseSummary.Default, false);
        }

        public DesignParameterCriteria(LoadCaseSummary caseSummary, bool useMetricRebar)
        {
            // Asserts a non-null summary, since CaseSummary is handed on to the parameter
            // builders.
            Debugging.AssertObject(caseSummary, "caseSummary sent to DesignParameterCriteria");
            mCaseSummary = caseSummary;
            mUseMetricRebar = useMetricRebar;
        }

        public LoadCaseSummary CaseSummary => mCaseSummary;
        public bool UseMetricRebar => mUseMetricRebar;
    }

    public class LoadCaseSummary
    {
        private static readonly LoadCaseSummary sDefault;

        private readonly bool mHaveStrengthResults;
        private readonly bool mHaveAllowableResults;

        private readonly bool mHaveStrengthLoads;
        private readonly bool mHaveAllowableLoads;

        public static LoadCaseSummary Default => sDefault;

        static LoadCaseSummary()
        {
            sDefault = new LoadCaseSummary(false, false, false, false);
        }

        public LoadCaseSummary(
            bool haveStrengthResults,
            bool haveAllowableResults,
            bool haveStrengthLoads,
            bool haveAllowableLoads)
        {
            mHaveStrengthResults = haveStrengthResults;
            mHaveAllowableResults = haveAllowableResults;
            mHaveStrengthLoads = haveStrengthLoads;
            mHaveAllowableLoads = haveAllowableLoads;
        }

        public bool HaveStrengthResults => mHaveStrengthResults;
        public bool HaveAllowableResults => mHaveAllowableResults;
        public bool HaveStrengthLoads => mHaveStrengthLoads;
        public bool HaveAllowableLoads => mHaveAllowableLoads;

        /// <summary>
        /// True when strength results exist or no allowable loads exist; e.g. no strength results
        /// with allowable loads present gives false, while the all-false Default gives true.
        /// </summary>
        public bool LRFDDesignMakesSense => HaveStrengthResults || !HaveAllowableLoads;
        /// <summary>
        /// Mirror of the LRFD rule: false only when strength loads exist but allowable results do
        /// not.
        /// </summary>
        public bool ASDDesignMakesSense => HaveAllowableResults || !HaveStrengthLoads;
    }
}
