/*
 * Outcome of comparing installer versions, with Unknown as the zero default.
 */
namespace Belridor.Gulliver.Infrastructure.Installer
{
    public enum InstallerVersionComparisonResult
    {
        Unknown = 0,
        LowerVersion = 1,
        SameVersion = 2,
        HigherVersion = 3
    }
}
