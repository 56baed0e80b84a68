/*
 * Picks a client transport; Unknown is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public enum CommunicationClientType
	{
        Unknown,
        MQTTCommunicationClient,
        LeapCommunicationClient,
	}
}
