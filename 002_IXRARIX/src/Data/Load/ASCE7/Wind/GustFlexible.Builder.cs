/*
 * Holds an editable copy of the flexible-building gust inputs: the natural frequency N1 and the
 * damping ratio Beta. A Builder is filled from an immutable GustFlexible and edited through the
 * UIObject property display. ToImmutable turns it back into a new GustFlexible. Write and Read
 * persist the two values between matching integer markers.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public partial class GustFlexible
    {
        [DisplayName("Gust Factor - Flexible Building")]
        public class Builder : UIObject, IReadWrite
        {
            public const string CAT = "Gust Factor - Flexible Building";

            public Builder(
                GustFlexible data
            )
            {
                // Copies the immutable values into settable properties, so edits on the builder
                // leave the source GustFlexible unchanged.
                N1 = data.n1;
                Beta = data.beta;
            }

            public GustFlexible ToImmutable()
            {
                // Argument order matters here because the GustFlexible constructor takes the
                // natural frequency first and the damping ratio second.
                return new GustFlexible(
                    N1,
                    Beta
                );
            }

            [DisplayName("Fundamental natural frequency, η1 (Hz)")]
            [Description("The fundamental natural frequency of the building in the wind direction under consideration.")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double N1 { get; set; }

            /// <summary>
            /// The attribute only declares a 0.0 to 1.0 range for input; GustFlexible.IsValid is
            /// stricter and also rejects a value of exactly zero.
            /// </summary>
            [DisplayName("Damping ratio, \x3B2")]
            [Description("The damping ratio, percent critical for the building in the wind direction under consideration.\r\n(e.g. for 2% damping, enter 0.02)")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
            public double Beta { get; set; }



            public override string Category(
                string propertyName
            )
            {
                return CAT;
            }

            // Serialization is non-standard due to backward-compatibility.
            public void Write(
                BinaryWriter stream
            )
            {
                // Read passes the leading and trailing markers to ReadFile checks, so Write and
                // Read must keep the same field order and types: marker, double, double, marker.
                stream.Write(20210216);
                stream.Write(N1);
                stream.Write(Beta);
                stream.Write(20210216);
            }

            public void Read(
                BinaryReader stream
            )
            {
                var num = ReadFile.CheckVersion(stream, "Builder", 20210216);
                N1 = stream.ReadDouble();
                Beta = stream.ReadDouble();
                ReadFile.DoubleCheckVersion(stream, num);
            }
        }
    }
}
