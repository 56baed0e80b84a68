/*
 * Checks edits that put occupancy or vacancy sensors on a communication link and refuses any edit
 * that would take a link past its MaximumNumberOfOccVacSensors. ValidateRule works out, for each
 * command kind, the target link and the sensors the edit would add. It then hands them to
 * Validate, which counts them against the link's limit. Some commands are checked in their own
 * branch: link merges sum the sensor counts of both links, and new or split links count the
 * sensors of a device set against a LinkInfo. A breach always throws PreValidationException
 * carrying the limit and the sensor type name, and never returns false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxOccVacSensorsCanBeAssignedOnLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create takes the domain object type first, and this constructor passes the two types to
        /// the base in command-then-domain order.
        /// </summary>
        private MaxOccVacSensorsCanBeAssignedOnLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code the base rule reports for this rule.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink;
        }

        internal static MaxOccVacSensorsCanBeAssignedOnLink Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxOccVacSensorsCanBeAssignedOnLink(domainObjectType, commandType, errorMessageStringKey);
        }
           
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // For product types that do not apply QS link rules, every command passes.
            if (!GulliverConfiguration.Instance.ProductType.ApplyQSLinkRules())
               return true;

            // Mask of the four occupancy and vacancy kinds that are counted, and the filter used
            // for every link and device sensor query below.
            SensorTypes maxRFOccVacSensorTypes = SensorTypes.RFOccupancy | SensorTypes.RFVacancy|SensorTypes.BilevelOccupancySensor | SensorTypes.BilevelVacancySensor;
            Link link = null;
            List<Sensor> sensorsToBeAssigned = new List<Sensor>();
            // Used only as the sensor type name in the error message tokens.
            SensorTypes OccupancySensor = SensorTypes.Occupancy;
            if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
            {
                // For these commands the parameter array holds the connection at index 1 and the
                // sensor or sensor group at index 2. Non-occ/vac sensors leave link null, so
                // Validate passes.
                SensorBase sensorBase = (SensorBase)((Object[])command.CommandParameters)[2];
                if (sensorBase.SensorTypes.IsOccVacSensor())
                {
                    link = ((SensorConnection)((Object[])command.CommandParameters)[1])
                    .CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                    sensorsToBeAssigned = GetSensorsFromSensorBase(sensorBase);
                }
            }
            else if (command is ReconnectSensorCommand)
            {
                ReconnectSensorCommand reconnectSensorCommand = command as ReconnectSensorCommand;
                // Reconnect commands return directly: the sensor only counts as added when it
                // moves to a connection on a different link that has no sensor yet.
                return IsReconnectionValid(OccupancySensor, (DomainDeviceBase)reconnectSensorCommand.SourceConnection.ConnectionOwner,
                    (DomainDeviceBase)reconnectSensorCommand.TargetConnection.ConnectionOwner,
                    reconnectSensorCommand.SensorToReconnect, 
                    reconnectSensorCommand.TargetConnection.GetAssignedSensors().FirstOrDefault(), maxRFOccVacSensorTypes);

            }
            else if (command is ReconnectDeviceSensorAssociationCommand)
            {
                ReconnectDeviceSensorAssociationCommand reconnectSensorCommand = command as ReconnectDeviceSensorAssociationCommand;
                return IsReconnectionValid(OccupancySensor,
                    (DomainDeviceBase)reconnectSensorCommand.SourceConnection.ConnectionOwner,
                    (DomainDeviceBase)reconnectSensorCommand.TargetConnection.ConnectionOwner,
                    reconnectSensorCommand.SensorToReconnect,
                    reconnectSensorCommand.TargetConnection.AssociatedSensor, maxRFOccVacSensorTypes);
            }
            else if (command is AssignItemCommand)
            {
                // Only applies when the assigned child is a device-sensor association and the
                // target is an occupancy or vacancy sensor; the sensor is counted against the
                // association's master device link.
                Sensor sensor = target as Sensor;
                if (sensor != null)
                {
                    AssignItemCommand assignItemCommand = command as AssignItemCommand;
                    DeviceSensorAssociation deviceSensorAssociation = assignItemCommand.Child as DeviceSensorAssociation;
                    if (deviceSensorAssociation != null && sensor.SensorInfo.SensorTypes.IsOccVacSensor())
                    {
                        link = deviceSensorAssociation.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                        sensorsToBeAssigned.Add(sensor);
                    }
                }
            }
            else if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                link = ((Object[])command.CommandParameters)[1] as Link;
                // On MyRoom or QS links, processors are skipped. For an enclosure target, the
                // sensors of every non-processor enclosure device are gathered. On CCA links only
                // wireless sensors count.
                if (link.LinkInfo.LinkType.IsMyRoomOrQSLink())
                {
                    LinkNode linkNode = target as LinkNode;
                    if(linkNode != null)
                    {
                        DomainDeviceBase domainDeviceBase = linkNode.BelridorParent as DomainDeviceBase;
                        if (!domainDeviceBase.IsProcessor)
                        {
                            sensorsToBeAssigned.AddRange(domainDeviceBase.GetAssignedSensors(maxRFOccVacSensorTypes));
                        }
                    }
                    else
                    {
                        Enclosure enclosure = target as Enclosure;
                        if (enclosure != null)
                        {
                            var enclosureDevices = enclosure.GetEnclosureDevices();
                            foreach (var enclosureDevice in enclosureDevices.Where(ed => !ed.IsProcessor))
                            {
                                sensorsToBeAssigned.AddRange(enclosureDevice.GetAssignedSensors(maxRFOccVacSensorTypes));
                            }
                        }
                    }
                }
                else if(link.LinkInfo.LinkType.IsCCALink())
                {
                    LinkNode linkNode = target as LinkNode;
                    if (linkNode != null)
                    {
                        DomainDeviceBase domainDeviceBase = linkNode.BelridorParent as DomainDeviceBase;
                        sensorsToBeAssigned.AddRange(domainDeviceBase.GetAssignedSensors(maxRFOccVacSensorTypes).Where(sensor => sensor.IsWirelessSensor()));
                    }
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                AssignAndReArrangeDevicesOnPowerSupplyOutput assignSwitchCommand = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                // The target must be a power supply output; the link is taken from its parent
                // device, and the moved device's sensors count only on MyRoom or QS links.
                link = ((DomainDeviceBase)((PowerSupplyOutput)target).BelridorParent).LinkToCommunicationsMasterDevice;
                if (link != null && link.LinkInfo.LinkType.IsMyRoomOrQSLink())
                    sensorsToBeAssigned.AddRange(assignSwitchCommand.DeviceToMove.GetAssignedSensors(maxRFOccVacSensorTypes));
            }
            else if (command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
            {
                // Index 0 is the link that receives the devices and index 1 is the source link. On
                // a HomeWorks Quantum target only wireless sensors are counted on both links.
                Link targetLink = ((Object[])command.CommandParameters)[0] as Link;
                if (targetLink.LinkInfo.LinkType.IsMyRoomOrQSLink() || targetLink.LinkInfo.LinkType.IsHomeWorksQuantumLink())
                {
                    Link sourceLink = ((Object[])command.CommandParameters)[1] as Link;
                    int sourceDeviceSensorCount = targetLink.LinkInfo.LinkType.IsHomeWorksQuantumLink() ? 
                        sourceLink.GetAssignedSensorsOnLink(maxRFOccVacSensorTypes, true).Count(sensor => sensor.IsWirelessSensor()) : 
                        sourceLink.GetAssignedSensorsOnLink(maxRFOccVacSensorTypes, true).Count;
                    
                    int targetLinkSensorsCount =  targetLink.LinkInfo.LinkType.IsHomeWorksQuantumLink() ?
                        targetLink.GetAssignedSensorsOnLink(maxRFOccVacSensorTypes, true).Count(sensor => sensor.IsWirelessSensor()) :
                        targetLink.GetAssignedSensorsOnLink(maxRFOccVacSensorTypes, true).Count;

                    // The counts are summed, not unioned. For example, with a limit of 40, a
                    // source count of 15 and a target count of 30 give 45, which throws. On any
                    // other link type the branch falls through to Validate with a null link, which
                    // passes.
                    if ((sourceDeviceSensorCount + targetLinkSensorsCount) > targetLink.MaximumNumberOfOccVacSensors)
                    {
                        throw new PreValidationException(I18NStringKey.RfOccupancySensorCapacityExceededOnQSOrMyRoom,
                       BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink,
                        new object[] { targetLink.MaximumNumberOfOccVacSensors, BelridorEnum.GetValueString(OccupancySensor) });
                    }
                    return true;
               }
            }
            else if(command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                // The new link does not exist yet, so its limit comes from the LinkInfo of its
                // link type.
                LinkInfo linkInfo = null;
                IEnumerable<DomainDeviceBase> devicesOnLink = null;
                if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                {
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.StandAloneQS);
                    devicesOnLink = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                }
                else
                {
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomLink);
                    devicesOnLink = ((AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                }
                
                // With no devices named, every device in the target's root area is counted against
                // the new link.
                if (devicesOnLink == null || devicesOnLink.Count() == 0)
                    devicesOnLink = ((IRootAreaParent)target).RootArea.GetAllDevices();

                if(!IsSensorsCountOnLinkIsValid(maxRFOccVacSensorTypes, linkInfo, devicesOnLink))
                    throw new PreValidationException(I18NStringKey.RfOccupancySensorCapacityExceededOnQSOrMyRoom,
                        BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink,
                        new object[] { linkInfo.MaximumNumberOfOccVacSensors, BelridorEnum.GetValueString(OccupancySensor) });
            }
            else if (command is SplitLinksCommand)
            {
                SplitLinksCommand splitLinksCommand = command as SplitLinksCommand;
                // Throws the capacity message both when the source link type cannot be split and
                // when the devices moved to the new link hold too many sensors.
                if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() ||
                        !IsSensorsCountOnLinkIsValid(maxRFOccVacSensorTypes, splitLinksCommand.TargetLinkInfo, splitLinksCommand.DevicesToUnassignFromSourceLink))
                {
                    throw new PreValidationException(I18NStringKey.RfOccupancySensorCapacityExceededOnQSOrMyRoom,
                        BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink,
                        new object[] { splitLinksCommand.TargetLinkInfo.MaximumNumberOfOccVacSensors, BelridorEnum.GetValueString(OccupancySensor) });
                }
            }
            else if (command is PasteCommand && target is TLink)
            {
                // Applies only to a pasted TLink whose communication link is a MyRoom link; that
                // link's current assigned count is compared with its limit.
                PasteCommand pasteCommand = command as PasteCommand;
                var domainObject = pasteCommand.Source as TLink;
                if (domainObject != null)
                {
                    var communicationLinkForTLink = domainObject.GetCommunicationLinkForTLink();
                    if (communicationLinkForTLink != null)
                    {
                        if (communicationLinkForTLink.LinkInfo.LinkType == LinkType.MyRoomLink &&
                                communicationLinkForTLink.NumberOfAssignedOccVacSensors > communicationLinkForTLink.MaximumNumberOfOccVacSensors)
                        {
                            throw new PreValidationException(I18NStringKey.RfOccupancySensorCapacityExceededOnQSOrMyRoom,
                            BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink,
                            new object[] { communicationLinkForTLink.MaximumNumberOfOccVacSensors, BelridorEnum.GetValueString(OccupancySensor) });
                        }
                    }
                }
            }
            else if (command is AssignWirelessSensorToRFLinkCommand)
            {
                AssignWirelessSensorToRFLinkCommand assignWirelessSensorToRFLinkCommand = command as AssignWirelessSensorToRFLinkCommand;

                // Only a control station device with an RF occupancy or vacancy sensor counts. The
                // link comes from parameter index 1.
                if (target is LinkNode)
                {
                    var node = target as LinkNode;
                    if (node != null)
                    {
                        ControlStationDevice deviceBase = node.BelridorParent as ControlStationDevice;
                        if (deviceBase != null && deviceBase.Sensor != null && deviceBase.Sensor.SensorTypes.IsRFOccVacSensorType())
                        {
                            sensorsToBeAssigned.Add(deviceBase.Sensor);
                            link = ((Object[])assignWirelessSensorToRFLinkCommand.CommandParameters)[1] as Link;
                        }
                    }
                }
            }
            // Every branch that did not return or throw ends here. If no link was set, Validate
            // passes.
            return Validate(link, sensorsToBeAssigned, maxRFOccVacSensorTypes, OccupancySensor);
        }

        /// <summary>
        /// Returns true without counting when both devices are on the same link, when the first
        /// sensor is missing or not occ/vac, or when the target connection already holds a sensor.
        /// A null target link also passes, through Validate.
        /// </summary>
        private bool IsReconnectionValid(SensorTypes OccupancySensor, DomainDeviceBase firstDevice, DomainDeviceBase seconDevice,
            SensorBase firstSensor, SensorBase secondSensor, SensorTypes occVacSensorTypes)
        {
            List<Sensor> sensorsToBeAssigned = new List<Sensor>();
            bool validate = true;
            bool isDeviceMoved = true;
            Link deviceLink = seconDevice.LinkToCommunicationsMasterDevice;
            if (deviceLink != null)
            {
                Link prevDeviceLink = firstDevice.LinkToCommunicationsMasterDevice;
                if (prevDeviceLink != null && deviceLink == prevDeviceLink)
                {
                    isDeviceMoved = false;
                }
            }

            if (isDeviceMoved && firstSensor != null && secondSensor == null && firstSensor.SensorTypes.IsOccVacSensor())
            {
                sensorsToBeAssigned = GetSensorsFromSensorBase(firstSensor);
                validate = Validate(deviceLink, sensorsToBeAssigned, occVacSensorTypes, OccupancySensor);
            }
            return validate;
        }

        /// <summary>
        /// Wireless links pass unless they are CCA links. Union removes sensors already on the
        /// link, so reassigning one is not counted twice. For example, with a limit of 10 and 9
        /// assigned, adding two sensors of which one is already on the link gives 10 and passes. On
        /// CCA links only wireless sensors already on the link are counted.
        /// </summary>
        private bool Validate(Link link, List<Sensor> sensorsToBeAssigned, SensorTypes occVacSensorTypes, SensorTypes OccupancySensor)
        {
            if (link != null)
            {
                if (!(link.LinkInfo.LinkType.IsWirelessLinkConnection() && !link.LinkInfo.LinkType.IsCCALink()))
                {
                    ReadOnlyCollection<Sensor> assignedSensors = link.GetAssignedSensorsOnLink(occVacSensorTypes, true);
                    int sensorsCount = link.LinkInfo.LinkType.IsCCALink() ?
                        assignedSensors.Where(sensor => sensor.IsWirelessSensor()).Union(sensorsToBeAssigned).Count() :
                        assignedSensors.Union(sensorsToBeAssigned).Count(); 
                    if (sensorsCount > link.MaximumNumberOfOccVacSensors)
                    {
                        throw new PreValidationException(I18NStringKey.RfOccupancySensorCapacityExceededOnQSOrMyRoom,
                        BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnLink,
                        new object[] { link.MaximumNumberOfOccVacSensors, BelridorEnum.GetValueString(OccupancySensor) });
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expands a sensor group into its child sensors. A single sensor or Caseta sensor gives a
        /// one-item list, and any other object type gives an empty list, which adds nothing to a
        /// count.
        /// </summary>
        private List<Sensor> GetSensorsFromSensorBase(SensorBase sensorBase)
        {
            List<Sensor> sensorsToAssigned = new List<Sensor>();
            switch (sensorBase.ObjectType)
            {
                case ObjectType.Sensor:
                    Sensor sensor = sensorBase as Sensor;
                    sensorsToAssigned.Add(sensor);
                    break;
                case ObjectType.SensorGroup:
                    var childSensors = ((SensorGroup)sensorBase).GetChildSensors();
                    foreach (Sensor childSensor in childSensors)
                    {
                        sensorsToAssigned.Add(childSensor);
                    }
                    break;
                case ObjectType.CasetaSensor:
                    Sensor casetaSensor = (Sensor)sensorBase;
                    sensorsToAssigned.Add(casetaSensor);
                    break;
            }

            return sensorsToAssigned;
        }

        /// <summary>
        /// Only devices that already have a link node to a communications master are counted.
        /// Distinct stops a sensor shared by several devices from being counted twice. The check
        /// fails only when the count exceeds the limit, so reaching it exactly passes.
        /// </summary>
        private bool IsSensorsCountOnLinkIsValid(SensorTypes occVacSensorTypes, LinkInfo linkInfo, IEnumerable<ILinkAssignable> devices)
        {
            var sensorsCount = devices.Where(d=>d.LinkNodeToCommunicationsMasterDevice != null)
                  .OfType<DomainDeviceBase>().SelectMany(d => d.GetAssignedSensors(occVacSensorTypes)).Distinct().Count();

            if (sensorsCount > linkInfo.MaximumNumberOfOccVacSensors)
                return false;
            
            return true;
        }
    }
}
