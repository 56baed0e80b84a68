/*
 * Models a support file create reply whose body may hold a log package session token or a
 * FilePackage; SupportFileCommandResponseParser keeps this model only when FilePackage is present.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SupportFileRequestResponse : LeapCommandResponse
    {
        public SupportFileRequestResponseBody Body { get; set; }
        public override LeapResponseType ResponseType => LeapResponseType.SupportFileCommandResponse;
    }
    public class SupportFileRequestResponseBody : LeapCommandResponseBody
    {
        public SupportFileRequestResponseGenerateLogPackageSession GenerateLogPackageSession { get; set; }
        public SftpFileParameters FilePackage { get; set; }
    }
    public class SupportFileRequestResponseGenerateLogPackageSession
    {
        public string Token { get; set; }
    }
}
