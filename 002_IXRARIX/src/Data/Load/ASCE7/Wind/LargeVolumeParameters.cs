/*
 * Immutable large-volume inputs: a FactorInfo for how Ri is applied, an optional area of openings
 * Aog, and the internal volume Vi. Values come in through the constructor or a Builder's
 * ToImmutable, and go back out through ToBuilder for editing. IsValid returns the first problem it
 * finds as text, or null when there is none. Equality compares all three values, with the doubles
 * going through DoubleUtility.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public partial class LargeVolumeParameters
    {
        static readonly LargeVolumeParameters mDefault = new LargeVolumeParameters(
            FactorInfo.Ignore,
            null,
            3.93984E+7
        );

        /// <summary>
        /// The default <see cref="LargeVolumeParameters"/> object. Assumes that large
        /// volume effects are ignored per Section 26.13.
        /// </summary>
        public static LargeVolumeParameters Default => mDefault;

        public LargeVolumeParameters(
            FactorInfo option,
            double? aog,
            double vi
        )
        {
            Option = option;
            Aog = aog;
            Vi = vi;
        }

        /// <summary>
        /// Converts this <see cref="LargeVolumeParameters"/> into a <see
        /// cref="Builder"/>, which can be modified and then used to create another
        /// <see cref="LargeVolumeParameters"/>.
        /// </summary>
        public Builder ToBuilder()
        {
            return new Builder(this);
        }

        public FactorInfo Option { get; }

        /// <summary>
        /// <para/>Unit: in<sup>2</sup>
        /// </summary>
        public double? Aog { get; }

        public double Vi { get; }

        public string IsValid()
        {
            // Option errors are checked first. The pattern binds only a non-null string, so a null
            // from FactorInfo.IsValid moves on to the volume checks.
            if (Option.IsValid("Ri") is string optErr) return optErr;
            if (Vi <= 0.0) return "Vi must be positive";
            // A null Aog matches neither case, because comparisons with null are false, so it
            // passes. For example, with Vi = 100, an Aog of 150 or 100 fails the volume check,
            // while an Aog of 50 passes.
            return Aog switch
            {
                < 0.0 => "Aog cannot be negative",
                var aog when Vi <= aog => "Volume must be greater than area of openings.",
                _ => null,
            };
        }

        public override bool Equals(
            object obj
        )
        {
            return Equals(obj as LargeVolumeParameters);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps GetHashCode consistent with the value-based Equals below.
            return 1;
        }

        public bool Equals(
            LargeVolumeParameters other
        )
        {
            return !ReferenceEquals(other, null) &&
                Option == other.Option &&
                DoubleUtility.Equals(Aog, other.Aog) &&
                DoubleUtility.Equals(Vi, other.Vi);
        }

        public static bool operator ==(
            LargeVolumeParameters a,
            LargeVolumeParameters b
        )
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(
            LargeVolumeParameters a,
            LargeVolumeParameters b
        )
        {
            return !(a == b);
        }
    }
}
