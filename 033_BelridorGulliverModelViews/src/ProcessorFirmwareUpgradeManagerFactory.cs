/*
 * Chooses the upgrade manager from the processor's communication client type and from whether a
 * device firmware package is being upgraded. It returns null when no workflow applies, so callers
 * must check for null.
 */
namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// ProcessorFirmwareUpgradeManagerFactory
/// </summary>
public class ProcessorFirmwareUpgradeManagerFactory : IProcessorFirmwareUpgradeManagerFactory
{
	/// <summary>
	/// Get ProcessorFirmwareUpgradeManager for the processor
	/// </summary>
	/// <param name="processor">Processor model view</param>
	/// <param name="isUpgradingDeviceFirmwarePackage">Flag to specify upgrading device firmware package</param>
	/// <returns>Processor firmware upgrade manager to upgrade the processor</returns>
	public ProcessorFirmwareUpgradeManagerBase GetProcessorFirmwareUpgradeManager(ProcessorModelView processor, bool isUpgradingDeviceFirmwarePackage)
	{
		// Stays null for any client type that is not Leap or Lan.
		ProcessorFirmwareUpgradeManagerBase processorFirmwareUpgradeManager = null;

		switch (processor.CommunicationClientType)
		{
			case Belridor.Services.Core.LAPFramework.CommunicationClientType.LeapCommunicationClient:
				// A Leap processor gets a remote manager only when the
				// RemoteProcessorFirmwareUpgrade flag is on and this is not a device package
				// upgrade; otherwise the result is null.
				processorFirmwareUpgradeManager = Gulliver.FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(Gulliver.FeatureFlagServiceProvider.FeatureFlagType.RemoteProcessorFirmwareUpgrade) && !isUpgradingDeviceFirmwarePackage ?
								new RemoteProcessorFirmwareUpgradeManager(processor) : null;
				break;
			case Belridor.Services.Core.LAPFramework.CommunicationClientType.Lan:
				// Only Lan connections have a device package workflow.
				if (isUpgradingDeviceFirmwarePackage)
				{
					processorFirmwareUpgradeManager = new LocalDeviceFirmwarePackageUpgradeManager(processor);
				}
				else
				{
					processorFirmwareUpgradeManager = new LocalProcessorFirmwareUpgradeManager(processor);
				}

				break;
			default:
				break;
		}

		return processorFirmwareUpgradeManager;
	}
}
