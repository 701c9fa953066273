/*
 * Holds one factored load combination's type, name, effective equation text and integer ID, all
 * fixed at construction. The class only stores what the caller passes and exposes it through
 * read-only properties. It does no checks, so null names or equations come back as null.
 */
using IXRARIX.Data.Load;

namespace IXRARIX.Data.Load
{
    public class FactoredCombinationInfo
    {
        private readonly CombinationType combinationType;
        private readonly string combinationName;
        private readonly string effectiveEquation;
        private readonly int id;

        public FactoredCombinationInfo(CombinationType type, string combinationName, string effectiveEquation, int id)
        {
            combinationType = type;
            this.combinationName = combinationName;
            this.effectiveEquation = effectiveEquation;
            this.id = id;
        }

        public CombinationType CombinationType => combinationType;
        public string CombinationName => combinationName;
        public string EffectiveEquation => effectiveEquation;
        public int ID => id;
    }
}
