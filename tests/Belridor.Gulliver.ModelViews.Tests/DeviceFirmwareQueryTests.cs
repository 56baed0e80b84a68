using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;
using LeapProcessor;
using FirmwareVersion = Belridor.Services.Core.LAPFramework.FirmwareVersion;
using Unity;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// A CCX keypad as the firmware screens hand it to the update manager: the members the firmware query reads
    /// and writes. The device model views that implement the interface are WPF types that don't load here.
    /// </summary>
    internal sealed class FirmwareUpgradableKeypad : IPegasusFirmwareUpgradableObject
    {
        public uint SerialNumber { get; set; }
        public DeviceClass DeviceClassType { get; init; }
        public string FirmwareHref { get; set; }
        public FirmwareContent FirmwareContent { get; set; }
        public List<FirmwareContent> ExternalFirmwareContent { get; set; }
        public DeviceFirmwareStatusEnum DeviceFirmwareStatus { get; set; }
        public DeviceFirmwareUpgradeType DeviceFirmwareUpgradeType { get; set; }
        public Dictionary<string, DeviceFirmwareUpgradeType> DeviceExternalFirmwareUpgradeType { get; set; }
        public DeviceResponseStateEnum DeviceResponseState { get; set; }
        public DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus { get; set; }
        public string FullPathWithoutRootArea => $"Keypad {SerialNumber}";
        public uint Id => 7;
        public bool IsResponding => true;
        public ObjectType ObjectType => ObjectType.ControlStationDevice;
        public ProcessorModelView ControllingProcessor => null;
        public PegasusLinkNodeModelView PegasusLinkNode => null;
        public CcxLinkStatus CcxLinkStatus { get; set; }
        public bool IsActivationSupported => true;
        public bool IsActivated => true;
        public SerialNumberState SerialNumberState => default;
        public DeviceConnectionStates ConnectionState { get; set; }
        public DeviceActivationStates DeviceStatus { get; set; }
        public IActivatableObject ActivatableDevice => null;
        public ContextualValue<bool> IsSelected { get; set; }
        public ContextualValue<bool> IsExpanded { get; set; }
        public ContextualValue<bool> IsCut { get; set; }
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        public DomainObjectModelViewBase GetAncestorObject(ObjectType objectType) => null;
        public void ActivateDevice() => throw new NotSupportedException();
        public void DeactivateDevice(DateTime? timeOfDeactivation = null) => throw new NotSupportedException();
        public void DeactivateSerialNumberOnUnassignment() => throw new NotSupportedException();
    }

    /// <summary>
    /// The device firmware package the user loads in the upgrade wizard (a zip with the device manifest), loaded once
    /// through the firmware package provider; the settings it reads once (firmware and temporary folders) point here.
    /// </summary>
    public sealed class DevicePackageLoaded : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("modelviews-devicepackage").FullName;

        public DevicePackageLoaded()
        {
            string manifestFolder = Directory.CreateDirectory(Path.Combine(Folder, "package")).FullName;
            File.WriteAllText(Path.Combine(manifestFolder, "device-firmware-manifest.json"), """
                { "FirmwarePackageVersion": "26.1.0", "DeviceFirmwareList": [ {
                    "DeviceClass": "0x010C0101",
                    "Boot": { "DisplayRevision": "001.003.000r000", "EstimatedFastUploadTimeInSeconds": 90 },
                    "App": { "DisplayRevision": "003.010.002r000", "EstimatedFastUploadTimeInSeconds": 40 },
                    "External": [ { "TargetLocationName": "SphereBot", "ImageType": "App", "DisplayRevision": "002.001.000r000", "EstimatedFastUploadTimeInSeconds": 25 } ] } ] }
                """);
            string package = Path.Combine(Folder, "devices.zip");
            ZipFile.CreateFromDirectory(manifestFolder, package);

            var settings = new XmlDocument();
            settings.LoadXml($"""
                <configuration><appSettings>
                  <add key="ProcessorFirmwareFolderPath" value="{Folder}" />
                  <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                  <add key="CrashOnMissingI18NStringKeys" value="false" />
                </appSettings></configuration>
                """);
            var coreConfiguration = (GulliverCoreConfiguration)GulliverCoreConfiguration.Instance;
            coreConfiguration.TestXmlDocument = settings;
            coreConfiguration.UseTestXmlDocument = true;
            FirmwareFileProvider.Instance.UploadFirmwareFile(package, true);
            coreConfiguration.UseTestXmlDocument = false;
            Assert.True(FirmwareFileProvider.Instance.IsDevicePackageUploaded, FirmwareFileProvider.Instance.ErrorMessage);
        }

        public void Dispose() => Directory.Delete(Folder, true);
    }

    // Job 9, device firmware: the firmware query of the upgrade wizard. Over an open LEAP connection the update
    // manager finds the device by its serial number, reads its firmware image (one content per location: the
    // device's own "CCX" and its external modules), the registered CCX provider decides which images to upgrade,
    // and the upload time is estimated from the device firmware package the user loaded (its manifest). The
    // upload and install (LeapDeviceUpdater) start from a ProcessorModelView, a WPF type: followed through the code.
    [Collection("Settings")]
    public class DeviceFirmwareQueryTests : IClassFixture<DevicePackageLoaded>, IDisposable
    {
        private const uint KeypadSerialNumber = 70999999;
        private readonly TlsLeapProcessor processor = new(LapProcessorOnLoopback.NewCertificate(), new LeapResponder("70123456", 1.23, 201));
        private readonly ProcessorLeapClient leapClient;
        private readonly FirmwareUpgradableKeypad keypad = new() { SerialNumber = KeypadSerialNumber, DeviceClassType = DeviceClass.HWQSKeypad };

        public DeviceFirmwareQueryTests(DevicePackageLoaded devicePackage)
        {
            new UnityContainer().Register();
            LeapDeviceUpdateManager.Instance.ResetProperties();
            processor.Responder.SetResource("/device", new
            {
                Devices = new[] { new { href = "/device/7", SerialNumber = KeypadSerialNumber, FirmwareImage = new { href = "/firmwareimage/7" } } },
            });
            processor.Responder.SetResource("/firmwareimage/7", new
            {
                FirmwareImage = new FirmwareImage
                {
                    href = "/firmwareimage/7",
                    Contents = new List<FirmwareContent>
                    {
                        new() { Type = "CCX", Boot = Image("001.002.000r000", "001.003.000r000"), OS = Image("003.010.002r000", "003.010.002r000") },
                        new() { Type = "SphereBot", Boot = Image("000.009.000r000", "000.009.000r000"), OS = Image("002.000.000r000", "002.001.000r000") },
                    },
                },
            });
            leapClient = new ProcessorLeapClient(IPAddress.Loopback, processor.Port, LapProcessorOnLoopback.NewCertificate(), (_, _, _, _) => true);
            Assert.True(leapClient.IsConnected, leapClient.SSLConnectionStatus.ToString());
        }

        private static DeviceFirmware Image(string installed, string offered) => new()
        {
            Firmware = new FirmwareVersion { DisplayName = installed },
            AvailableForUpload = new FirmwareVersion { DisplayName = offered },
        };

        [Fact]
        public void ReadsTheDeviceFirmwareFromTheProcessorAndMarksAndTimesTheImagesToUpgrade()
        {
            LeapDeviceUpdateManager.Instance.RefreshFirmwareVersion(keypad, leapClient);
            LeapDeviceUpdateManager.Instance.UpdateDeviceFirmwareStatus(keypad);

            Assert.Equal("/firmwareimage/7", keypad.FirmwareHref);
            Assert.Equal("001.002.000r000", keypad.FirmwareContent.Boot.Firmware.DisplayName);
            Assert.Equal(DeviceFirmwareUpgradeType.Boot, keypad.DeviceFirmwareUpgradeType);
            Assert.Equal(DeviceFirmwareUpgradeType.App, keypad.DeviceExternalFirmwareUpgradeType["SphereBot"]);
            Assert.Equal(DeviceFirmwareStatusEnum.FirmwareUpgradeNeeded, keypad.DeviceFirmwareStatus);
            // the package's times for the keypad's boot image and the module's app image; the keypad's app is current
            Assert.True(LeapDeviceUpdateManager.ManifestHasDeviceInfo(keypad));
            Assert.Equal(90 + 25, LeapDeviceUpdateManager.Instance.GetEstimatedTimeForUpload(keypad));
        }

        [Fact]
        public void AFirmwareImageTheProcessorRefusesLeavesTheDeviceWithoutFirmwareAndNothingToUpgrade()
        {
            LeapDeviceUpdateManager.Instance.RefreshFirmwareVersion(keypad, leapClient);
            Assert.NotNull(keypad.FirmwareContent);

            processor.Responder.MarkNextAnswerAsError("/firmwareimage/7", "503 Service Unavailable");
            LeapDeviceUpdateManager.Instance.RefreshFirmwareVersion(keypad, leapClient);
            // the query screen clears the upgrade type before each status update
            keypad.DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.None;
            LeapDeviceUpdateManager.Instance.UpdateDeviceFirmwareStatus(keypad);

            Assert.Null(keypad.FirmwareContent);
            Assert.Empty(keypad.ExternalFirmwareContent);
            Assert.Equal(DeviceFirmwareUpgradeType.None, keypad.DeviceFirmwareUpgradeType);
            // nothing to upload costs the upload command alone
            Assert.Equal(3, LeapDeviceUpdateManager.Instance.GetEstimatedTimeForUpload(keypad));
        }

        public void Dispose()
        {
            leapClient.Dispose();
            processor.Dispose();
        }
    }
}
