/*
 * Models the reply to starting link member discovery, where Body.LinkMemberDiscoverySession.Href
 * holds the address of the session that was created.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class StartLinkDiscoveryCommandResponse : LeapCommandResponse
    {
        public StartLinkDiscoveryCommandResponseBody Body { get; set; }
    }
    public class StartLinkDiscoveryCommandResponseBody
    {
        public LinkMemberDiscoverySession LinkMemberDiscoverySession { get; set; }
    }
    public class LinkMemberDiscoverySession
    {
        public string Href { get; set; }
    }
}
