/*
 * Decides, from a model's enclosure, enclosure-device and control-station info, whether the floor
 * plan shows a radio coverage range for a device, and whether that range is bordered in the link
 * colour.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Extension methods for ModelInfo specific to FloorPlan drawing.
    /// </summary>
    public static class ModelInfoExtensionsForFloorPlan
    {
        /// <summary>
        /// Checks if the RF range is applicable for a given model.
        /// </summary>
        public static bool IsRFRangeApplicableForDevice(this ModelInfo modelInfo)
        {
            // True for an LPS enclosure, for one of the listed enclosure-device kinds, or for a
            // DaliHub or LocalcaseXgp control station. Null enclosure or control-station info
            // simply makes that branch false.
            return modelInfo.EnclosureInfo?.EnclosureType == EnclosureType.LPS
                || (modelInfo.EnclosureDeviceInfo != null
                    && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LinkBridge
                        || modelInfo.IsLimelightGateway()
                        || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LimelightDigitalTransmitter
                        || modelInfo.IsClearConnectTypeXHub()
                        || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HomeworksQSLABridge
                        || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HomeworksQSPortForwarder
                        || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RadioDataInterface))
                || modelInfo.ControlStationDeviceInfo?.DeviceClassType == DeviceClassTypes.DaliHub
                || modelInfo.ControlStationDeviceInfo?.DeviceClassType == DeviceClassTypes.LocalcaseXgp;
        }

        /// <summary>
        /// Checks if a model has link color as border for coverage range.
        /// </summary>
        public static bool HasLinkColorAsBorderForCoverageRange(this ModelInfo modelInfo)
        {
            // A model can pass this check without passing IsRFRangeApplicableForDevice, because
            // IsOblaniaHub is not tested there.
            return modelInfo.IsLimelightGateway() || modelInfo.IsOblaniaHub() || modelInfo.IsClearConnectTypeXHub();
        }
    }
}
