using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// Specifies the Hyperion end of day behavior.
    /// </summary>
    [DataContract]
    public enum HyperionEndBehavior : byte
    {
        /// <summary>
        /// Unknown behavior.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Shades will open all of the way at the end of the day.
        /// </summary>
        [EnumMember]
        OpenAll = 1,
        /// <summary>
        /// Sheers close at the end of the day.
        /// </summary>
        [EnumMember]
        CloseSheerOnly = 2,
        /// <summary>
        /// Sheers close and blackout shades open at the end of the day.
        /// </summary>
        [EnumMember]
        CloseSheerAndOpenBlackouts = 3,
        /// <summary>
        /// Sample end of day behavior.
        /// </summary>
        [EnumMember]
        ShadeEndOfDayPresets = 4,
        /// <summary>
        /// Unaffected behavior.
        /// </summary>
        [EnumMember]
        Unaffected = 5
    }
}
