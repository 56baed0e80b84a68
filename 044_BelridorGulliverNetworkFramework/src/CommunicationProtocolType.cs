/*
 * Enumerates the transport choices; Udp is listed first, so it is also the enum's default value.
 */
namespace Belridor.Gulliver.NetworkFramework
{
    public enum CommunicationProtocolType
    {
        Udp,
        Tcp,
        WSS,
        // the two that CommunicationPolicy.GetDefaultPolicy picks a policy for
        Default,
        RemoteAccess,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Https = 5
    }
}
