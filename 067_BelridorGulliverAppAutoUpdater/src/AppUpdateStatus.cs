/*
 * Stages reported through AppUpdateProgressArgs, from download to registration or failure.
 */
namespace Belridor.Gulliver.AppAutoUpdater
{
    public enum AppUpdateStatus
    {
        Unknown,
        Downloading,
        Downloaded,
        Registered,
        Canceled,
        Error
    }
}
