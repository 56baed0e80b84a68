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
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Cloud = 5,
        Lan = 9,
        Local = 11,
        SFTP = 14,
        // members named by 047, written here; numbers not in the first commit
        None = 18,
        Passive = 19
	}
}
