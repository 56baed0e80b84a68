/*
 * Minimum light level choice, written by name by DataContractSerializer; the default is
 * NoMinLevel, the zero value, and there is no Unknown member.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    [DataContract]
    public enum MinimumLightLevelType
    {
        [EnumMember]
        NoMinLevel = 0,
        [EnumMember]
        NightLightMinLevel = 1,
        [EnumMember]
        ChicagoMinLevel = 2
    }
}
