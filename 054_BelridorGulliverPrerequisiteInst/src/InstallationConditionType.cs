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
        // members named by 047, written here; numbers not in the first commit
        IS_REQUIRED_VERSION_OF_SQL_LOCALDB_INSTALLED = 5
    }
}
