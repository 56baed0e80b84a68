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
		// members named by 047, written here; numbers not in the first commit
		Completed = 5,
		Stopped = 6
	}
}
