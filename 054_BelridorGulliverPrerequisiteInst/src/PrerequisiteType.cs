/*
 * Chooses both the check and the install method for a prerequisite's installations.
 */
namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public enum PrerequisiteType
    {
        Software,
        Certificate,
        Registry
    }
}
