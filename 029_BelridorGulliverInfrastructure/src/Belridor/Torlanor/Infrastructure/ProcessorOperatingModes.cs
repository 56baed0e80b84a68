/*
 * Processor operating modes stored as a short; the named modes run 0 through 5 implicitly, and
 * OPERATING_MAX is fixed at 255.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ProcessorOperatingModes : short
    {
        OPERATING_NORMAL_MODE = 0,
        OPERATING_NORMAL_NO_DATABASE,
        OPERATING_SAFE_MODE,
        OPERATING_MODE_OS,
        OPERATING_MODE_BOOT,
        OPERATING_STARTUP,
        OPERATING_MAX = 255,
        // members named by 007, written here; numbers not in the first commit
        SafeMode = 256
    }
}
