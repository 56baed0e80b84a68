/*
 * Maps a dependency type to a number that callers can use to rank dependencies. Installed software
 * ranks 2, a running process ranks 1 and any other type ranks 0.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

/// <summary>
/// Extensions for dependency type.
/// </summary>
public static class DependencyTypeExtensions
{
    /// <summary>
    /// Extension method to return priority of dependency type.
    /// </summary>
    /// <param name="dependencyType">Dependency type.</param>
    /// <returns>Returns priority as defined for each type of dependency.</returns>
    public static uint GetPriority(this DependencyType dependencyType)
    {
        // Stays 0 for any type without a case below.
        uint priority = 0u;
        switch (dependencyType)
        {
            case DependencyType.PrerequisiteSoftwareInstalled:
                priority = 2u;
                break;
            case DependencyType.PrerequisiteProcessRunning:
                priority = 1u;
                break;
            default:
                break;
        }

        return priority;
    }
}
