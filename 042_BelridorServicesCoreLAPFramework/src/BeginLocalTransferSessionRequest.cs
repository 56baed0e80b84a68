/*
 * Builds a request that opens a transfer session into the given database. The package goes to a
 * destination over SFTP, with no remote source.
 */
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginLocalTransferSessionRequest : BeginTransferRequestBase
    {
        public BeginLocalTransferSessionRequest(string databaseHref)
            : base(databaseHref)
        {
            // Only FilePackageDestination is set, and DownloadFrom stays null. The protocol is the
            // enum member's name, "sftp".
            Body = new LeapCommandRequestBody()
            {
                Command = new BeginTransferSessionCommand()
                {
                    CommandType = LeapCommandTypes.BeginTransferSession,
                    BeginTransferSessionParameters = new BeginTransferSessionParameters()
                    {
                        FilePackageDestination = new FileParametersBase()
                        {
                            Protocol = FileTransferProtocolType.sftp.ToString()
                        }
                    }
                }
            };
        }
    }
}
