/*
 * Transfer protocols; the member names are lowercase, so ToString returns sftp, s3 or https.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum FileTransferProtocolType
    {
		sftp,
		s3,
		https
	}
}
