/*
 * Returns UDP as the default communication transport.
 */
namespace Belridor.Gulliver.NetworkFramework
{
    public class CommunicationProtocolTypeHelper
    {
        public static CommunicationProtocolType GetDefaultCommunicationProtocol()
        {
            return CommunicationProtocolType.Udp;
        }
    }
}
