/*
 * Shade hardware kinds, written by name by DataContractSerializer, with zero as Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [DataContract]
    public enum ShadeType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Blackout = 1,
        [EnumMember]
        Sunscreen = 2,
        [EnumMember]
        ProjectionScreen = 3,
        [EnumMember]
        Drape = 4,
        [EnumMember]
        RollerShade = 5,
        [EnumMember]
        SkylightShade = 6,
        [EnumMember]
        BottomUpShade = 7,
        [EnumMember]
        KirbeVerticalDrapery = 8,
        [EnumMember]
        RomanShade = 9,
        [EnumMember]
        VenetianBlinds = 10,
        /// <summary>
        /// CellularShade (11) is the highest value; VenetianBlinds (10) has no numeric tie to
        /// AssignmentCommandGroup.VenetianBlind (33) or AssignmentCommandType.OpenVenetianBlind
        /// (50).
        /// </summary>
        [EnumMember]
        CellularShade=11
    }
}
