/*
 * Decides which prerequisites for a device type are not met and can watch for a required process
 * to start. CheckForMissingDependencies runs each listed dependency through the private IsMissing
 * extension, which passes the check to an IPrerequisiteChecker according to the dependency type.
 * The watcher is kept in one static field, so at most one process-start watch is active for the
 * whole process. Registering replaces any earlier watch, and unregistering clears it.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

/// <summary>Class to check the denpendency of Import/Export.</summary>
public static class DependencyChecker
{
    #region Fields

    /// <summary>
    /// Shared by every caller. It is non-null only between RegisterToProcessStartEvent and
    /// UnregisterToProcessStartEvent.
    /// </summary>
    private static WindowsManagementWatcher? windowsManagementWatcher;
    #endregion

    #region Public Methods

    /// <summary>This function checks for missing dependencies before the usb import/export.
    /// </summary>
    /// <param name="deviceType">Type of the device to backup.</param>
    /// <param name="prerequisiteChecker">Helper class instance.</param>
    /// <returns>Dictionary of Dependency and list of missing dependencies.</returns>
    public static IDictionary<DeviceType, List<Dependency>> CheckForMissingDependencies(DeviceType deviceType, IPrerequisiteChecker prerequisiteChecker)
    {
        // A new dictionary on every call, so the result reflects the system state at call time.
        IDictionary<DeviceType, List<Dependency>> missingDependencies = new Dictionary<DeviceType, List<Dependency>>();
        if (deviceType == DeviceType.iOS)
        {
            if (!missingDependencies.ContainsKey(DeviceType.iOS))
            {
                missingDependencies.Add(DeviceType.iOS, new List<Dependency>());
            }

            // Only dependencies that IsMissing reports are kept. For example, if the software is
            // installed but its process is stopped, the list holds just the process dependency.
            missingDependencies[DeviceType.iOS].AddRange(IOSUSBDeviceDependencies.Dependencies.Where(dependency => dependency.IsMissing(prerequisiteChecker)));
        }

        // For any type other than iOS the dictionary comes back empty. An iOS entry is present
        // even when nothing is missing, as an empty list.
        return missingDependencies;
    }

    /// <summary>Registers to the process start event.</summary>
    /// <param name="dependency">Dependency.</param>
    /// <param name="OnProcessStart">OnProcessStart.</param>
    public static void RegisterToProcessStartEvent(Dependency dependency, Action OnProcessStart)
    {
        // Other dependency types are ignored, and any existing watch is left untouched.
        if (dependency.DependencyType == DependencyType.PrerequisiteProcessRunning)
        {
            // Stops the previous watch first, so registering twice does not leave two watchers
            // calling back.
            UnregisterToProcessStartEvent();

            windowsManagementWatcher = new WindowsManagementWatcher();
            windowsManagementWatcher.AddProcessStartWatcher(dependency, OnProcessStart);
        }
    }

    /// <summary>Process event removed.</summary>
    public static void UnregisterToProcessStartEvent()
    {
        if (windowsManagementWatcher != null)
        {
            windowsManagementWatcher.RemoveStartWatcher();
            // Clearing the field makes a second unregister call a no-op.
            windowsManagementWatcher = null;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Extension method that returns true if a dependency is missing else it returns false.
    /// </summary>
    /// <param name="dependency">Dependency to be checked for.</param>
    /// <param name="prerequisiteChecker">Helper class instance.</param>
    /// <returns>Returns true if dependency is missing else returns false.</returns>
    private static bool IsMissing(this Dependency dependency, IPrerequisiteChecker prerequisiteChecker)
    {
        // Dependency types not handled below are never reported as missing.
        bool isMissing = false;
        switch (dependency.DependencyType)
        {
            case DependencyType.PrerequisiteSoftwareInstalled:
                isMissing = !prerequisiteChecker.IsSoftwareInstalled(dependency.Name);
                break;
            case DependencyType.PrerequisiteProcessRunning:
                isMissing = !prerequisiteChecker.IsProcessRunning(dependency.Name);
                break;
            default:
                break;
        }

        return isMissing;
    }

    #endregion
}
