namespace IXRARIX.VisualFoundation.Data.Stability
{
    /// <summary>
    /// Overturning moment against the resisting moment about one edge of the foundation, named
    /// by the boundary vertex the edge starts at.
    /// </summary>
    public class OverturningCheck : IStabilityCheckItem
    {
        /// <summary>
        /// Reports a factor of safety of 0, like UpliftCheck.Empty.
        /// </summary>
        public static OverturningCheck Empty { get; } = new OverturningCheck("N/A", 0, 0, 0, "N/A");

        public OverturningCheck(string effectiveEquationName, double applied, double resistance, double factorOfSafety, string boundaryVertex)
        {
            EffectiveEquationName = effectiveEquationName;
            Applied = applied;
            Resistance = resistance;
            FactorOfSafety = factorOfSafety;
            BoundaryVertex = boundaryVertex;
        }

        public string EffectiveEquationName { get; }

        public double Applied { get; }

        public double Resistance { get; }

        public double FactorOfSafety { get; }

        public string BoundaryVertex { get; }
    }
}
