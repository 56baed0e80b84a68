/*
 * Classifies why a database update failed: UnKnown is 0 and the other four reasons follow as 1 to
 * 4.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public enum DatabaseUpdateErrorType
    {
        UnKnown = 0,
        InternetNotConnected,
        ErrorInExecutingScript,
        UnSpecifiedErrorOnServer,
        EndpointNotFoundException
    }
}
