/*
 * Lifecycle state of a connectivity test session; it defaults to Unknown.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum EndpointConnectivityTestSessionState
    {
		Unknown,
		InProgress,
		Complete,
		Canceled,
		Failed,
	}
}
