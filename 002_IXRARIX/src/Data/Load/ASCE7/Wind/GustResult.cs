/*
 * Carries computed gust-effect results for display. BaseGustResult keeps the factor G as a
 * CodeValue hidden from the property grid and exposes its Display text instead. GustRigidResult
 * adds optional intermediate terms and hides each one that holds no value. GustFlexibleResult
 * extends it with the resonant-response terms. Its constructor passes plain doubles up to the
 * base, so every rigid term it inherits is present and shown. Each class reports its own category
 * name for grouping.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public abstract class BaseGustResult : UIObject
    {
        protected BaseGustResult(
            CodeValue g
        )
        {
            G = g;
        }

        /// <summary>
        /// Hidden so that the grid shows GDisplay, the formatted text, rather than the raw
        /// CodeValue.
        /// </summary>
        [Browsable(false)]
        public CodeValue G { get; }

        [DisplayName("G")]
        [Description("The gust-effect factor used when determining the design wind pressures.")]
        public string GDisplay
        {
            get { return G.Display; }
        }
    }

    public class GustRigidResult : BaseGustResult
    {
        /// <summary>
        /// This constructor is protected, so outside this class it can only be called from a
        /// derived constructor such as GustFlexibleResult's. Any of the five terms may be null.
        /// </summary>
        protected GustRigidResult(
            CodeValue g,
            double? _c,
            double? _zbar,
            double? iz,
            double? lz,
            double? q
        ) : base(g)
        {
            c = _c;
            zBar = _zbar;
            Iz = iz;
            Lz = lz;
            Q = q;
        }

        [DisplayName("c")]
        [Description("The turbulence intensity factor.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double? c { get; }

        [DisplayName("z-bar")]
        [Description("The equivalent height of the structure.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double? zBar { get; }

        /// <summary>
        /// Iz is the unitless turbulence intensity.
        /// </summary>
        [DisplayName("Iz-bar")]
        [Description("The intensity of turbulence at height z-bar.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double? Iz { get; }

        [DisplayName("Lz-bar")]
        [Description("The integral length scale of turbulence at height z-bar.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double? Lz { get; }

        [DisplayName("Q")]
        [Description("The background response.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double? Q { get; }

        public override string Category(
            string propertyName
        )
        {
            return "Gust Factor (Rigid)";
        }

        /// <summary>
        /// Each nullable term is shown only when it holds a value. For example, with Q null the Q
        /// row is hidden, while GDisplay and any other property fall to the base rule.
        /// </summary>
        public override bool Visible(
            string propertyName,
            string categoryName
        )
        {
            return propertyName switch
            {
                nameof(c) => c.HasValue,
                nameof(zBar) => zBar.HasValue,
                nameof(Iz) => Iz.HasValue,
                nameof(Lz) => Lz.HasValue,
                nameof(Q) => Q.HasValue,
                _ => base.Visible(propertyName, categoryName),
            };
        }
    }

    public class GustFlexibleResult : GustRigidResult
    {
        /// <summary>
        /// The rigid terms arrive as plain doubles and convert to double? on the way to the base. A
        /// flexible result therefore never has them null, and the inherited Visible shows all five.
        /// </summary>
        public GustFlexibleResult(
            // -- base parameters
            CodeValue g,
            double _c,
            double _zbar,
            double iz, // Iz-bar
            double lz, // Lz-bar
            double q,
            double _gR,
            double _VbarZbar,
            double _Rn,
            double _Rh,
            double _RB,
            double _RL,
            double _R
        ) : base(g, _c, _zbar, iz, lz, q)
        {
            gR = _gR;
            VbarZbar = _VbarZbar;
            Rn = _Rn;
            Rh = _Rh;
            RB = _RB;
            RL = _RL;
            R = _R;
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Peak factor for resonant response.")]
        public double gR { get; }

        [DisplayName("Vz-bar")]
        [Description("Mean hourly wind speed at height z-bar.")]
        [Units(ETUnit.VELOCITY_UNIT)]
        public double VbarZbar { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        public double Rn { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        public double Rh { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        public double RB { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        public double RL { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The resonant response factor.")]
        public double R { get; }

        /// <summary>
        /// Only the category changes here. Visible is inherited, so the added non-nullable terms
        /// such as R and gR take the base rule.
        /// </summary>
        public override string Category(
            string propertyName
        )
        {
            return "Gust Factor (Flexible)";
        }
    }
}
