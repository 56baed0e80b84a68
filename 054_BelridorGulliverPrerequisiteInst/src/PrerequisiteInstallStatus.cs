/*
 * Result of a check; both Installed and NotRequired skip installation.
 */
namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public enum PrerequisiteInstallStatus
    {
        Installed,
        NotInstalled,
        NotRequired
    }
}
