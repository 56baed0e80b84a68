/*
 * Blocks changing a button group's function template when that change conflicts with the sensors
 * or hardware attached to the group's parent device. The proposed value is compared with templates
 * fetched by the two stored ids. It rejects partitioning for a QSE enclosure device that already
 * drives switch legs on a stand-alone link. It rejects leaving partitioning while a PET sensor is
 * attached, unless IsAssignedToQuantumOrAthenaProc holds. It rejects leaving zone toggle while a
 * keypad-light sensor is attached.
 */
using System.Linq;


using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.Configuration;


    /// <summary>
    /// This rule is defined to verify Cannot Change Function Configuration on Device If Sensor Assigned
    /// </summary>
    internal class CannotChangeFuntionofDeviceIfSensorAssignedOnDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// user button group id for partitioning control station device
        /// </summary>
        private const uint StandAloneQSTemplateButtonGroupInfoIdForPartitioning = 70;

        /// <summary>
        /// user button group id for zone toggle control station device
        /// </summary>
        private const int StandAloneQSTemplateButtonGroupInfoIdForZoneToggle = 2;

        /// <summary>
        /// Uses the property-based base constructor, so the rule is evaluated on a property change
        /// rather than on a command.
        /// </summary>
        private CannotChangeFuntionofDeviceIfSensorAssignedOnDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            :
                base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotChangeFunctionOfDeviceOnSensorAssigned;
        }

        internal static CannotChangeFuntionofDeviceIfSensorAssignedOnDevice Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotChangeFuntionofDeviceIfSensorAssignedOnDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var retValue = true;
            // A null proposed value skips every check and passes.
            if (propertyValue != null)
            {
                // propertyValue is typed object, so == is a reference comparison and matches only
                // the same instance that Fetch returns.
                var stanAloneQSTemplateButtonGroupInfoForPartitioning = StandAloneQSTemplateButtonGroupInfo.Fetch(StandAloneQSTemplateButtonGroupInfoIdForPartitioning);
                // The target is taken to be a button group whose parent is the device being
                // configured.
                var device = (DomainDeviceBase)((ButtonGroup)target).BelridorParent;

                // Checked first, so switching to partitioning on such a device fails regardless of
                // which sensors are attached.
                if (propertyValue == stanAloneQSTemplateButtonGroupInfoForPartitioning && this.IsQSEIOAssignedOnStandAloneLink(device))
                {
                    retValue = false;
                }
                else if (this.IsSensorAssigned(device, SensorTypes.PET) && device.ObservableButtonGroups.Count > 0 && device.ObservableButtonGroups[0].StandAloneQSTemplateButtonGroupInfo == stanAloneQSTemplateButtonGroupInfoForPartitioning && propertyValue != stanAloneQSTemplateButtonGroupInfoForPartitioning)
                {
                    // Reached when a PET sensor is present, the device's first button group
                    // currently uses the partitioning template and the new value differs; only the
                    // first group is used to judge the current function.
                    retValue = false;

                    // In QS, Grafik Eye WC 3.0, after the PET is assigned, the device functionality may have
                    // been set to Partition. This is usually the result of assigning a running partition
                    // button to the device, since partition is its default functionality. Because of the PET
                    // assignment though it is not allowed to remain set to partition. But an exception to this
                    // is in the case of running the upgrade tool. If QSG WC has PET have zoned modes and zone
                    // controls. The WC could be set to partition in which case it is converted to the default.
                    // This excpetion is to allow the upgrade process to complete. 
                    var controlStationDevice = device as ControlStationDevice;
                    if (controlStationDevice != null && controlStationDevice.IsAssignedToQuantumOrAthenaProc())
                    {
                        retValue = true;
                    }
                }
                else if (this.IsSensorAssigned(device, SensorTypes.KeypadLight))
                {
                    // Fetched only when a keypad-light sensor is present; if the device's first
                    // button group is not on zone toggle, the change passes.
                    var standAloneQSTemplateButtonGroupInfoForZoneToggle = StandAloneQSTemplateButtonGroupInfo.Fetch(StandAloneQSTemplateButtonGroupInfoIdForZoneToggle);

                    if (device.ObservableButtonGroups.Count > 0 
                        && device.ObservableButtonGroups[0].StandAloneQSTemplateButtonGroupInfo == standAloneQSTemplateButtonGroupInfoForZoneToggle
                        && propertyValue != standAloneQSTemplateButtonGroupInfoForZoneToggle)
                    {
                        retValue = false;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Check for sensor type assigned on particular device 
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="assignedSensorType">Sensor Types</param> 
        /// <returns>Check for sensor assigned</returns>
        private bool IsSensorAssigned(DomainDeviceBase device, SensorTypes assignedSensorType)
        {
            // The bit test requires every bit of the requested type, so a sensor whose info
            // carries several types matches each of them, e.g. a combined value that includes the
            // PET bit counts as PET.
            return device.ObservableSensorConnections.Any(sensorConnection => sensorConnection.ObservableAssignedSensors.Any(sensorModelView => (sensorModelView.SensorInfo.SensorTypes & assignedSensorType) == assignedSensorType));
        }

        /// <summary>
        /// True only for a QSE enclosure device that has at least one switch leg controller with an
        /// assigned leg and a link to its communications master of the stand-alone type; a null
        /// device, enclosure info or link gives false.
        /// </summary>
        private bool IsQSEIOAssignedOnStandAloneLink(DomainDeviceBase device)
        {
            /*Scenario here that is being validated is that when a QSEIO being set up as modular with
             * SWAGS connected to it, user should not be allowed to switch back to partitioning*/

            /*NOTE: As, in this softwarewe assign QSE's LIP Controls on Device and not on the Link, there 
             * is no way for us to Know if any Device of the p-model Link is being assigned with Zones,
             * so for Standalone links with more than 1 Device we can Only check if QSE DevicesAreAssigned*/
            if (device != null && device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSE)
            {
                if (device.ObservableSwitchLegControllers.Where(slc => slc.AssignedSwitchLeg != null).Count() > 0 && device.LinkToCommunicationsMasterDevice != null)
                {
                    return device.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.StandAloneQS;
                }
            }
            return false;
        }
    }
}
