/*
 * Compares a device's reported firmware with the versions in the loaded firmware package, matched
 * on the device class. GetDeviceFirmwareStatus yields an upgrade type for the main boot and app
 * images and, separately, one for each external target, keyed by target type.
 * GetFirmwareStatusDisplayString sorts the boot, app and external image names into up-to-date and
 * needs-update lists and turns them into a summary. Both methods read the package from the shared
 * FirmwareFileProvider instance and log the matched package entry as JSON.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using ImageType = Belridor.Gulliver.Infrastructure.FirmwareUpgrade.ImageType;
namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Firmware information for Manifest Based Ccx Devices.
/// </summary>
[BelridorLogging]
public class LocalManifestBasedCcxFirmwareInfoProvider : ICcxFirmwareInfoProvider
{
	/// <summary>
	/// Resolved on every access through the shared logging wrapper, so no logger is stored on the
	/// instance.
	/// </summary>
	private static ILogger<LocalManifestBasedCcxFirmwareInfoProvider> Log => BelridorLogging<LocalManifestBasedCcxFirmwareInfoProvider>.Log;

	/// <summary>
	/// Determines whether the availble firmware package has firmware info for the device.
	/// </summary>
	/// <param name="device">Device to check for firmware info</param>
	/// <returns>Returns true if the device has firmware info in the available firmware package</returns>
	public bool HasDeviceFirmwareInfo(IFirmwareUpgradableObject device)
	{
		// Checks each level of the package for null before the class lookup, so a provider with no
		// package loaded reports false instead of throwing.
		return FirmwareFileProvider.Instance.FirmwarePackageInformation != null && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null &&
			FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.DeviceClassToDeviceFirmwareInformationMap.ContainsKey(device.DeviceClassType);
	}

	/// <summary>
	/// Gets the device firmware status based on device firmware content & latest firmware info
	/// </summary>
	/// <param name="device">Device to check for firmware info</param>
	/// <returns>Returns deivce firmware status (isFirmwareUpgradeNeeded, externalFirmwareUpgradeStatus)</returns>
	public (DeviceFirmwareUpgradeType? UpgradeNeeded, Dictionary<string, DeviceFirmwareUpgradeType>? ExternalFirmwareUpgradeNeeded) GetDeviceFirmwareStatus(IFirmwareUpgradableObject device)
	{
		if (device is null || device.FirmwareContent is null || !HasDeviceFirmwareInfo(device))
		{
			// new() here is the default tuple, so both the upgrade type and the external map come
			// back null, meaning "unknown", which differs from None.
			return new();
		}

		// Defaults to None, so if the package entry is null the main result reads as "no upgrade"
		// rather than unknown.
		DeviceFirmwareUpgradeType isUpgradeNeeded = DeviceFirmwareUpgradeType.None;
		Dictionary<string, DeviceFirmwareUpgradeType>? externalFirmwareUpgradeStatus = null;
		// Safe to index and to use ! here because HasDeviceFirmwareInfo above confirmed that the
		// package levels and the key exist.
		DeviceFirmwareInformation availableFirmware = FirmwareFileProvider.Instance.FirmwarePackageInformation!.DeviceFirmwarePackageInformation!.DeviceClassToDeviceFirmwareInformationMap[device.DeviceClassType];
		if (availableFirmware != null && device.FirmwareContent != null)
		{
			Log.LogInformation("method: GetDeviceFirmwareStatus | availableFirmware:{AvailableFirmware} for device Id:{DeviceId} SerialNumber: {SerialNumber}.",
							   JsonConvert.SerializeObject(availableFirmware), device.Id, device.SerialNumber);
			// A missing App or Boot entry passes a null version to the helper for that image.
			isUpgradeNeeded = CcxDeviceFirmwareInfoHelper.GetUpgradeType(device.FirmwareContent, availableFirmware.App?.DisplayRevision, availableFirmware.Boot?.DisplayRevision);
		}

		// The external map is built only when the device reports external content and the package
		// lists external images; otherwise it stays null.
		if (device.ExternalFirmwareContent is not null && availableFirmware is not null && availableFirmware.External is not null)
		{
			externalFirmwareUpgradeStatus = new Dictionary<string, DeviceFirmwareUpgradeType>();
			// Entries without a Type are skipped because Type becomes the dictionary key below.
			foreach (FirmwareContent externalContent in device.ExternalFirmwareContent.Where(content => content.Type is not null))
			{
				// Matches on both target name and image type; when no entry matches, the version
				// is null.
				string? appVersion = availableFirmware.External?.Find(x => x.TargetLocationName == externalContent.Type && x.ImageType.Equals(ImageType.OS))?.DisplayRevision;
				string? bootVersion = availableFirmware.External?.Find(x => x.TargetLocationName == externalContent.Type && x.ImageType.Equals(ImageType.Boot))?.DisplayRevision;
				DeviceFirmwareUpgradeType upgradeStatus = CcxDeviceFirmwareInfoHelper.GetUpgradeType(externalContent, appVersion, bootVersion);
				// Dictionary.Add throws if two external entries share the same Type, so each
				// target type must appear only once.
				externalFirmwareUpgradeStatus.Add(externalContent.Type!, upgradeStatus);
			}
		}

		return new(isUpgradeNeeded, externalFirmwareUpgradeStatus);
	}

	/// <summary>
	/// Gets the firmware status info display string
	/// </summary>
	/// <param name="device">Device to get firmware status display string</param>
	/// <returns>Returns the device firmware status display string</returns>
	public string GetFirmwareStatusDisplayString(IFirmwareUpgradableObject device)
	{
		// An up-to-date device is summarized without touching the package, so the lookups below
		// run only when an upgrade is needed.
		if (!CcxDeviceFirmwareInfoHelper.IsFirmwareUpgradeNeeded(device))
		{
			return CcxDeviceFirmwareInfoHelper.GetFirmwareUpToDateString(device);
		}

		List<string> upToDate = new();
		List<string> updateList = new();
		// The indexer throws KeyNotFoundException when the device class is missing from the
		// package, so this path depends on the device class being present there.
		DeviceFirmwareInformation availableFirmware = FirmwareFileProvider.Instance.FirmwarePackageInformation!.DeviceFirmwarePackageInformation!.DeviceClassToDeviceFirmwareInformationMap[device.DeviceClassType];

		Log.LogInformation("method: GetFirmwareStatusDisplayString | availableFirmware:{AvailableFirmware} for device Id:{DeviceId} SerialNumber: {SerialNumber}.",
						   JsonConvert.SerializeObject(availableFirmware), device.Id, device.SerialNumber);
		// Boot is listed before app, and externals are added after both, which sets the order of
		// the names in each list.
		CcxDeviceFirmwareInfoHelper.AddBootFirmwareUpdateInfo(device.FirmwareContent!.Boot.Firmware.DisplayName, availableFirmware.Boot?.DisplayRevision, ref upToDate, ref updateList);
		CcxDeviceFirmwareInfoHelper.AddAppFirmwareUpdateInfo(device.FirmwareContent.OS.Firmware.DisplayName, availableFirmware.App?.DisplayRevision, ref upToDate, ref updateList);

		if (device.ExternalFirmwareContent is not null)
		{
			foreach (FirmwareContent externalContent in device.ExternalFirmwareContent)
			{
				// Unlike the status method, no entries are filtered out here, so every external
				// entry is expected to carry a Type.
				string locationName = externalContent.Type!;
				// Each external target is checked twice, once for its boot image and once for its
				// OS image, each against its own package entry.
				AddExternalFirmwareUpdateInfo(locationName, ImageType.Boot, externalContent.Boot, availableFirmware, ref upToDate, ref updateList);
				AddExternalFirmwareUpdateInfo(locationName, ImageType.OS, externalContent.OS, availableFirmware, ref upToDate, ref updateList);
			}
		}

		return CcxDeviceFirmwareInfoHelper.BuildFirmwareStatusSummary(upToDate, updateList);
	}

	/// <summary>
	/// Adds external firmware (Sphere Bots) update info (if an update is available) to the update list.
	/// Adds the external firmware info to the up to date list otherwise.
	/// </summary>
	/// <param name="locationName">Target location name of the external firmware (Sphere Bot).</param>
	/// <param name="imageType">Image type of the external firmware.</param>
	/// <param name="firmware">External firmware content from LEAP.</param>
	/// <param name="availableFirmware">Available firmware from the file provider.</param>
	/// <param name="upToDate">Up to date list of firmware names.</param>
	/// <param name="updateList">List of firmware names that require an update.</param>
	private void AddExternalFirmwareUpdateInfo(string locationName,
											   ImageType imageType,
											   DeviceFirmware firmware,
											   DeviceFirmwareInformation? availableFirmware,
											   ref List<string> upToDate,
											   ref List<string> updateList)
	{
		// A target that reports no firmware for this image type is left out of both lists.
		if (firmware is null)
		{
			return;
		}

		string firmwarePackageName = firmware.Firmware.DisplayName;
		string? availableVersion = null;
		if (availableFirmware?.External is not null)
		{
			// Looks up the package image by target name and image type; when none is found,
			// availableVersion stays null and is passed to the helper that way.
			FirmwareInformation? externalFirmware = availableFirmware.External.Find(x => x.TargetLocationName == locationName && x.ImageType.Equals(imageType));
			if (externalFirmware is not null)
			{
				availableVersion = externalFirmware.DisplayRevision;
			}
		}

		// The helper decides which list the name goes into.
		CcxDeviceFirmwareInfoHelper.AddExternalFirmwareUpdateInfo(locationName, imageType, firmwarePackageName, availableVersion, ref upToDate, ref updateList);
	}
}
