/*
 * Reports a control device's firmware state by comparing its boot and OS images, and those of each
 * external module, with the images available for upload. GetDeviceFirmwareStatus returns the
 * device's upgrade type together with a map from module type to upgrade type.
 * GetFirmwareStatusDisplayString sorts location names into up-to-date and upgrade-required lists
 * and hands both to BuildFirmwareStatusSummary. A device counts as having firmware information
 * only when both its boot and OS firmware are present.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;

using ImageType = Belridor.Gulliver.Infrastructure.FirmwareUpgrade.ImageType;
namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Proc's ICcxFirmwareInfoProvider implementation for getting firmware information 
/// for original CCX device i.e. panel, keypad, ecokeypad 
/// </summary>
public class ProcBasedCcxFirmwareInfoProvider : ICcxFirmwareInfoProvider
{
    /// <inheritdoc/>
    public bool HasDeviceFirmwareInfo(IFirmwareUpgradableObject device)
    {
        // Both boot and OS firmware must be set; a device that has only one of them is treated as
        // having no information.
        return device?.FirmwareContent?.Boot?.Firmware != null && device.FirmwareContent.OS?.Firmware != null;
    }

    /// <inheritdoc/>
    public (DeviceFirmwareUpgradeType? UpgradeNeeded, Dictionary<string, DeviceFirmwareUpgradeType> ExternalFirmwareUpgradeNeeded) GetDeviceFirmwareStatus(IFirmwareUpgradableObject device)
    {
        // Returning (null, null) means no information, which callers can tell apart from a status
        // of None.
        if(device == null || device.FirmwareContent == null || !HasDeviceFirmwareInfo(device))
            return (null, null);

        (DeviceFirmwareUpgradeType, Dictionary<string, DeviceFirmwareUpgradeType>) retVal = (DeviceFirmwareUpgradeType.None, null);
        if(device.FirmwareContent !=null)
            retVal.Item1 = device.FirmwareContent.GetUpgradeType();

        if(device.ExternalFirmwareContent != null)
        {
            // The map is created whenever the external collection exists, so an empty collection
            // gives an empty map rather than null.
            retVal.Item2 = [];
            // Modules without a Type are skipped because Type is the dictionary key; two modules
            // sharing a Type would make Add throw.
            var actualExternalDevices = device.ExternalFirmwareContent.Where(content => content.Type != null);
            foreach(var FirmwareContent in actualExternalDevices)
            {
                var upgradeType = FirmwareContent.GetUpgradeType();
                retVal.Item2.Add(FirmwareContent.Type, upgradeType);
            }
        }

        return retVal;
    }

    /// <inheritdoc/>
    public string GetFirmwareStatusDisplayString(IFirmwareUpgradableObject device)
    {
        // An up-to-date device gets one ready string and never builds the per-location lists.
        if(!device.IsFirmwareUpgradeNeeded())
            return device.GetFirmwareUpToDateString();

        // Accumulate firmware/os along with firmware type of all the locations.
        var upToDateLocationsList = new List<string>();
        var upgradeRequiredLocationList = new List<string>();
        // The device's own boot and OS entries are added before any module's, which fixes where
        // they appear in the summary.
        device.FirmwareContent.Boot.Firmware.DisplayName.AddBootFirmwareUpdateInfo(device.FirmwareContent.Boot.AvailableForUpload?.DisplayName, ref upToDateLocationsList, ref upgradeRequiredLocationList);
        device.FirmwareContent.OS.Firmware.DisplayName.AddAppFirmwareUpdateInfo(device.FirmwareContent.OS.AvailableForUpload?.DisplayName, ref upToDateLocationsList, ref upgradeRequiredLocationList);

        if(device.ExternalFirmwareContent != null)
        {
            foreach(var FirmwareContent in device.ExternalFirmwareContent)
            {
                var locationName = FirmwareContent.Type;
                // Each module adds a boot entry and an OS entry under its Type name; a module
                // lacking either image adds nothing for that image.
                AddExternalFirmwareUpdateInfo(locationName, ImageType.Boot, FirmwareContent.Boot, ref upToDateLocationsList, ref upgradeRequiredLocationList);
                AddExternalFirmwareUpdateInfo(locationName, ImageType.OS, FirmwareContent.OS, ref upToDateLocationsList, ref upgradeRequiredLocationList);
            }
        }

        return upToDateLocationsList.BuildFirmwareStatusSummary(upgradeRequiredLocationList);
    }

    /// <summary>
    /// Append all the external locations(ex:touchscreen) external firmware and upto date status string into passed string.
    /// </summary>
    private void AddExternalFirmwareUpdateInfo(string locationName, ImageType imageType, DeviceFirmware firmware, ref List<string> upToDate, ref List<string> updateList)
    {
        // A missing image adds no entry, while a missing AvailableForUpload is passed on as a null
        // display name.
        if(firmware?.Firmware == null)
            return;

        CcxDeviceFirmwareInfoHelper.AddExternalFirmwareUpdateInfo(locationName, imageType, firmware.Firmware.DisplayName, firmware.AvailableForUpload?.DisplayName, ref upToDate, ref updateList);
    }
}
