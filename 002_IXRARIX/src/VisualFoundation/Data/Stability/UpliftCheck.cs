/*
 * Immutable record of one uplift check: the governing equation name, the applied and resisting
 * values and the resulting factor of safety.
 */
namespace IXRARIX.VisualFoundation.Data.Stability
{
    public class UpliftCheck : IStabilityCheckItem
    {
        private readonly string _effectiveEquationName;
        private readonly double _applied;
        private readonly double _resistance;
        private readonly double _factorOfSafety;

        /// <summary>
        /// Shared placeholder named N/A with all values zero. When it is passed to
        /// StabilityResult's unity calculation, its zero factor of safety yields a unity of 10.
        /// </summary>
        private static readonly UpliftCheck _empty;

        public string EffectiveEquationName => _effectiveEquationName;

        public double Applied => _applied;

        public double Resistance => _resistance;

        public double FactorOfSafety => _factorOfSafety;

        public static UpliftCheck Empty => _empty;

        public UpliftCheck(string effectiveEquationName, double applied, double resistance, double factorOfSafety)
        {
            _effectiveEquationName = effectiveEquationName;
            _applied = applied;
            _resistance = resistance;
            _factorOfSafety = factorOfSafety;
        }

        static UpliftCheck()
        {
            _empty = new UpliftCheck("N/A", 0, 0, 0);
        }
    }
}
