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
        AADB = 3,
        BelridorOverLan = 4,
        Cloud = 5,
        Lan = 9,
        Local = 11,
        RealTime = 13,
        SFTP = 14,
        TCPBelridor = 15,
        // members named by 047, written here; numbers not in the first commit
        None = 18,
        Passive = 19,
        Remote = 20,
        WANClient = 21,
        WiredClient = 22
	}
}
