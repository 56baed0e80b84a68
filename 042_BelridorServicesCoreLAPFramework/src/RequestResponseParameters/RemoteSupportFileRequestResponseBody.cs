/*
 * Body of the support file reply, holding the log package session; the Token stays null when the
 * JSON omits it.
 */


namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class RemoteSupportFileRequestResponseBody : LeapCommandResponseBody
    {
        public GenerateLogPackageInfo GenerateLogPackageSession { get; set; }
    }

    public class GenerateLogPackageInfo
    {
        public string Token { get; set; }
    }
}
