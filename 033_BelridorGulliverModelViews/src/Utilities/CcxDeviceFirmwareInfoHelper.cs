/*
 * Compares a device's installed firmware with the versions offered for upload and turns the
 * outcome into localized status text. GetUpgradeType and IsFirmwareUpgradeNeeded work with flags
 * for the app and boot images. The Add*FirmwareUpdateInfo methods sort formatted lines into an
 * up-to-date list and an update-available list, and BuildFirmwareStatusSummary then joins those
 * lists under headings. External firmware lines carry a location name taken from the content's
 * Type, and version ordering is left to the firmware file provider.
 */
using Belridor.Services.Core.LAPFramework;
using System.Collections.Generic;
using System.Linq;
using System;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using MF = Belridor.Gulliver.Infrastructure.FirmwareUpgrade.FirmwareFileProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

using ImageType = Belridor.Gulliver.Infrastructure.FirmwareUpgrade.ImageType;
namespace Belridor.Gulliver.ModelViews.Utilities
{
    public static class CcxDeviceFirmwareInfoHelper
    {
        /// <summary>
        /// An external display name that contains this value is shown as the localized unknown word
        /// instead of the raw text.
        /// </summary>
        private const string MixedRevision = "000.000.000";
        /// <summary>
        /// The reader is resolved once when the type initialises and is shared by every method. The
        /// not-applicable and scan strings come from VisualIdManager instead.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The offered app and boot versions are read from the same content. A missing OS or Boot
        /// section gives null, which CanUpgrade treats as no upgrade.
        /// </summary>
        internal static DeviceFirmwareUpgradeType GetUpgradeType(this FirmwareContent content)
        {
            return GetUpgradeType(content,
                content.OS?.AvailableForUpload?.DisplayName,
                content.Boot?.AvailableForUpload?.DisplayName);
        }

        /// <summary>
        /// gets the upgradable type for the firmware content, keep this internal for testability
        /// </summary>
        /// <param name="content">latest available content from cloud, contains availability info</param>
        /// <param name="availableAppFirmware"></param>
        /// <param name="availableBootFirmware"></param>
        /// <returns>upgradable type</returns>
        internal static DeviceFirmwareUpgradeType GetUpgradeType(
            FirmwareContent content,
            string availableAppFirmware,
            string availableBootFirmware)
        {
            // App and Boot are tested independently, so both flags can be set, for example App |
            // Boot when both images are behind.
            DeviceFirmwareUpgradeType upgradeType = DeviceFirmwareUpgradeType.None;

            if (CanUpgrade(content?.OS?.Firmware?.DisplayName, availableAppFirmware))
            {
                upgradeType = DeviceFirmwareUpgradeType.App;
            }

            // OR-ing keeps any App flag set by the check above.
            if (CanUpgrade(content?.Boot?.Firmware?.DisplayName, availableBootFirmware))
            {
                upgradeType |= DeviceFirmwareUpgradeType.Boot;
            }

            return upgradeType;
        }

        /// <summary>
        /// Returns true only when both strings are present and the offered version compares
        /// strictly greater. Equal versions, or an installed version newer than the offer, return
        /// false.
        /// </summary>
        public static bool CanUpgrade(string currentVersion, string availableVersion)
        {
            if (string.IsNullOrEmpty(currentVersion) || string.IsNullOrEmpty(availableVersion))
            {
                return false;
            }

            // Argument order matters: the available version goes first and the current one second,
            // so a positive result means the offer is newer.
            var comparison = MF.Instance.CompareFirmwareVersions(availableVersion, currentVersion);
            return comparison > 0;
        }

        /// <summary>
        /// Lists the installed version of every image without comparing it against any offer. The
        /// internal boot line comes before the internal app line, then each external content adds
        /// its boot line before its app line.
        /// </summary>
        internal static string GetFirmwareUpToDateString(this IFirmwareUpgradableObject device)
        {
            List<string> allFirmwareVersions = new List<string>();

            if (device?.FirmwareContent != null)
            {
                if (device.FirmwareContent.Boot?.Firmware != null)
                {
                    allFirmwareVersions.Add(languageManager.GetString(I18NStringKey.TECHNICAL_DETAILS_STATUS_UP_TO_DATE_BOOT_VERSION_ALERT,
                        device.FirmwareContent.Boot.Firmware.DisplayName));
                }

                if (device.FirmwareContent.OS?.Firmware != null)
                {
                    allFirmwareVersions.Add(languageManager.GetString(I18NStringKey.TECHNICAL_DETAILS_STATUS_UP_TO_DATE_VERSION_ALERT,
                        device.FirmwareContent.OS.Firmware.DisplayName));
                }
            }

            if (device?.ExternalFirmwareContent != null)
            {
                foreach (var content in device.ExternalFirmwareContent)
                {
                    if (content.Boot?.Firmware != null)
                    {
                        allFirmwareVersions.Add(BuildExternalVersionString(content, ImageType.Boot));
                    }

                    if (content.OS?.Firmware != null)
                    {
                        allFirmwareVersions.Add(BuildExternalVersionString(content, ImageType.App));
                    }
                }
            }

            // Lines are joined with a bare newline, so a device with no content of either kind
            // gives an empty string.
            var allStatusString = string.Join("\n", allFirmwareVersions);

            return allStatusString;
        }

        /// <summary>
        /// The up-to-date section comes first. Each section is headed by its localized title and
        /// left out entirely when its list is empty.
        /// </summary>
        public static string BuildFirmwareStatusSummary(this List<string> upToDateList,
            List<string> updateAvailableList)
        {
            List<string> lines = new List<string>();

            if (upToDateList.Count > 0)
            {
                lines.Add(languageManager.GetString(I18NStringKey.TECHNICAL_DETAILS_STATUS_UP_TO_DATE));
                lines.AddRange(upToDateList);
            }

            // The separator is added only when both sections are present. Because
            // Environment.NewLine is then joined with "\n", it shows as blank space between the
            // sections.
            if (upToDateList.Count > 0 && updateAvailableList.Count > 0)
            {
                lines.Add(Environment.NewLine);
            }

            if (updateAvailableList.Count > 0)
            {
                lines.Add(languageManager.GetString(I18NStringKey.TECHNICAL_DETAILS_STATUS_UPDATE_AVAILABLE));
                lines.AddRange(updateAvailableList);
            }

            // When both lists are empty the result is an empty string.
            return string.Join("\n", lines);
        }

        /// <summary>
        /// building version string for external firmware content
        /// </summary>
        /// <param name="firmwareContent">content from cloud</param>
        /// <param name="imageType">image type</param>
        /// <returns></returns>
        internal static string BuildExternalVersionString(FirmwareContent firmwareContent, ImageType imageType)
        {
            // A null content gives an empty string, whereas the private overload returns the
            // not-applicable text for a missing version.
            if (firmwareContent == null)
            {
                return string.Empty;
            }

            switch (imageType)
            {
                case ImageType.App:
                    // The content's Type is what appears as the location name in the formatted
                    // line.
                    return BuildExternalVersionString(firmwareContent.OS?.Firmware?.DisplayName, imageType, firmwareContent.Type);

                case ImageType.Boot:
                    return BuildExternalVersionString(firmwareContent.Boot?.Firmware?.DisplayName, imageType, firmwareContent.Type);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats one external line from the location name and version, using the boot or app
        /// wording to match the image type. A blank version short-circuits to the not-applicable
        /// text.
        /// </summary>
        private static string BuildExternalVersionString(string firmwareDisplayName, ImageType imageType, string locationName)
        {
            var manager = VisualIdManager.GetManager();

            if (string.IsNullOrWhiteSpace(firmwareDisplayName))
            {
                return manager.GetString(I18NStringKey.OTHERS_NOT_APPLICABLE);
            }

            // This is a substring match, so the whole display name is replaced by the localized
            // unknown word before formatting.
            if (firmwareDisplayName.Contains(MixedRevision))
            {
                firmwareDisplayName = languageManager.GetString(I18NStringKey.UNKNOWN_LOWERCASE);
            }

            I18NStringKey firmwareStatusKey;

            switch (imageType)
            {
                case ImageType.App:
                    firmwareStatusKey = I18NStringKey.TECHNICAL_DETAILS_STATUS_EXTERNAL_VERSION_ALERT;
                    break;

                case ImageType.Boot:
                    firmwareStatusKey = I18NStringKey.TECHNICAL_DETAILS_STATUS_EXTERNAL_BOOT_VERSION_ALERT;
                    break;

                default:
                    // Image types other than App and Boot fall back to the key enum's default
                    // value.
                    firmwareStatusKey = default;
                    break;
            }

            return languageManager.GetString(firmwareStatusKey, locationName, firmwareDisplayName);
        }

        /// <summary>
        /// The boot wrapper passes the boot wording for both the current-version line and the
        /// offered-version line.
        /// </summary>
        internal static void AddBootFirmwareUpdateInfo(this string currentVersion,
            string availableVersion,
            ref List<string> upToDate,
            ref List<string> updateList)
        {
            AddFirmwareUpdateInfo(currentVersion,
                availableVersion,
                I18NStringKey.TECHNICAL_DETAILS_STATUS_UP_TO_DATE_BOOT_VERSION_ALERT,
                I18NStringKey.TECHNICAL_DETAILS_STATUS_UPDATE_AVAILABLE_BOOT_VERSION_ALERT, 
                ref upToDate,
                ref updateList);
        }

        /// <summary>
        /// The app wrapper is the same as the boot one but passes the app wording.
        /// </summary>
        internal static void AddAppFirmwareUpdateInfo(this string currentVersion,
            string availableVersion,
            ref List<string> upToDate,
            ref List<string> updateList)
        {
            AddFirmwareUpdateInfo(currentVersion,
                availableVersion,
                I18NStringKey.TECHNICAL_DETAILS_STATUS_UP_TO_DATE_VERSION_ALERT,
                I18NStringKey.TECHNICAL_DETAILS_STATUS_UPDATE_AVAILABLE_VERSION_ALERT,
                ref upToDate,
                ref updateList);
        }

        /// <summary>
        /// Works like AddFirmwareUpdateInfo, except the current-version line is built by
        /// BuildExternalVersionString. That line therefore gets the location name, the
        /// not-applicable text and the MixedRevision substitution.
        /// </summary>
        internal static void AddExternalFirmwareUpdateInfo(string locationName,
            ImageType imageType,
            string currentVersion,
            string availableVersion,
            ref List<string> upToDate,
            ref List<string> updateList)
        {
            I18NStringKey updateKey;
            switch (imageType)
            {
                case ImageType.App:
                    updateKey = I18NStringKey.TECHNICAL_DETAILS_STATUS_UPDATE_AVAILABLE_EXTERNAL_VERSION_ALERT;
                    break;

                case ImageType.Boot:
                    updateKey = I18NStringKey.TECHNICAL_DETAILS_STATUS_UPDATE_AVAILABLE_EXTERNAL_BOOT_VERSION_ALERT;
                    break;

                default:
                    updateKey = default;
                    break;
            }

            // When an update applies, updateList gets two lines, the current version and then the
            // offered one. Otherwise only the current line goes to upToDate.
            if (!string.IsNullOrEmpty(availableVersion) && CanUpgrade(currentVersion, availableVersion))
            {
                updateList.Add(BuildExternalVersionString(currentVersion, imageType, locationName));
                updateList.Add(languageManager.GetString(updateKey, locationName, availableVersion));
            }
            else
            {
                upToDate.Add(BuildExternalVersionString(currentVersion, imageType, locationName));
            }
        }

        private static void AddFirmwareUpdateInfo(string currentVersion,
            string availableVersion,
            I18NStringKey currentVersionStringKey,
            I18NStringKey availableVersionStringKey,
            ref List<string> upToDate,
            ref List<string> updateList)
        {
            // For example, if the provider ranks the available version above the current one,
            // updateList gets the current line followed by the offered line. An empty available
            // version puts only the current line into upToDate.
            if (!string.IsNullOrEmpty(availableVersion) && CanUpgrade(currentVersion, availableVersion))
            {
                updateList.Add(languageManager.GetString(currentVersionStringKey, currentVersion));
                updateList.Add(languageManager.GetString(availableVersionStringKey, availableVersion));
            }
            else
            {
                upToDate.Add(languageManager.GetString(currentVersionStringKey, currentVersion));
            }
        }

        /// <summary>
        /// The main-image flags decide first: any value other than None returns true immediately.
        /// Only when they are None are the external flags checked, and a null external map counts
        /// as nothing to update.
        /// </summary>
        public static bool IsFirmwareUpgradeNeeded(this IFirmwareUpgradableObject device)
        {
            if (device.DeviceFirmwareUpgradeType == DeviceFirmwareUpgradeType.None)
            {
                if (device.DeviceExternalFirmwareUpgradeType != null)
                {
                    return device.DeviceExternalFirmwareUpgradeType.Values.Any(externalType => externalType != DeviceFirmwareUpgradeType.None);
                }
                return false;
            }
            return true;
        }

        public static string GetDeviceFirmwareRevisionText(IFirmwareUpgradableObject device, DeviceDiagnosticsStatusEnum deviceDiagnosticsStatus)
        {
            var manager = VisualIdManager.GetManager();
            string firmwareStatusDisplayString = manager.GetString(I18NStringKey.OTHERS_NOT_APPLICABLE);

            // A refresh in progress overrides everything else, even when the device is null.
            if (deviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Refreshing)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.SETUP_DETAIL_LEAP_DEVICELEVEL_SCAN);
            }

            if (device?.FirmwareContent == null)
            {
                return firmwareStatusDisplayString;
            }
            else
            {
                // Either link in the provider chain may be null. A null or empty answer leaves the
                // not-applicable text in place.
                string returnString = LeapDeviceUpdateManager.Instance?.CCXFirmwareInfoProvider?
                    .GetFirmwareStatusDisplayString(device);
                if (!string.IsNullOrEmpty(returnString))
                {
                    firmwareStatusDisplayString = returnString;
                }
            }

            return firmwareStatusDisplayString;
        }
    }
}
