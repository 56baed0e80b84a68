/*
 * Maps an enclosure device to the panel type shown in the PoE report, judged by its parent
 * enclosure's appearance and model info. The class also holds a process-wide processor system
 * count.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public static class PoEReportDataHelper
    {
        public static PoEDeviceType GetPoEDeviceType(EnclosureDevice enclosureDevice)
        {
            // None is returned when the device is null, its parent is not an Enclosure, or no rule
            // below matches.
            PoEDeviceType deviceType = PoEDeviceType.None;

            if (enclosureDevice != null)
            {
                var enclosure = enclosureDevice.BelridorParent as Enclosure;

                if (enclosure != null)
                {
                    // This is checked first, so a device of this type is CCX whatever its
                    // enclosure's appearance.
                    if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsClearConnectGateway())
                    {
                        deviceType = PoEDeviceType.CCX;
                    }
                    else if (enclosure.ModelAppearance is ModelAppearanceType.QuantumHubs.v1
                        || (enclosure.ModelInfo.IsAthenaDinRailPanel() && enclosureDevice.ModelInfo.EnclosureInfo?.EnclosureType == EnclosureType.N))
                    {
                        // For Athena DIN rail panels the enclosure type decides: N gives QP_1L and
                        // K gives QP_2L. A null EnclosureInfo matches neither.
                        deviceType = PoEDeviceType.QP_1L;
                    }
                    else if (enclosure.ModelAppearance is ModelAppearanceType.QuantumHubs.v2
                        || enclosure.ModelAppearance is ModelAppearanceType.QuantumHubs.v3
                        || (enclosure.ModelInfo.IsAthenaDinRailPanel() && enclosureDevice.ModelInfo.EnclosureInfo?.EnclosureType == EnclosureType.K))
                    {
                        deviceType = PoEDeviceType.QP_2L;
                    }
                    else if (enclosure.ModelAppearance is ModelAppearanceType.QuantumHubs.v10)
                    {
                        deviceType = PoEDeviceType.QP6;
                    }
                }
            }

            return deviceType;
        }

        /// <summary>
        /// Static, so one value is shared by every caller in the process.
        /// </summary>
        public static int ProcessorSystemCount { get; set; }
    }
}
