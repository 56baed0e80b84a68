/*
 * Sets the upgrade type to processor firmware, limits the upload dialog to its own filter, and
 * never asks the provider to accept device packages.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.UIFramework.WpfCore;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>Handle all the processor firmware file download and upload.</summary>
    public class ProcessorFirmwareSelectionViewModel : FirmwareSelectionViewModelBase
    {
        #region Constants
        /// <summary> Gets the processor firmware file filter.</summary>
        internal const string FirmwareFileFilter = "Belridor Firmware File|belridor_firmware";
        #endregion

        #region ViewModelBase Overrides
        /// <summary>
        /// Initializes the view model data. Resets all data to default.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Set after base initialization; the setter notifies only if the type changes.
            FirmwareUpgradeType = FirmwareUpgradeType.ProcessorFirmwareUpgrade;
        }
        #endregion
        #region protected Functions
        /// <summary>
        /// Get firmware file filter.
        /// </summary>
        internal override string GetFirmwareFileFilter()
        {
            return FirmwareFileFilter;
        }
        /// <summary>This checks whether device package file upload is supported. </summary>
        /// <value>It is false for processor firmware upgrade.</value>
        internal override bool IsDevicePackageUploadSupported()
        {
            // Always false, so every processor upload calls UploadFirmwareFile with false.
            return false;
        }
        #endregion
    }
}
