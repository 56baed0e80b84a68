/*
 * On, off or unknown state of a receptacle output; zero is Unknown, not Off.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum ReceptacleLevel
    {
        Unknown,
        On,
        Off
    }
}
