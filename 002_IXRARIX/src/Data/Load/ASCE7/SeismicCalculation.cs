/*
 * Bundles the six parts of a seismic result, or an error message in their place, and merges the
 * parts into one report table. Either the full constructor supplies every part and leaves Error
 * null, or the error constructor chains to it with all parts null and then sets the message.
 * HasError tells the two cases apart.
 */
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Core.Utility.Serialization;
using T = System.Type;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("ASCE 7: Seismic Calculations")]
    public class SeismicCalculation : UIObject
    {
        public SeismicCalculation(
            DesignCategory sdc,
            ResponseCoefficient responseCoefficient,
            BaseShear baseShear,
            DistributionOfForces fx,
            Period t,
            Spectrum spectrum)
        {
            _sdc = sdc;
            _cs = responseCoefficient;
            _v = baseShear;
            _fx = fx;
            _t = t;
            _spectrum = spectrum;

            _error = null;
        }

        /// <summary>
        /// The chained constructor runs first and sets _error to null, so the assignment in this
        /// body is what makes HasError true.
        /// </summary>
        public SeismicCalculation(string error) : this(null, null, null, null, null, null)
        {
            Debugging.AssertString(error, "should not use error constructor without an error");
            _error = error;
        }

        [Browsable(false)]
        public string Error { get { return _error; } }
        [Browsable(false)]
        public bool HasError { get { return Error != null; } }

        public DesignCategory SDC { get { return _sdc; } }
        public ResponseCoefficient Cs { get { return _cs; } }
        public BaseShear V { get { return _v; } }
        public DistributionOfForces Fx { get { return _fx; } }
        public Period T { get { return _t; } }
        public Spectrum Spectrum { get { return _spectrum; } }

        /// <summary>
        /// Each part builds its own report, and the results are combined into one three-column
        /// table. Call this only when HasError is false: in the error case every part is null and
        /// BuildReport would throw.
        /// </summary>
        public DataTable GetReportTable()
        {
            return
                Utilities.ThreeColumnDataTable(
                    "Seismic Results",
                    Results().Values.Select(i => i.BuildReport()));
        }

        /// <summary>
        /// In the type argument, T is the System.Type alias, while T in the value list is the
        /// Period property. A new dictionary is built on every call.
        /// </summary>
        private IReadOnlyDictionary<T, UIObject> Results() => new Dictionary<T, UIObject>
            {
                { typeof(DesignCategory), SDC },
                { typeof(ResponseCoefficient), Cs },
                { typeof(BaseShear), V },
                { typeof(DistributionOfForces), Fx },
                { typeof(Period), T },
                { typeof(Spectrum), Spectrum }
            };

        private readonly string _error;
        private readonly DesignCategory _sdc;
        private readonly ResponseCoefficient _cs;
        private readonly BaseShear _v;
        private readonly DistributionOfForces _fx;
        private readonly Period _t;
        private readonly Spectrum _spectrum;
    }
}
