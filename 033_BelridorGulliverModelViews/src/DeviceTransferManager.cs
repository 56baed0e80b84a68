/*
 * Runs the post-transfer device status step across all processors of a transfer. It first
 * collects, in parallel, the device hrefs that each valid processor transfer manager reports as
 * transferred, keyed by processor id. For transfers to previously failed devices, those results
 * are merged into the shared TransferFailedDevicesManager and fed back to each manager; for other
 * transfers, that shared record is cleared and each manager reports its status on its own.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
 
namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class DeviceTransferManager : TransferFlowManagerBase
	{
		public DeviceTransferManager(IEnumerable<ProcessorSystemModelView> processorsSystems) : base(processorsSystems)
		{ }

		public DeviceTransferManager(ConcurrentDictionary<uint, List<ProcessorTransferManagerBase>> systemToProcessorTransferManagerMap) : base(systemToProcessorTransferManagerMap)
		{ }

		public void ShowDeviceTransferStatus(TransferType transferType)
		{

			// Any exception is logged and swallowed, so callers see no failure.
			try
			{
				var processorToTransferredDeviceHrefsMap = HandleTransferOperationStatus(transferType);
				if (transferType.IsTransferringToFailedDevices())
				{
					Singleton<TransferFailedDevicesManager>.Instance.MergeTo(processorToTransferredDeviceHrefsMap);
					HandleDeviceTransferStatus(processorToTransferredDeviceHrefsMap);
				}
				else
				{
					Singleton<TransferFailedDevicesManager>.Instance.Clear();
					HandleDeviceTransferStatus();
				}
			}
			catch (Exception ex)
			{
				Log.LogError(ex);
			}
		}

		private ConcurrentDictionary<uint, IEnumerable<string>> HandleTransferOperationStatus(TransferType transferType)
		{
			var processorToTransferredDeviceHrefsMap = new ConcurrentDictionary<uint, IEnumerable<string>>();

			// When canContinueWithTransfer is false, nothing is collected and an empty map is
			// returned.
			if (canContinueWithTransfer)
			{
				// TryAdd keeps only one result per processor id, so a further manager for the same
				// processor adds nothing.
				Parallel.ForEach(GetValidTransferManagers(), (processorTransferManager) => processorToTransferredDeviceHrefsMap
				.TryAdd(processorTransferManager.Processor.Id, processorTransferManager.HandleTransferOperationStatus(transferType)));
			}

			return processorToTransferredDeviceHrefsMap;
		}

		private void HandleDeviceTransferStatus(ConcurrentDictionary<uint, IEnumerable<string>> processorToTransferredDeviceHrefsMap)
		{

			if (canContinueWithTransfer)
			{
				Parallel.ForEach(GetValidTransferManagers(), (processorTransferManager) =>
					{
						// Managers whose processor id has no entry in the map are skipped.
						if (processorToTransferredDeviceHrefsMap != null && processorToTransferredDeviceHrefsMap.ContainsKey(processorTransferManager.Processor.Id))
						{
							processorTransferManager.HandleDeviceTransferStatus(processorToTransferredDeviceHrefsMap[processorTransferManager.Processor.Id]);
						}
					});
			}
		}

		private void HandleDeviceTransferStatus()
		{
			ExecuteProcessorsAction(manager => manager.HandleDeviceTransferStatus());
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					base.Dispose(disposing);
				}
				isDisposed = true;
			}
		}

		private static ILogger<DeviceTransferManager> Log => BelridorLogging<DeviceTransferManager>.Log;
	}
}
