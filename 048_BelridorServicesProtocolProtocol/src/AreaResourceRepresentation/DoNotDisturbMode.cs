/*
 * Do-not-disturb setting requested or reported for an area; zero is Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum DoNotDisturbMode
    {
        Unknown,
        Enable,
        Disable,
        MUR
    }
}
