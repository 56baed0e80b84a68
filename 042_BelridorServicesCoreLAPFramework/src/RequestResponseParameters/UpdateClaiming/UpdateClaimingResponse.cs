/*
 * Models the update claiming reply, which carries only a header with a status code and a client
 * tag.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters.UpdateClaiming
{
    public class UpdateClaimingCommandResponse
    {
        public Header Header { get; set; }
    }

    public class Header
    {
        public string StatusCode { get; set; }

        public string ClientTag { get; set; }
    }
}
