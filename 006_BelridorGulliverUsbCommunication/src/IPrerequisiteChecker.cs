/*
 * Checks, by name, whether a process is running or a piece of software is installed.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

public interface IPrerequisiteChecker
{
    bool IsProcessRunning(string name);
    bool IsSoftwareInstalled(string name);
}
