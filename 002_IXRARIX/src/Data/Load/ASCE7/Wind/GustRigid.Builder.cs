/*
 * Editable counterpart of GustRigid, holding the single choice of whether G is fixed at 0.85. It
 * is built from a GustRigid, edited through the UIObject property grid with Yes/No text, and
 * converted back by ToImmutable. Write and Read persist it as one boolean between integer markers.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public partial class GustRigid
    {
        [DisplayName("Gust Factor - Rigid Building")]
        public class Builder : UIObject, IReadWrite
        {
            public const string CAT = "Gust Factor - Rigid Building";

            public Builder(
                GustRigid data
            )
            {
                UsePoint85 = data.UsePoint85;
            }

            public GustRigid ToImmutable()
            {
                return new GustRigid(
                    UsePoint85
                );
            }

            /// <summary>
            /// When this is false, the rigid gust factor is computed rather than fixed; the builder
            /// stores only the flag itself.
            /// </summary>
            [DisplayName("Use G = 0.85")]
            [Description("Should the gust factor be set to 0.85?\r\nOtherwise, the gust factor for rigid buildings will be calculated per ASCE 7 Section 26.11.4")]
            [BooleanText("Yes", "No")]
            public bool UsePoint85 { get; set; }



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
                // Read expects marker, one boolean, then marker, in exactly this order, so adding
                // a field means changing both methods together.
                stream.Write(20210216);
                stream.Write(UsePoint85);
                stream.Write(20210216);
            }

            public void Read(
                BinaryReader stream
            )
            {
                var num = ReadFile.CheckVersion(stream, "Builder", 20210216);
                UsePoint85 = stream.ReadBoolean();
                ReadFile.DoubleCheckVersion(stream, num);
            }
        }
    }
}
