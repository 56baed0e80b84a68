/*
 * Four states numbered 0 to 3, each with its own I18N text id; Complete = 0 is the default value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum FTPCommunicationAndUploadStatus
    {
        [I18NInformation(Id.IDS_FTP_COMM_COMPLETED)] Complete = 0,
        [I18NInformation(Id.IDS_FTP_COMM_PENDING)] InProgress = 1,
        [I18NInformation(Id.IDS_FTP_COMM_INITIATING)] Pending = 2,
        [I18NInformation(Id.IDS_FTP_COMM_FAILED)] Failed = 3
    }
}
