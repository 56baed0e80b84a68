/*
 * Builds a request that opens a transfer session where the controller downloads the database from
 * cloud storage.
 */
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginRemoteTransferSessionRequest : BeginTransferRequestBase
    {
        public BeginRemoteTransferSessionRequest(string databaseHref, CloudFileDetails cloudFileDetails)
            : base(databaseHref)
        {
            // DownloadFrom carries the protocol "s3" and the caller's cloud file details, and
            // FilePackageDestination stays null. This is the reverse of the local session.
            Body = new LeapCommandRequestBody()
            {
                Command = new BeginTransferSessionCommand()
                {
                    CommandType = LeapCommandTypes.BeginTransferSession,
                    BeginTransferSessionParameters = new BeginTransferSessionParameters()
                    {
                        DownloadFrom = new CloudFileParameters()
                        {
                            Protocol = FileTransferProtocolType.s3.ToString(),
                            S3Parameters = cloudFileDetails
                        }
                    }
                }
            };
        }
    }
}
