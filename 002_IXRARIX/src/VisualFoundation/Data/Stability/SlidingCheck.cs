namespace IXRARIX.VisualFoundation.Data.Stability
{
    /// <summary>
    /// Applied horizontal force against the sliding resistance (friction, passive pressure,
    /// additional resistance, lateral pile capacity) for one combination.
    /// </summary>
    public class SlidingCheck : IStabilityCheckItem
    {
        /// <summary>
        /// Reports a factor of safety of 0, like UpliftCheck.Empty.
        /// </summary>
        public static SlidingCheck Empty { get; } = new SlidingCheck("N/A", 0, 0, 0, 0, 0, 0, 0, 0);

        /// <summary>
        /// The angle (radians) of the horizontal resultant only steers how the passive and
        /// additional resistances were found; the check keeps the resulting forces.
        /// </summary>
        public SlidingCheck(string effectiveEquationName, double applied, double slidingAngle, double resistance,
            double resistanceFriction, double resistancePassive, double resistanceAdditional, double resistancePileLateral,
            double factorOfSafety)
        {
            EffectiveEquationName = effectiveEquationName;
            Applied = applied;
            Resistance = resistance;
            ResistanceFriction = resistanceFriction;
            ResistancePassive = resistancePassive;
            ResistanceAdditional = resistanceAdditional;
            ResistancePileLateral = resistancePileLateral;
            FactorOfSafety = factorOfSafety;
        }

        public string EffectiveEquationName { get; }

        public double Applied { get; }

        public double Resistance { get; }

        public double ResistanceFriction { get; }

        public double ResistancePassive { get; }

        public double ResistanceAdditional { get; }

        public double ResistancePileLateral { get; }

        public double FactorOfSafety { get; }
    }
}
