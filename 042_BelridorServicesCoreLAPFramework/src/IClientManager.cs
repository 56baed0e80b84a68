/*
 * Hands out and removes communication clients, optionally chosen by transport type and TCP
 * timeout.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public interface IClientManager
	{
        ICommunicationClient GetCommunicationClient();

        ICommunicationClient GetCommunicationClient(CommunicationClientType communicationClientType,
            int? tcpCommunicationTimeout = null);

        void RemoveCommunicationClient();
	}
}
