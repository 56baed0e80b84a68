/*
 * Kinds of prerequisite: software installed, or a process running.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

public enum DependencyType
{
    PrerequisiteSoftwareInstalled,

    PrerequisiteProcessRunning
}
