/*
 * Builds the two database-backup requests. Both send a PerformDatabaseBackup command whose
 * parameters hold a single file descriptor. The local variant fills FilePackage with the sftp
 * protocol, and the remote variant fills UploadTo with the s3 protocol, so the other descriptor
 * stays null in each case. Both constructors pass their href to the shared base constructor and
 * set only the body.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// The constructors below always set exactly one of these two descriptors, never both.
    /// </summary>
    public class PerformDatabaseBackupParameters
    {
        [JsonProperty("FilePackage")]
        public FileParametersBase FilePackage { get; set; }
        [JsonProperty("UploadTo")]
        public FileParametersBase UploadTo { get; set; }
    }

    public class BackupLocalDatabaseRequest : BackupDatabaseRequestBase
    {
        public BackupLocalDatabaseRequest(string href)
            : base(href)
        {
            // Protocol holds the enum member's name, so FileTransferProtocolType.sftp becomes the
            // text sftp. Only the protocol is set: no path, user name or port.
            Body = new LeapCommandRequestBody
            {
                Command = new BackupDatabaseRequestCommand
                {
                    CommandType = "PerformDatabaseBackup",
                    PerformDatabaseBackupParameters = new PerformDatabaseBackupParameters
                    {
                        FilePackage = new FileParametersBase
                        {
                            Protocol = FileTransferProtocolType.sftp.ToString()
                        }
                    }
                }
            };
        }
    }

    public class BackupRemoteDatabaseRequest : BackupDatabaseRequestBase
    {
        public BackupRemoteDatabaseRequest(string href)
            : base(href)
        {
            // Mirrors the local request, but the descriptor goes into UploadTo and carries the s3
            // enum name.
            Body = new LeapCommandRequestBody
            {
                Command = new BackupDatabaseRequestCommand
                {
                    CommandType = "PerformDatabaseBackup",
                    PerformDatabaseBackupParameters = new PerformDatabaseBackupParameters
                    {
                        UploadTo = new FileParametersBase
                        {
                            Protocol = FileTransferProtocolType.s3.ToString()
                        }
                    }
                }
            };
        }
    }
}
