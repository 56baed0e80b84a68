/*
 * Kinds of Hyperion mode change recorded in activity reports, with enabling and disabling first
 * and then the modes; DataContractSerializer writes the names.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [DataContract]
    public enum HyperionModeChangeType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        HyperionEnabled = 1,
        [EnumMember]
        HyperionDisabled = 2,
        [EnumMember]
        Manual = 3,
        /// <summary>
        /// These numbers differ from HyperionMode in ShadeGroupResourceRepresentation: Dark is 4
        /// here and 1 there, and HoldVisor is 11 here and 6 there, so convert by name.
        /// </summary>
        [EnumMember]
        Dark = 4,
        [EnumMember]
        Bright = 5,
        [EnumMember]
        Sunny = 6,
        [EnumMember]
        Inactive = 7,
        [EnumMember]
        LowSun = 8,
        [EnumMember]
        SunOnFacade = 9,
        [EnumMember]
        SunOffFacade = 10,
        [EnumMember]
        HoldVisor = 11
    }
}
