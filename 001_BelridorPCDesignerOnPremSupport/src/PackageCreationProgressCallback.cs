/*
 * Receives the current creation step, a message, and a reboot-started flag.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    public delegate void PackageCreationProgressCallback(OnPremPackageCreationStep step, string message, bool isProcessorRebootStarted = false);
}
