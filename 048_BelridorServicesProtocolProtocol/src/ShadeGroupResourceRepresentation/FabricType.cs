/*
 * Shade fabric kinds, written by member name by DataContractSerializer, with Unspecified as the
 * zero value.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [DataContract]
    public enum FabricType
    {
        [EnumMember]
        Unspecified = 0,
        /// <summary>
        /// Members that share a name prefix are not contiguous: Blackout_Standard is 1 but
        /// Blackout_DualSided is 11, and the Sheer_ members run 5–10, so group by name prefix, not
        /// by number range.
        /// </summary>
        [EnumMember]
        Blackout_Standard = 1,
        [EnumMember]
        Wood_Slats = 2,
        [EnumMember]
        Aluminium_Slats = 3,
        [EnumMember]
        DimOut_Privacy = 4,
        [EnumMember]
        Sheer_Designer = 5,
        [EnumMember]
        Sheer_SheerShade = 6,
        [EnumMember]
        Sheer_DualSided = 7,
        [EnumMember]
        Sheer_Metallic = 8,
        [EnumMember]
        Sheer_Sculpted = 9,
        [EnumMember]
        Sheer_Texture = 10,
        [EnumMember]
        Blackout_DualSided = 11,
        [EnumMember]
        DimOut_Translucent = 12,
        [EnumMember]
        Soft_Sheer = 13,
        [EnumMember]
        Soft_NonSheer = 14,
        [EnumMember]
        Woven_Woods = 15,
        [EnumMember]
        Light_Filtering = 16,
        [EnumMember]
        Room_Darkening = 17,
        /// <summary>
        /// Crush (18) is the highest value, and the member names, underscores included, are the
        /// serialized text.
        /// </summary>
        [EnumMember]
        Crush = 18

    }
}
