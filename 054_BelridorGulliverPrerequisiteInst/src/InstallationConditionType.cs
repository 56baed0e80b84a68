/*
 * Kinds of registry test. Every kind except the version and existence tests compares the stored
 * value.
 */
namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public enum InstallationConditionType
    {
        None = 0,
        LocalDBRegistry,
        RegistryDataEqual,
        RegistryVersionGreaterThan,
        RegistryExists,
    }
}
