/*
 * Root hives accepted in registry paths; the first path segment must match a name exactly.
 */
namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public enum RegistryRoot
    {
        None = 0,
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS
    }
}
