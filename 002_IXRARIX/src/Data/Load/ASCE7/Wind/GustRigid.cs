/*
 * Defines the immutable gust-factor inputs for rigid and flexible buildings, both derived from
 * BaseGust and reachable through IASCE7Data. Each type hands out a Builder for editing and is
 * rebuilt from it. IsValid reports input problems as a message, or null when there are none. Each
 * type compares by value, with == and != routed through its typed Equals. Shared Default instances
 * give the starting inputs: G fixed at 0.85 for rigid, and a frequency of 0.9 with damping 0.02
 * for flexible.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load.Building_Codes.ASCE7;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public partial class GustRigid : BaseGust, IASCE7Data
    {
        static readonly GustRigid mDefault = new GustRigid(
            true
        );

        public static GustRigid Default => mDefault;

        public GustRigid(
            bool usePoint85
        )
        {
            this.UsePoint85 = usePoint85;
        }

        public Builder ToBuilder()
        {
            return new Builder(this);
        }

        /// <summary>
        /// The explicit interface form returns the same Builder typed as UIObject, so callers
        /// holding only an IASCE7Data still get an editor.
        /// </summary>
        UIObject IASCE7Data.ToBuilder()
        {
            return ToBuilder();
        }

        public bool UsePoint85 { get; }

        /// <summary>
        /// Rigid inputs are a single flag, so every combination is valid and null means no error.
        /// </summary>
        public override string IsValid()
        {
            return null;
        }

        public override bool Equals(
            object obj
        )
        {
            // Any object that is not a GustRigid becomes null here, and the typed Equals treats
            // null as unequal.
            return Equals(obj as GustRigid);
        }

        /// <summary>
        /// Every instance hashes to the same value, which keeps the hash consistent with the
        /// value-based Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }

        public bool Equals(
            GustRigid other
        )
        {
            return !ReferenceEquals(other, null) &&
                UsePoint85.Equals(other.UsePoint85);
        }

        public static bool operator ==(
            GustRigid a,
            GustRigid b
        )
        {
            // The reference check comes first, so two nulls compare equal without calling Equals
            // on a null.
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
            GustRigid a,
            GustRigid b
        )
        {
            return !(a == b);
        }
    }

    public partial class GustFlexible : BaseGust, IASCE7Data
    {
        static readonly GustFlexible mDefault = new GustFlexible(
            0.9,
            0.02
        );

        public static GustFlexible Default => mDefault;

        public GustFlexible(
            double naturalFrequency,
            double dampingRatio
        )
        {
            n1 = naturalFrequency;
            beta = dampingRatio;
        }

        public Builder ToBuilder()
        {
            return new Builder(this);
        }

        UIObject IASCE7Data.ToBuilder()
        {
            return ToBuilder();
        }

        public double n1 { get; }

        public double beta { get; }

        /// <summary>
        /// The checks run in order and return the first message that applies. For example, the
        /// default 0.9 Hz with 0.02 damping passes all three, while 1.0 Hz fails the first check
        /// because its bound is exclusive.
        /// </summary>
        public override string IsValid()
        {
            if (n1 >= 1.0) return "Flexible buildings should have a natural frequency less than 1.0 Hz.";
            if (beta <= 0.0) return "The damping ratio must be positive.";
            if (beta > 1.0) return "The damping ratio should not exceed 1.0";
            return null;
        }

        public override bool Equals(
            object obj
        )
        {
            return Equals(obj as GustFlexible);
        }

        public override int GetHashCode()
        {
            return 1;
        }

        public bool Equals(
            GustFlexible other
        )
        {
            // Both doubles are compared through DoubleUtility.Equals rather than with the ==
            // operator.
            return !ReferenceEquals(other, null) &&
                DoubleUtility.Equals(n1, other.n1) &&
                DoubleUtility.Equals(beta, other.beta);
        }

        public static bool operator ==(
            GustFlexible a,
            GustFlexible b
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
            GustFlexible a,
            GustFlexible b
        )
        {
            return !(a == b);
        }
    }
}
