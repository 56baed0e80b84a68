/*
 * Answers the two prerequisite questions DependencyChecker asks. IsProcessRunning looks for a
 * process by name. IsSoftwareInstalled searches the packaged Windows apps registered for the
 * current user. Both methods log any exception and report false, and they log an information line
 * whenever the answer is false.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

/// <summary>Helper Class To check Process Running Or Not.</summary>
[BelridorLogging]
public class PrerequisiteChecker : IPrerequisiteChecker
{
    #region Properties

    /// <summary>
    /// Gets the Logger property.
    /// </summary>
    private static ILogger<PrerequisiteChecker> Log
    {
        get { return BelridorLogging<PrerequisiteChecker>.Log; }
    }

    #endregion

    /// <summary>
    /// Returns true or false based on the software is installed and returns properly or not.
    /// EX. Invoke IsProcessRunning("AppleMobileDeviceProcess");
    /// </summary>
    /// <param name="name">Name of the process.</param>
    /// <returns>Returns true or false based on the software is installed.</returns>
    public bool IsProcessRunning(string name)
    {
        bool result = false;
        try
        {
            // GetProcessesByName matches the process name without its ".exe" extension. Any one
            // match is enough to count the process as running.
            result = Process.GetProcessesByName(name).FirstOrDefault<Process>() != default(Process);
        }
        catch (Exception ex)
        {
            // A failed lookup is treated as not running rather than being thrown to the caller.
            Log.LogError(ex);
        }

        if (!result)
        {
            Log.LogInformation("Process with name {ProcessName} is not running on machine.", name);
        }

        return result;
    }

    /// <summary>
    /// To get the status of windows application by name and showing that the software is installed or not.
    /// EX. Invoke IsSoftwareInstalled("AppleInc.iTunes");
    /// </summary>
    /// <param name="name">Name of the application.</param>
    /// <returns>returns true if the windows application is installed on the machine otherwise returns false.</returns>
    public bool IsSoftwareInstalled(string name)
    {
        bool ret = false;
        try
        {
            // Limits the search to packages of the current Windows user, identified by that user's
            // security identifier string.
            var packages = new Windows.Management.Deployment.PackageManager().FindPackagesForUser(System.Security.Principal.WindowsIdentity.GetCurrent().User!.Value);
            foreach (var package in packages)
            {
                // Compares only the package identity name, ignoring case. Version and publisher
                // are not checked.
                if (package.Id.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    ret = true;
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures such as a denied package query make the method return false, so the
            // dependency shows as missing.
            Log.LogError(ex);
        }

        if (!ret)
        {
            Log.LogInformation("Windows App with name {AppName} is not installed on machine.", name);
        }

        return ret;
    }
}
