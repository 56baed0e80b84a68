/*
 * Blocks Quantum commands that would leave a sensor of certain wireless types assigned to more
 * than one wireless link. ValidateRule looks at the command's type and the target's type to work
 * out the link and the sensors involved. It then asks one of the CanSensorBeAssignedOnLink
 * overloads, which fail when the destination link is wireless and the sensor already sits on a
 * wireless link. A false result is what makes the base class reject the command with the error
 * code set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business Rule: Cannot Assign Sensor With Multiple Link Assingments To A Stand Alone Quantum Wired Device on Link
    /// </summary>
    internal class CannotAssignSensorWithMultipleAssociationsOnLink : PreValidationBusinessRuleBase
    {

        #region Private Constructors and static methods

        /// <summary>
        /// Private, so instances come only from Create; note that the base constructor takes the
        /// command type first, the reverse of this constructor's parameter order.
        /// </summary>
        private CannotAssignSensorWithMultipleAssociationsOnLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Reports the CannotAssignWirelessSensorOnLink code whenever ValidateRule returns
            // false.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignWirelessSensorOnLink;
        }

        public static CannotAssignSensorWithMultipleAssociationsOnLink Create(Type domainObjectType, Type commandType,
             I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignSensorWithMultipleAssociationsOnLink(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Method to validate the command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            // Other product types skip every check, so the rule always passes for them.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
            {
                DomainDeviceBase device = null;
                Link link = null;
                var sensorList = new List<Sensor>();
                // The mask holds several flags; a sensor is checked only when its SensorTypes
                // shares at least one flag with it, which is what the "& mask > 0" tests below
                // mean.
                var inCompatibleWirelessSensorTypes = InCompatibleWirelessSensorTypesForStandAloneQSLink();

                if (command is AssignItemCommand && target is Sensor)
                {
                    DeviceSensorAssociation dsa = ((AssignItemCommand)command).Child as DeviceSensorAssociation;
                    Sensor sensor = target as Sensor;
                    // Sensors with none of the masked types stay valid without looking at links.
                    if (dsa != null && sensor != null && (sensor.SensorInfo.SensorTypes & inCompatibleWirelessSensorTypes) > 0)
                    {
                        // The device that receives the association is its parent, and its link to
                        // the communications master is the destination being checked.
                        isValid = CanSensorBeAssignedOnDeviceOnQSLink((DomainDeviceBase)dsa.BelridorParent, sensor);
                    }
                }
                else if ((command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink) && target is LinkNode)
                {
                    // The device being placed is the parent of the link node, and the destination
                    // link is the second command parameter.
                    device = (DomainDeviceBase)((LinkNode)target).BelridorParent;
                    link = command.CommandParameters[1] as Link;
                    // These tokens fill placeholders in the error message with the current system
                    // name; only the device-on-link branches set them.
                    tokenReplacementValues = new object[] { DomainObjectUtilities.CurrentSystemName };
                    isValid = IsDeviceHasSensorWithMultipleAssociations(link, device, inCompatibleWirelessSensorTypes);
                }
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    var assignDevice = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    // The link comes from the device that owns the power supply output. If that
                    // device has no link to a communications master, isValid stays true.
                    link = (((PowerSupplyOutput)target).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                    if (link != null)
                    {
                        tokenReplacementValues = new object[] { DomainObjectUtilities.CurrentSystemName };
                        isValid = IsDeviceHasSensorWithMultipleAssociations(link, assignDevice.DeviceToMove, inCompatibleWirelessSensorTypes);
                    }
                }
                else if (command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
                {
                    var linkToMergeBack = command.CommandParameters[1] as Link;
                    var linkToMergeTo = command.CommandParameters[0] as Link;
                    // Parameter 0 is the link that survives and parameter 1 the link folded into
                    // it; the check only applies when the surviving link is wireless.
                    if (linkToMergeTo.LinkInfo.LinkType == LinkType.Wireless)
                    {
                        sensorList.AddRange(linkToMergeBack.GetAssignedSensorsOnLink(inCompatibleWirelessSensorTypes));
                        // A sensor fails if it is already on any wireless link, the link being
                        // merged back included. It also fails if the list returned for the
                        // merged-back link contains it twice. The Count inside Any makes this
                        // quadratic in the number of sensors.
                        if (sensorList.Any(sensor => (!CanSensorBeAssignedOnLink(linkToMergeTo, sensor)) || (sensorList.Count(s => s == sensor) > 1)))
                        {
                            isValid = false;
                        }
                    }
                }
                else if (command is MoveAssignmentsOnLinkCommand)
                {
                    var linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;
                    var linkToMoveAssignmentsOn = command.CommandParameters[0] as Link;
                    // Same parameter order as merging: 0 is the destination, 1 is the source.
                    if (linkToMoveAssignmentsOn.LinkInfo.LinkType == LinkType.Wireless)
                    {
                        sensorList.AddRange(linkToMoveAssignmentsFrom.GetAssignedSensorsOnLink(inCompatibleWirelessSensorTypes));
                        // Uses the overload that ignores the source link, since the assignments
                        // are leaving it. For example, a sensor on only the source wireless link
                        // passes, while one also on a third wireless link fails.
                        if (sensorList.Any(sensor => (!CanSensorBeAssignedOnLink(linkToMoveAssignmentsOn, linkToMoveAssignmentsFrom, sensor)) || (sensorList.Count(s => s == sensor) > 1)))
                        {
                            isValid = false;
                        }
                    }
                }
                else if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
                {
                    //Parameters: 0 is device to Assign, 1 is BelridorLink, 2 is sensor
                    device = (DomainDeviceBase)command.CommandParameters[0];
                    Sensor sensor = command.CommandParameters[2] as Sensor;
                    if ((sensor.SensorInfo.SensorTypes & inCompatibleWirelessSensorTypes) > 0)
                    {
                        isValid = CanSensorBeAssignedOnDeviceOnQSLink(device, sensor);
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Failing input: a device with no communications-master link yields null, which the
        /// overload below treats as allowed.
        /// </summary>
        private bool CanSensorBeAssignedOnDeviceOnQSLink(DomainDeviceBase device, Sensor sensor)
        {
            Link link = device.LinkToCommunicationsMasterDevice;
            return CanSensorBeAssignedOnLink(link, sensor);
        }

        /// <summary>
        /// Returns false only when the destination is a wireless link and the sensor's current
        /// links already include a wireless one. A null or non-wireless destination always passes.
        /// </summary>
        private bool CanSensorBeAssignedOnLink(Link link, Sensor sensor)
        {
            if (link != null && link.LinkInfo.LinkType == LinkType.Wireless)
            {
                if (sensor.GetLinksAssignedTo().Any(l => l.LinkInfo.LinkType == LinkType.Wireless))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as the two-argument overload, except that the link the assignments come from
        /// does not count as an existing wireless assignment.
        /// </summary>
        private bool CanSensorBeAssignedOnLink(Link linkToMoveAssignmentsOn, Link linkToMoveAssignmentsFrom, Sensor sensor)
        {
            if (linkToMoveAssignmentsOn != null && linkToMoveAssignmentsOn.LinkInfo.LinkType == LinkType.Wireless)
            {
                if (sensor.GetLinksAssignedTo().Any(l => l.LinkInfo.LinkType == LinkType.Wireless && l != linkToMoveAssignmentsFrom))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method to check for sensor assigments on system
        /// </summary>
        /// <param name="link"></param>
        /// <param name="device"></param>
        /// <param name="wirelessSensorTypes"></param>
        /// <returns></returns>
        private bool IsDeviceHasSensorWithMultipleAssociations(Link link, DomainDeviceBase device, SensorTypes wirelessSensorTypes)
        {
            // Processors are never checked and always pass.
            if (device.IsProcessor == false)
            {
                if (link.LinkInfo.LinkType == LinkType.Wireless)
                {
                    // Fails as soon as any of the device's sensors of the masked types is already
                    // on a wireless link, which would be a second wireless association once the
                    // device joins this one.
                    if (device.GetAssignedSensors(wirelessSensorTypes).Any(sensor => !CanSensorBeAssignedOnLink(link, sensor)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Combined with bitwise OR into one flags value, so a single AND above can test a sensor
        /// against all of these types at once.
        /// </summary>
        private SensorTypes InCompatibleWirelessSensorTypesForStandAloneQSLink()
        {
            return SensorTypes.Occupancy | SensorTypes.HighMountOccupancySensor |
                SensorTypes.WallPhototicSensor| SensorTypes.WallOccupancySensor |
                SensorTypes.HighISMOccupancySensor |SensorTypes.SolarISMSensor | SensorTypes.ISMRetrofitOccupancySensor;
        }
        
        #endregion Private Methods
    }
}
