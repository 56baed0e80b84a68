/*
 * Kinds of processor commands: certificate, authentication, proxy port and claiming.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public enum CommandType
	{
		CSR,
		Authenticate,
		FetchCertificate,
        FetchReverseProxyPortNumber,
		ClaimProcessor,
	}
}
