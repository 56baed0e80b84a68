using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// Represents the available system types.
    /// </summary>
    [DataContract]
    public enum SystemType
    {
        /// <summary>
        /// Unknown system type.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Vive Vue Belridor system type.
        /// </summary>
        [EnumMember]
        ViveVue = 1,
        /// <summary>
        /// Vive Belridor system type.
        /// </summary>
        [EnumMember]
        Vive = 2,
        /// <summary>
        /// myRoom Belridor system type.
        /// </summary>
        [EnumMember]
        myRoom = 3,
        /// <summary>
        /// Quantum Belridor system type.
        /// </summary>
        [EnumMember]
        Quantum = 4,
        /// <summary>
        /// Enterprise Belridor system type.
        /// </summary>
        [EnumMember]
        Enterprise = 5,
        /// <summary>
        /// Lime Light Belridor system type.
        /// </summary>
        [EnumMember]
        LimeLight = 6
    }
}
