/*
 * Models a link member status reply: Body.LinkMemberInfoStatus holds any errors and the counts of
 * discovered and communicating members.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadLinkMemberInformationResponse : LeapCommandResponse
    {
        public LinkMemberInformationResponseBody Body { get; set; }
    }
    public class LinkMemberInformationResponseBody
    {
        public LinkDevicesInformation LinkMemberInfoStatus { get; set; }
    }
    public class LinkDevicesInformation
    {
        public List<ExceptionDetailError> Errors { get; set; }
        public DeviceInformation DiscoveredMembers { get; set; }
        public DeviceInformation CommunicatingMembers { get; set; }
    }
    public class DeviceInformation
    {
        /// <summary>
        /// Nullable, so an absent count reads as null rather than zero.
        /// </summary>
        public uint? Count { get; set; }
    }
    public class ExceptionDetailError
    {
        /// <summary>
        /// Not nullable, so an error entry missing its code reads as 0.
        /// </summary>
        public int ErrorCode { get; set; }
    }
}
