using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// Specifies time clock enable state.
    /// </summary>
    [DataContract]
    public enum EnableState
    {
        /// <summary>
        /// Time clock enable state not defined.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Time clock enabled.
        /// </summary>
        [EnumMember]
        Enabled = 1,
        /// <summary>
        /// Time clock disabled.
        /// </summary>
        [EnumMember]
        Disabled = 2
    }
}
