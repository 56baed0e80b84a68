/*
 * On, off or unknown state of a switched output; zero is Unknown.
 */
#nullable disable
namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum SwitchedLevel
    {
        Unknown,
        On,
        Off
    }
}
