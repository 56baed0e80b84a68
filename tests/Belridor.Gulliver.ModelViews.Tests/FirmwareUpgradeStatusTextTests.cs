/*
 * Builds two FirmwareUpgradableKeypad values marked for an App upgrade and asks
 * ProcBasedCcxFirmwareInfoProvider for the status text of each. The first has a Boot image with
 * nothing offered for upload. The second has an external module whose Boot image has no installed
 * version. The class fixtures set the firmware folder and configured-folder settings before the
 * tests run, and the "Settings" collection keeps this class from running in parallel with other
 * classes in that collection.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// The firmware status text of a CCX device that needs an upgrade is built even when one of its images
    /// has nothing offered for upload, or an external module's image has no installed firmware.
    /// </summary>
    [Collection("Settings")]
    public class FirmwareUpgradeStatusTextTests : IClassFixture<FirmwareFolder>, IClassFixture<ConfiguredFolder>
    {
        /// <summary>
        /// The parameters are unused. Asking for them makes xUnit build both fixtures before any
        /// test in this class runs.
        /// </summary>
        public FirmwareUpgradeStatusTextTests(FirmwareFolder firmwareFolder, ConfiguredFolder configured) { }

        /// <summary>
        /// A null installed or offered version leaves Firmware or AvailableForUpload null, and
        /// those are the two cases under test.
        /// </summary>
        private static DeviceFirmware Image(string installed, string offered) => new()
        {
            Firmware = installed is null ? null : new FirmwareVersion { DisplayName = installed },
            AvailableForUpload = offered is null ? null : new FirmwareVersion { DisplayName = offered }
        };

        [Fact]
        public void TheStatusTextIsBuiltBesideAnImageWithoutAnOfferOrAnInstalledVersion()
        {
            var provider = new ProcBasedCcxFirmwareInfoProvider();
            var noBootOffer = new FirmwareUpgradableKeypad
            {
                DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.App,
                FirmwareContent = new FirmwareContent { Boot = Image("001.002.000r000", null), OS = Image("003.010.002r000", "003.011.000r000") }
            };
            var moduleWithoutFirmware = new FirmwareUpgradableKeypad
            {
                DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.App,
                FirmwareContent = new FirmwareContent { Boot = Image("001.002.000r000", "001.002.000r000"), OS = Image("003.010.002r000", "003.011.000r000") },
                ExternalFirmwareContent = new List<FirmwareContent> { new() { Type = "SphereBot", Boot = Image(null, "000.009.000r000") } }
            };

            // The string passed to Contains is the offered OS version. The text must be built
            // without throwing and must name that offer.
            Assert.Contains("003.011.000r000", provider.GetFirmwareStatusDisplayString(noBootOffer));
            Assert.Contains("003.011.000r000", provider.GetFirmwareStatusDisplayString(moduleWithoutFirmware));
        }
    }
}
