/*
 * Picks a firmware upgrade manager for a processor, with a flag for upgrading device firmware
 * packages.
 */
namespace Belridor.Gulliver.ModelViews
{
    public interface IProcessorFirmwareUpgradeManagerFactory
    {
        ProcessorFirmwareUpgradeManagerBase GetProcessorFirmwareUpgradeManager(ProcessorModelView processor, bool isUpgradingDeviceFirmwarePackage);
    }
}
