/*
 * Result of one endpoint connectivity request; Ok is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum EndpointConnectivityRequestOutcome
    {
		Ok,
		NotFound,
		Unsupported,
		Forbidden,
		BadRequest,
		ServerError,
		NoResponse,
		Unexpected,
	}
}
