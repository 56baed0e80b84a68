/*
 * Turns device upload reports into UpdateDeviceArguments for the monitor. Each Show method maps
 * its devices to an upload status. ProcessDeviceStatus resolves each href to a device through the
 * transfer manager and records the outcome in DeviceComponentMap. PublishToMonitorClient then
 * sends the batch with a trailing overall-progress entry. Hrefs that do not resolve to a device
 * are dropped from the batch.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using MonitorClient = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.MonitorClient;

namespace Belridor.Gulliver.ModelViews
{
	public static class TransferStatusHelper
	{
		/// <summary>
		/// Compared against the count of failed transfers, so zero failures means success.
		/// </summary>
		private const int TransferSuccessStatus = 0;

		internal static void ShowUnaddressedDevices(IEnumerable<string> unaddressedDeviceHrefs, ProcessorTransferManagerBase processorTransferManager)
		{
			List<UpdateDeviceArguments> updateDeviceArguments = new List<UpdateDeviceArguments>();
			unaddressedDeviceHrefs.ForEach(unaddressedDeviceHref =>
			{
				// Unaddressed devices are counted as disconnected in DeviceComponentMap.
				updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, unaddressedDeviceHref, uploadStatus: UploadStatus.Unaddressed));
			});
			PublishToMonitorClient(updateDeviceArguments);
		}

		internal static void ShowInProgressDevices(IEnumerable<DeviceTransferInfo> inProgressTransfers, ProcessorTransferManagerBase processorTransferManager)
		{
			List<UpdateDeviceArguments> updateDeviceArguments = new List<UpdateDeviceArguments>();
			inProgressTransfers.ForEach(transferStatus =>
			{
				updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, transferStatus.Device.href, uploadStatus: UploadStatus.InProgress));
			});
			PublishToMonitorClient(updateDeviceArguments);
		}

		internal static void ShowDeviceStatus(List<DeviceStatus> deviceStatuses, ProcessorTransferManagerBase processorTransferManager)
		{
			List<UpdateDeviceArguments> updateDeviceArguments = new List<UpdateDeviceArguments>();
			deviceStatuses.ForEach(status =>
			{
				FirmwareUpdateStatus firmwareUpdateStatus = GetFirmwareUpdateStatus(status);

				// Branch order matters here. A device needing a firmware update is reported
				// Complete even with failed transfers or when unavailable. For example, two failed
				// transfers, Availability "Unavailable" and UpdateRequired still give Complete
				// with UpdateRequired.
				if (firmwareUpdateStatus == FirmwareUpdateStatus.UpdateRequired)
				{
					updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, status.Device.href, UploadStatus.Completed, firmwareUpdateStatus));
				}
				else if (IsDeviceTransferComplete(status))
				{
					updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, status.Device.href, UploadStatus.Completed, firmwareUpdateStatus));
				}
				else if (IsDeviceNotAvailable(status))
				{
					updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, status.Device.href, UploadStatus.Disconnected, firmwareUpdateStatus));
				}
				else
				{
					// Failed transfers on a device that is not reported "Unavailable" end up here.
					updateDeviceArguments.Add(ProcessDeviceStatus(processorTransferManager, status.Device.href, UploadStatus.Unknown, firmwareUpdateStatus));
				}
			});
			PublishToMonitorClient(updateDeviceArguments);
		}

		private static UpdateDeviceArguments ProcessDeviceStatus(ProcessorTransferManagerBase processorTransferManager, string deviceHref, UploadStatus uploadStatus, FirmwareUpdateStatus firmwareUpdateStatus = FirmwareUpdateStatus.None)
		{
			// Stays null when the href does not resolve to a device. PublishToMonitorClient
			// filters these out.
			UpdateDeviceArguments updateDeviceArguments = null;
			var device = processorTransferManager.GetDeviceFromDeviceHref(deviceHref);
			if (device != null)
			{

				// InProgress takes the default branch, so it changes no tallies in
				// DeviceComponentMap.
				switch (uploadStatus)
				{
					case UploadStatus.Completed:
						DeviceComponentMap.ProcessDeviceSuccess(device.Id);
						break;
					case UploadStatus.Unknown:
						DeviceComponentMap.ProcessDeviceFailure(device.Id);
						break;

					case UploadStatus.Unaddressed:
					case UploadStatus.Disconnected:
						DeviceComponentMap.ProcessDeviceDisconnected(device.Id);
						break;

					default:
						break;
				}

				updateDeviceArguments = new UpdateDeviceArguments(
					uploadStatus: uploadStatus,
					uploadType: UploadType.Device,
					domainObjectId: device.Id,
					objectType: device.ObjectType,
					deviceHref: deviceHref,
					processorId: processorTransferManager.Processor.Id,
					firmwareUpdateStatus: firmwareUpdateStatus);
			}
			return updateDeviceArguments;
		}

		private static bool IsDeviceTransferComplete(DeviceStatus deviceStatus)
		{
			// A null or empty FailedTransfers list counts as complete.
			return deviceStatus is not null &&
				(deviceStatus.FailedTransfers is null || deviceStatus.FailedTransfers.Count == TransferSuccessStatus);
		}

		private static bool IsDeviceNotAvailable(DeviceStatus deviceStatus)
		{
			// Needs at least one failed transfer and an Availability equal to "Unavailable" with
			// exact casing.
			return deviceStatus is not null &&
				deviceStatus.FailedTransfers is not null &&
				deviceStatus.FailedTransfers.Count > TransferSuccessStatus &&
				deviceStatus.Availability == "Unavailable";
		}

		private static FirmwareUpdateStatus GetFirmwareUpdateStatus(DeviceStatus status)
		{
			FirmwareUpdateStatus firmwareUpdateStatus = FirmwareUpdateStatus.None;

			if (status is not null && status.FirmwareUpdateStatus is not null)
			{
				// Firmware info that does not require an update is reported as UpdateComplete. No
				// firmware info at all gives None.
				firmwareUpdateStatus = status.FirmwareUpdateStatus.UpdateRequired ? FirmwareUpdateStatus.UpdateRequired : FirmwareUpdateStatus.UpdateComplete;
			}
			return firmwareUpdateStatus;
		}

		private static void PublishToMonitorClient(List<UpdateDeviceArguments> updateDeviceArguments)
		{
			// If every entry was null, nothing is published, not even the progress entry.
			updateDeviceArguments = updateDeviceArguments.Where(argument => argument is not null).ToList();
			if (updateDeviceArguments.Any())
			{
				var transferProgressParameters = DeviceComponentMap.TransferProgressParameters;
				// Added last, so TransferProgressParameters is read after this batch's
				// DeviceComponentMap updates have been made.
				updateDeviceArguments.Add(new UpdateDeviceArguments(transferProgressParameters));
				MonitorClient.GetInstance.RaiseUpdateDeviceUploadProgressEvent(updateDeviceArguments);
			}
		}
	}
}
