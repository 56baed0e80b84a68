/*
 * Error kinds for database extraction, numbered implicitly from zero in declaration order, so
 * UnKnown is the default value.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public enum DBExtractionErrorType
    {
        UnKnown,
        ProcessorVersionIsGreater,
        ProcessorVersionNotSupported,
        RequiredComponentMissing,
        RequiredComponentNotfoundOnserver,
        RemoteServiceNotAvailable,
        InternetNotConnected,
        UnSpecifiedErrorOnServer
    }
}
