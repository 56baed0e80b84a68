/*
 * Reports whether a client type is one of the two supported kinds: the LEAP client or the MQTT
 * client.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public static class CommunicationClientTypeExtensionMethods
    {
        public static bool IsValidCommunicationClientType(this CommunicationClientType clientType)
        {
            return clientType == CommunicationClientType.LeapCommunicationClient
                || clientType == CommunicationClientType.MQTTCommunicationClient;
        }
    }
}
