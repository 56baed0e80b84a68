/*
 * How an area applies daylighting: none, dimming or switching; zero is Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum DaylightingType
    {
        Unknown,
        NoDaylighting,
        Dimming,
        Switching
    }
}
