/*
 * A device as the processor defines it: its href, serial number, addressing state, links and
 * databases it owns, and the firmware image and package it runs.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceDefinition
    {
        public string href { get; set; }
        public string Name { get; set; }
        public string DeviceType { get; set; }
        public uint? SerialNumber { get; set; }
        public string AddressedState { get; set; }
        public List<HyperReference> OwnedLinks { get; set; }
        public List<HyperReference> Databases { get; set; }
        public FirmwareImage FirmwareImage { get; set; }
        public DeviceFirmwarePackage DeviceFirmwarePackage { get; set; }
    }

    /// <summary>
    /// A firmware image by href, with the firmware it holds.
    /// </summary>
    public class FirmwareImage
    {
        public string href { get; set; }
        public FirmwareVersion Firmware { get; set; }
        // named by 033 (LeapDeviceUpdateManager.SetDeviceFirmwareContent): the image's parts, one per location
        public List<FirmwareContent> Contents { get; set; }
    }

    // named by 033 (the device model views' FirmwareContent): one location's firmware in a device's image
    public class FirmwareContent
    {
        public string Type { get; set; }
        public DeviceFirmware OS { get; set; }
        public DeviceFirmware Boot { get; set; }
    }

    // named by 033: the firmware a device runs and the one it has available for upload
    public class DeviceFirmware
    {
        public FirmwareVersion Firmware { get; set; }
        public FirmwareVersion AvailableForUpload { get; set; }
    }

    public class DeviceFirmwarePackage
    {
        public string href { get; set; }
        public FirmwareVersion Package { get; set; }
    }

    public class FirmwareVersion
    {
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// A firmware update session the processor opened; its upload progress resources give the
    /// operation status to follow.
    /// </summary>
    public class FirmwareUpdateSessionInformation
    {
        public string href { get; set; }
        public List<HyperReference> DeviceFirmwareUploadProgress { get; set; }

        // named by 033 (LocalProcessorFirmwareUpgradeManagerBase uploads the package there over SFTP)
        public FilePackageDestination FilePackageDestination { get; set; }
    }

    public class FilePackageDestination
    {
        public int Port { get; set; }
        public string Username { get; set; }
        public string Path { get; set; }
    }

    public class BeginFirmwareUpdateSessionCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.BeginFirmwareUpdateSessionCommandResponse;

        public BeginFirmwareUpdateSessionCommandResponseBody Body { get; set; }
    }

    public class BeginFirmwareUpdateSessionCommandResponseBody : LeapCommandResponseBody
    {
        public FirmwareUpdateSessionInformation FirmwareUpdateSession { get; set; }
        public FirmwareUpdateSessionInformation DeviceFirmwarePackageUpdateSession { get; set; }
    }

    public class InstallFirmwareCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.InstallFirmwareCommandResponse;

        public LeapCommandResponseBody Body { get; set; }
    }
}
