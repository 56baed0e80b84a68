/*
 * Decides which auto firmware upgrade mode applies to processors and to CCX devices. Each public
 * method gathers three inputs and passes them to one shared resolver: its own auto-upgrade switch,
 * whether the project holds a processor that passes IsMyRoomXCProcessorAvailable, and a feature
 * flag of its own. The resolver returns Disabled when the switch is off. It returns
 * RentableSpaceStateBased when such a processor exists and the flag is on, and Scheduled
 * otherwise. The CCX path reads the project from Project.Instance instead of taking it as an
 * argument.
 */
using System.Linq;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class AutoFirmwareUpgradeTypeGenerator
    {
        public static AutoFirmwareUpgradeConfigurationType GetAutoFirmwareUpgradeConfigurationTypeForProc(Project project)
        {
            bool isAutoUpgradeEnabled = project.IsProcessorAutoFirmwareUpgradeEnabled;
            bool hasMyRoomXCProcessor = IsMyRoomXCProcessorAvailable(project);
            FeatureFlagType featureFlag = FeatureFlagType.RentableSpaceOccupancyStateBasedAutoFirmwareUpdate;
            
            return ResolveAutoFirmwareUpgradeConfigurationType(isAutoUpgradeEnabled, hasMyRoomXCProcessor, featureFlag);
        }

        /// <summary>
        /// The enabled switch comes from the device schedule, but the processor check still reads
        /// the whole project singleton, and the MRXC variant of the flag gates the state-based
        /// mode.
        /// </summary>
        public static AutoFirmwareUpgradeConfigurationType GetAutoFirmwareUpgradeConfigurationTypeForCCXDevice(DeviceFirmwareUpdateSchedule deviceFirmwareUpdateSchedule)
        {
            Project project = Project.Instance;
            bool isAutoUpgradeEnabled = deviceFirmwareUpdateSchedule.IsCCXDeviceAutoFirmwareUpgradeEnabled;
            bool hasMyRoomXCProcessor = IsMyRoomXCProcessorAvailable(project);
            FeatureFlagType featureFlag = FeatureFlagType.RentableSpaceOccupancyStateBasedAutoFirmwareUpdateForMRXC;

            return ResolveAutoFirmwareUpgradeConfigurationType(isAutoUpgradeEnabled, hasMyRoomXCProcessor, featureFlag);
        }

        private static AutoFirmwareUpgradeConfigurationType ResolveAutoFirmwareUpgradeConfigurationType(bool isAutoUpgradeEnabled, bool hasMyRoomXCProcessor, FeatureFlagType featureFlag)
        {
            if (!isAutoUpgradeEnabled)
            {
                return AutoFirmwareUpgradeConfigurationType.Disabled;
            }

            // Because && short-circuits, the feature flag is queried only when a matching
            // processor was found.
            if (hasMyRoomXCProcessor && featureFlag.IsFeatureFlagEnabled())
            {
                return AutoFirmwareUpgradeConfigurationType.RentableSpaceStateBased;
            }

            return AutoFirmwareUpgradeConfigurationType.Scheduled;
        }
        /// <summary>
        /// A processor counts when its enclosure is Janus2MyRoomXC, or when it is Janus100 and its
        /// device class passes IsJanusProcessorMyRoomXC. Any stops at the first match, and a
        /// project with no processors gives false.
        /// </summary>
        private static bool IsMyRoomXCProcessorAvailable(Project project)
        {
            return project.GetRootArea().GetAllProcessors().Any(proc =>
                proc.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.Janus2MyRoomXC ||
                (proc.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.Janus100 && proc.DeviceClassType.IsJanusProcessorMyRoomXC())
            );
        }
    }
}
