using System;
using System.IO;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>The firmware folder setting the firmware package provider reads once; the folder holds no package yet.</summary>
    public sealed class FirmwareFolder : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("modelviews-firmware").FullName;

        public FirmwareFolder()
        {
            var settings = new XmlDocument();
            settings.LoadXml($"<configuration><appSettings><add key=\"ProcessorFirmwareFolderPath\" value=\"{Folder}\" /></appSettings></configuration>");
            var coreConfiguration = (GulliverCoreConfiguration)GulliverCoreConfiguration.Instance;
            coreConfiguration.TestXmlDocument = settings;
            coreConfiguration.UseTestXmlDocument = true;
            Assert.NotNull(FirmwareFileProvider.Instance);
            coreConfiguration.UseTestXmlDocument = false;
        }

        public void Dispose() => Directory.Delete(Folder, true);
    }

    // Job 9, device firmware: which images of a device the firmware upgrade sends, from the versions the
    // processor reports for the device (its installed firmware and the one it holds for upload). The
    // upgrade itself (LeapDeviceUpdateManager, LeapDeviceUpdater) starts from a ProcessorModelView, a WPF
    // type that doesn't load here: followed through the code.
    [Collection("Settings")]
    public class DeviceFirmwareStatusTests : IClassFixture<FirmwareFolder>
    {
        public DeviceFirmwareStatusTests(FirmwareFolder firmwareFolder) { }

        private static DeviceFirmware Image(string installed, string offered) => new DeviceFirmware
        {
            Firmware = new FirmwareVersion { DisplayName = installed },
            AvailableForUpload = offered is null ? null : new FirmwareVersion { DisplayName = offered }
        };

        [Fact]
        public void OnlyTheImagesWhoseOfferIsNewerAreUpgraded()
        {
            var bootBehind = new FirmwareContent { OS = Image("003.010.002r000", "003.010.002r000"), Boot = Image("001.002.000r000", "001.003.000r000") };
            var bothBehind = new FirmwareContent { OS = Image("003.010.002r000", "003.011.000r000"), Boot = Image("001.002.000r000", "001.003.000r000") };

            Assert.Equal(DeviceFirmwareUpgradeType.Boot, bootBehind.GetUpgradeType());
            Assert.Equal(DeviceFirmwareUpgradeType.All, bothBehind.GetUpgradeType());
        }

        [Fact]
        public void AnOlderOfferOrAMissingVersionUpgradesNothing()
        {
            var newerInstalled = new FirmwareContent { OS = Image("003.011.000r000", "003.010.002r000"), Boot = Image("001.003.000r000", null) };

            Assert.Equal(DeviceFirmwareUpgradeType.None, newerInstalled.GetUpgradeType());
            Assert.False(CcxDeviceFirmwareInfoHelper.CanUpgrade(null, "001.003.000r000"));
        }
    }
}
