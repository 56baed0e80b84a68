/*
 * Models a link information reply as nested objects that follow the JSON path
 * Body.Link.RFProperties.SubnetAddress, and reports its kind through ResponseType.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadLinkInformationCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.ReadLinkInformationCommandResponse;

        public ReadLinkInformationCommandResponseBody Body { get; set; }
    }

    public class ReadLinkInformationCommandResponseBody : LeapCommandResponseBody
    {
        public LinkInformation Link { get; set; }
    }

    public class LinkInformation
    {
        public RFProperties RFProperties { get; set; }
    }

    public class RFProperties
    {
        /// <summary>
        /// Nullable, so a reply without a subnet address reads as null instead of 0.
        /// </summary>
        public uint? SubnetAddress { get; set; }
    }
}
