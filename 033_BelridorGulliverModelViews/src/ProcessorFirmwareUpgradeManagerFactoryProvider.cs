/*
 * Singleton that hands out the processor firmware upgrade manager factory by resolving it from the
 * Unity container on each call, so the registered implementation decides which factory is used.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews;

public class ProcessorFirmwareUpgradeManagerFactoryProvider : Singleton<ProcessorFirmwareUpgradeManagerFactoryProvider>
{
	private ProcessorFirmwareUpgradeManagerFactoryProvider()
	{
	}

	/// <summary>
	/// Gets the processor firmware upgrade factory.
	/// </summary>
	/// <returns>Returns the processor firmware upgrade factory.</returns>
	public IProcessorFirmwareUpgradeManagerFactory GetProcessorFirmwareUpgradeFactory()
	{
		// Resolves on every call and does not cache, so whether the same instance comes back
		// depends on how the interface is registered in the container.
		return UnityContainerRegistration.Container.Resolve<IProcessorFirmwareUpgradeManagerFactory>();
	}
}
