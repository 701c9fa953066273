/*
 * Editable form of the large-volume inputs: how the factor Ri is used, an override value, whether
 * Aog comes from the enclosure method, an Aog override, and the internal volume Vi. The
 * constructor unpacks a LargeVolumeParameters into flat, always-populated properties and fills any
 * gaps with fallback values. ToImmutable packs them back, turning the option and value into a
 * FactorInfo and the enclosure flag into a null Aog. Visible shows only the fields the chosen
 * option uses. Write and Read store all five properties between integer markers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
    public partial class LargeVolumeParameters
    {
        [DisplayName("Large Volume Information")]
        public class Builder : UIObject, IReadWrite
        {
            #region Map-Lookups

            /// <summary>
            /// Built on first access and shared by every builder. It is formed from
            /// Utilities.UseOptions with each entry's Name(), and EnumConverter supplies it for
            /// RiOption.
            /// </summary>
            private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mUseOptionMap = MakeLazyMap(Utilities.UseOptions, i => i.Name());

            #endregion Map-Lookups

            public Builder(
                LargeVolumeParameters data
            )
            {
                RiOption = data.Option.UseOption;
                // The builder needs a concrete number even when the option carries none, so 1.0 is
                // used. The value only reaches the result when RiOption is Override.
                RiValue = data.Option.Value ?? 1.0;
                // A null Aog means the area comes from the enclosure method. The flag records
                // that, and Aog gets a placeholder number so the field still has something to
                // edit.
                AogFromEnclosure = !data.Aog.HasValue;
                Aog = data.Aog ?? 144.0;
                Vi = data.Vi;
            }

            public LargeVolumeParameters ToImmutable()
            {
                // Aog becomes null whenever AogFromEnclosure is set, so a typed override survives
                // in the builder but not in the result.
                return new LargeVolumeParameters(
                    RiFactor(),
                    AogFromEnclosure ? new double?() : Aog,
                    Vi
                );
            }

            [DisplayName("Large Volume Factor, Ri")]
            [Description(
"Select how to use the large volume factor, Ri.\r\nWhen set to 'Ignore', Ri = 1.0"
            )]
            public UseOption RiOption { get; set; }

            [DisplayName("Ri Override")]
            [Description("The value to use for the large volume factor, Ri")]
            [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double RiValue { get; set; }

            [BooleanText("Yes", "No")]
            [DisplayName("Aog from Enclosure?")]
            [Description("Should the value of Aog from the Enclosure method be used to calculate the Large Volume Factor?")]
            public bool AogFromEnclosure { get; set; }

            [DisplayName("Aog Override")]
            [Description("The total area of openings in the building envelope.")]
            [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
            public double Aog { get; set; }

            [DisplayName("Vi")]
            [Description("The unpartitioned internal volume.")]
            [Units(ETUnit.VOLUME_UNIT, ETUnitRange.POSITIVE_VALUE)]
            public double Vi { get; set; }



            #region UIObject Overrides

            private FactorInfo RiFactor()
            {
                // An undefined RiOption, such as an int read from a stream that matches no
                // UseOption member, throws here instead of producing a FactorInfo.
                return RiOption switch
                {
                    UseOption.Ignore => FactorInfo.Ignore,
                    UseOption.Calculate => FactorInfo.Calculate,
                    UseOption.Override => FactorInfo.Override(RiValue),
                    _ => throw new ArgumentOutOfRangeException(nameof(RiOption), RiOption, Resources.AddedANewEnumValue)
                };
            }

            public override string Category(
                string propertyName
            )
            {
                return ReflectionUtility.DisplayName(GetType());
            }

            public override IReadOnlyDictionary<string, Enum> EnumConverter(
                string propertyName
            )
            {
                return propertyName == nameof(RiOption)
                    ? mUseOptionMap.Value
                    : base.EnumConverter(propertyName);
            }

            public override bool Visible(
                string propertyName,
                string categoryName
            )
            {
                // For example, with RiOption set to Calculate and AogFromEnclosure true, Vi and
                // the flag are shown but Aog is hidden. With Ignore, none of the four fields
                // appear.
                return propertyName switch
                {
                    nameof(RiValue) => RiOption == UseOption.Override,
                    nameof(Aog) => RiOption == UseOption.Calculate && !AogFromEnclosure,
                    nameof(AogFromEnclosure) or nameof(Vi) => RiOption == UseOption.Calculate,
                    _ => base.Visible(propertyName, categoryName),
                };
            }

            #endregion UIObject Overrides



            // Serialization is non-standard due to backward-compatibility.
            public void Write(
                BinaryWriter stream
            )
            {
                stream.Write(20210216);
                // The enum is stored as its int value, and Read casts it back without checking it
                // against UseOption.
                stream.Write((int)RiOption);
                stream.Write(RiValue);
                stream.Write(AogFromEnclosure);
                stream.Write(Aog);
                stream.Write(Vi);
                stream.Write(20210216);
            }

            public void Read(
                BinaryReader stream
            )
            {
                // Fields must be read in exactly the order and types that Write uses: int, double,
                // bool, double, double.
                var num = ReadFile.CheckVersion(stream, "Builder", 20210216);
                RiOption = (UseOption)stream.ReadInt32();
                RiValue = stream.ReadDouble();
                AogFromEnclosure = stream.ReadBoolean();
                Aog = stream.ReadDouble();
                Vi = stream.ReadDouble();
                ReadFile.DoubleCheckVersion(stream, num);
            }
        }
    }
}
