/*
 * Response to a begin-transfer request, carrying the new session href and an SFTP destination.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginTransferSessionResponse : DatabaseCommandResponse
    {
        public override LeapResponseType ResponseType { get { return LeapResponseType.BeginTransferSessionResponse; } }
        public BeginTransferSessionResponseBody Body { get; set; }

        /// <summary>
        /// Created, Processing and NoContent all count as success, and any other status code makes
        /// the response invalid.
        /// </summary>
        public override bool IsValid()
        {
            return Header.StatusCode == LeapResponseHeaderCode.Created
                || Header.StatusCode == LeapResponseHeaderCode.Processing
                || Header.StatusCode == LeapResponseHeaderCode.NoContent;
        }
    }

    public class BeginTransferSessionResponseBody
    {
        public BeginTransferSessionResponseParameters BeginTransferSession { get; set; }
    }

    public class BeginTransferSessionResponseParameters
    {
        public string Href { get; set; }
        public SftpFileParameters FilePackageDestination { get; set; }
    }
}
