/*
 * Decides whether a wall-station device counts toward the bill of materials. It has one test for
 * inclusion and a stricter one for whether the device gets its own line item, and both rest on
 * ReportUtilities checks.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using DomainObjects;
    using DomainObjects.Reports;
    using InfoObjects.ModelInfo;
    public class ControlStationDeviceDataFilter : IControlStationDeviceDataFilter
    {
        /// <summary>
        /// Virtual so a subclass can change the rule. True only when both ReportUtilities checks
        /// pass, and the second is skipped when the first fails.
        /// </summary>
        public virtual bool IsIncluded(ControlStationDevice controlStationDevice)
        {
            return ReportUtilities.CanAddLegacyDevice(controlStationDevice.ModelInfo) && ReportUtilities.IsDeviceValidForBOM(controlStationDevice);
        }

        /// <summary>
        /// A device with an attached sensor needs a device type valid for the BOM, while one
        /// without a sensor skips that test. The first device (SortOrder 1) of a gang with a QS
        /// slider never gets a line item.
        /// </summary>
        public bool CanAddDeviceLineItem(ControlStationDevice controlStationDevice)
        {
            if (!controlStationDevice.ModelInfo.IsModelVirtual && (null == controlStationDevice.Sensor || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsValidForBom()) &&
                !ReportUtilities.IsDeviceAddedInDifferentCategory(controlStationDevice.ModelInfo) && ReportUtilities.CanAddDevice(controlStationDevice) &&
                !(controlStationDevice.IsGangedWithQSSlider && controlStationDevice.SortOrder == 1))
            {
                return true;
            }
            return false;
        }
    }
}
