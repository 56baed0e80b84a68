/*
 * Holds two process-wide flags, both starting true, shared through static settable properties.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class CommunicationUtilities
    {
        public static bool IsFirstInstanceOfApplication { get; set; } = true;

        public static bool LogExceptionInAppcenter { get; set; } = true;
    }
}
