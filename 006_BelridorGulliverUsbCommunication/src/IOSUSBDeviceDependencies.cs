/*
 * Holds the fixed list of prerequisites for iOS USB exchange, built once by the static
 * constructor. It contains a software-installed check and a process-running check, and both carry
 * the same corrective text. DependencyChecker filters this list to find what is missing.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

/// <summary>
/// Class which contains iOS USB device dependencies.
/// </summary>
internal static class IOSUSBDeviceDependencies
{
    #region Fields

    private const string iTunesAppName = "AppleInc.iTunes";
    private const string appleMobileDeviceProcess = "AppleMobileDeviceProcess";
    private const string iTunesDownloadLink = "https://support.apple.com/downloads/itunes";
    /// <summary>
    /// Set once in the static constructor. Callers receive this same list instance, not a copy.
    /// </summary>
    private static readonly IList<Dependency> dependencies;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes static members of the <see cref="IOSUSBDeviceDependencies" /> class.
    /// </summary>
    static IOSUSBDeviceDependencies()
    {
        // The software check comes before the process check. The running process depends on the
        // software being installed, and its priority is lower.
        dependencies = new List<Dependency>
        {
            new Dependency(iTunesAppName, DependencyType.PrerequisiteSoftwareInstalled, iTunesDownloadLink),
            new Dependency(appleMobileDeviceProcess, DependencyType.PrerequisiteProcessRunning, iTunesDownloadLink)
        };
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets all the dependencies required for backup and restore operation.
    /// </summary>
    internal static IList<Dependency> Dependencies
    {
        // Callers receive the shared field itself, not a copy.
        get { return dependencies; }
    }

    #endregion
}
