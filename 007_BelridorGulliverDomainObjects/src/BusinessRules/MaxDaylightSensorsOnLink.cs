/*
 * Decides whether a design command would leave a link with more daylight or light-level (photo)
 * sensors than the link allows. ValidateRule first works out, per command type, which link is
 * affected and which sensors it would gain. A shared final step then merges those with the sensors
 * already on the link and compares the count to the link's maximum. Merge, new-standalone-link and
 * split commands are judged inside their own branches instead, either by throwing at once or by
 * returning false through IsDaylightSensorsCountOnLinkValid. On CCA links only wireless sensors
 * are counted, and the whole rule passes when the product type does not apply QS link rules.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.DomainObjects.Interfaces;



namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Makes sure that each link does not have wired Daylight sensor and light level sensor assigned to it more 
    /// than maximum number of sensors allowed per link.  
    /// Enforces this business rule during following situations:
    ///      - adding per link maximum number of daylight sensors that are already assigned to a link.
    ///      - assigning a light level sensor because of its affect on more than one sensors.
    ///      - assigning Micro S sensors to link.
    ///      - assigning sensor to HomeWorks QS link.
    ///      - assigning sensor to standalone HomeWorks QS link.
    ///      - assigning sensor to NWK link.
    ///      - assigning sensor to multiple links.
    ///      - copy-paste devices to multiple links. 
    /// </summary>
    internal class MaxDaylightSensorsOnLink : PreValidationBusinessRuleBase
    {
        private MaxDaylightSensorsOnLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code used by the exceptions this rule throws with
            // this.businessRulesErrorCodeEnum; the over-limit exceptions pass the same code
            // explicitly.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TooManyDaylightSensorsOnLinkError;
        }

        #region Public static methods

        /// <summary>
        /// Creates new instance of the <see cref="MaxDaylightSensorsOnLink"/> rule.
        /// </summary>
        /// <param name="commandType">Command type the rule will be validated.</param>
        /// <param name="domainObjectType">A Belridor domain object type this rule belongs to.</param>
        /// <param name="errorMessageStringKey">An error message string key to use when this rule is broken.</param>
        /// <returns>New instance of <see cref="MaxDaylightSensorsOnLink"/> rule.</returns>
        public static MaxDaylightSensorsOnLink Create(Type commandType,
                                                      Type domainObjectType,
                                                      I18NStringKey errorMessageStringKey)
        {
            return new MaxDaylightSensorsOnLink(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Products that do not apply QS link rules pass here, before any command parameter is
            // cast.
            if (!GulliverConfiguration.Instance.ProductType.ApplyQSLinkRules())
            {
                return true;
            }

            // sensorList collects the sensors the command would add, and link is where they land.
            // A branch that sets neither leaves the final check with nothing to do, so the rule
            // passes.
            List<Sensor> sensorList = new List<Sensor>();
            Link link = null;
            // Filter matching both daylight and light-level sensor types. It is reused by every
            // sensor query below so that all counts cover the same set.
            var lightLevelAndOrDayLightSensorTypeFilter = SensorTypesExtensionMethods.GetPhotoSensorTypes();

            //
            // Figure out associated link. This rule is not attached to any specific type of domain object or command.
            // Managing various paths to daylight sensors and sensor assignment is quite complicated. Brace yourself.
            //
            bool isAssignSensorCommand = command is AssignSensorCommand;
            if (isAssignSensorCommand ||
                command is AssignWirelessSensorToDeviceCommand)
            {
                // Both assign commands carry the sensor at parameter index 2 and the sensor
                // connection at index 1. Non-photo sensors fall through with link still null, so
                // they are never validated.
                Sensor sensorToValidate = command.CommandParameters[2] as Sensor;
                //
                // Assignment of daylight sensors and light level sensors to a link.
                //
                if (sensorToValidate != null && sensorToValidate.SensorTypes.IsPhotoSensor())
                {
                    // The target link is reached through the connection's communications master
                    // device, not through the sensor.
                    link = ((SensorConnection)command.CommandParameters[1]).CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                    switch (sensorToValidate.ObjectType)
                    {
                        case ObjectType.Sensor:
                            {
                                sensorList.Add(sensorToValidate);
                                break;
                            }
                        case ObjectType.SensorGroup:
                            {
                                // A group is never counted itself; each of its child sensors is.
                                // For example, a group with three child daylight sensors adds
                                // three to the total.
                                var sensorGroup = command.CommandParameters[2] as SensorGroup;
                                if (sensorGroup != null)
                                {
                                    foreach (Sensor sensor in sensorGroup.GetChildSensors())
                                    {
                                        sensorList.Add(sensor);
                                    }
                                }
                                break;
                            }
                        // A Micro S sensor counts as one sensor, the same as an individual sensor.
                        case ObjectType.MicroSBasic:
                            {
                                sensorList.Add(sensorToValidate);
                                break;
                            }
                    }
                }
            }
            else if (command is AssignWirelessSensorToRFLinkCommand)
            {
                var assignWirelessSensorToRFLinkCommand = command as AssignWirelessSensorToRFLinkCommand;
                // The target must be the link node of a control station device. Only that
                // station's own RF daylight sensor is counted, on the link at parameter index 1.
                var linkNode = target as LinkNode;
                if (linkNode != null)
                {
                    var controlStationDevice = linkNode.BelridorParent as ControlStationDevice;
                    if (controlStationDevice != null)
                    {
                        // New RaF/Echo Control Station with RF Daylight Sensor.
                        Sensor sensor = controlStationDevice.Sensor;
                        if (sensor != null && sensor.SensorTypes.IsRFDayLightSensor())
                        {
                            sensorList.Add(sensor);
                            link = assignWirelessSensorToRFLinkCommand.CommandParameters[1] as Link;
                        }
                    }
                }
            }
            else if (command is AssignItemCommand)
            {
                // Here the target is the sensor itself. The command's child must be a
                // DeviceSensorAssociation, whose parent device supplies the link.
                var sensorToValidate = target as Sensor;
                //
                // Assignment of wired daylight sensors to a device ( Kive, RaF).
                //
                if (sensorToValidate != null && sensorToValidate.SensorInfo.SensorTypes.IsPhotoSensor())
                {
                    var deviceSensorAssociation = ((AssignItemCommand)command).Child as DeviceSensorAssociation;
                    if (deviceSensorAssociation != null)
                    {
                        link = deviceSensorAssociation.BelridorParent.As<DomainDeviceBase>().LinkToCommunicationsMasterDevice;
                        sensorList.Add(sensorToValidate);
                    }
                }
            }
            //
            // Changing modelinfo and link type or assigning daylight sensor to a link affects various 
            // situations such as merging, moving a device, adding a device to a enclosure etc.
            //
            else if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                // Parameter index 1 is the destination link, and its type decides which sensors
                // come along with the target.
                link = (Link)command.CommandParameters[1];

                //Assigning to HomeWorks QS Link
                if (link.LinkInfo.LinkType == LinkType.HomeworksQS || link.LinkInfo.LinkType == LinkType.MyRoomPrime)
                {
                    LinkNode linkNode = target as LinkNode;
                    if (linkNode != null)
                    {
                        DomainDeviceBase device = (DomainDeviceBase)linkNode.BelridorParent;
                        // Processors are skipped. A non-processor device brings every photo sensor
                        // already assigned to it onto the new link.
                        if(!device.IsProcessor)
                        {                 
                            sensorList.AddRange(device.GetAssignedSensors(lightLevelAndOrDayLightSensorTypeFilter));
                        }
                    }
                    else
                    {
                        Enclosure enclosure = target as Enclosure;
                        if (enclosure != null)
                        {
                            // An enclosure contributes the assigned photo sensors of all its
                            // non-processor devices.
                            foreach (EnclosureDevice ed in enclosure.GetEnclosureDevices().Where(ed => !ed.IsProcessor))
                            {
                                sensorList.AddRange(ed.GetAssignedSensors(lightLevelAndOrDayLightSensorTypeFilter));
                            }
                        }
                    }
                }
                // Assigning To NWK Link or CCA Wireless Eclipse Link 
                else if (link.LinkInfo.LinkType.IsCCALink())
                {
                    LinkNode linkNode = target as LinkNode;
                    if (linkNode != null)
                    {
                        DomainDeviceBase device = (DomainDeviceBase)linkNode.BelridorParent;
                        // On CCA links only wireless sensors count, matching the filtering in the
                        // final check.
                        sensorList.AddRange(device.GetAssignedSensors(lightLevelAndOrDayLightSensorTypeFilter).Where(sensor => sensor.IsWirelessSensor()));
                    }
                }
            }
            //
            // Re-arranging devices on a power supply output.
            // 
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                var arrangeCommand = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                // The target is cast to PowerSupplyOutput and its parent's link is used. Only the
                // sensors of the device being moved are added, and only when that link is
                // HomeWorks QS or MyRoomPrime.
                link = ((PowerSupplyOutput)target).BelridorParent.As<DomainDeviceBase>().LinkToCommunicationsMasterDevice;

                if (link != null && (link.LinkInfo.LinkType == LinkType.HomeworksQS || link.LinkInfo.LinkType == LinkType.MyRoomPrime))
                {
                    sensorList.AddRange(arrangeCommand.DeviceToMove.GetAssignedSensors(lightLevelAndOrDayLightSensorTypeFilter));
                }
            }
            //
            // Merging, link copying, device added to a link ( without re-arrange ) 
            //
            else if (command is MoveAssignmentsOnLinkCommand ||
                     command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
            {
                // Index 0 is the link that survives and index 1 is the link merged into it. This
                // branch leaves link null and settles the outcome here.
                Link linkToPreserve = (Link)command.CommandParameters[0];
                //
                // Adding to a HomeWorks QS link or NWK Link or CCA Wireless Link
                //
                if (linkToPreserve.LinkInfo.LinkType == LinkType.HomeworksQS ||
                    linkToPreserve.LinkInfo.LinkType == LinkType.MyRoomPrime ||
                    linkToPreserve.LinkInfo.LinkType.IsCCALink())
                {
                    var linkToMove = (Link)command.CommandParameters[1];
                    // Despite its name, this counts the photo sensors on the link being moved
                    // (index 1), keeping only wireless ones when the surviving link is CCA.
                    var countOfDaylightSensorsAssignedToPreservedLink = linkToPreserve.LinkInfo.LinkType.IsCCALink() ?
                        linkToMove.GetAssignedSensorsOnLink(lightLevelAndOrDayLightSensorTypeFilter, true).Count(sensor => sensor.IsWirelessSensor()) : linkToMove.GetAssignedSensorsOnLink(lightLevelAndOrDayLightSensorTypeFilter, true).Count;
                    // Despite its name, this counts the photo sensors already on the surviving
                    // link, filtered the same way as above.
                    var numberOfDeviceSensorsOnLinkToMove = linkToPreserve.LinkInfo.LinkType.IsCCALink() ?
                        linkToPreserve.GetAssignedSensorsOnLink(lightLevelAndOrDayLightSensorTypeFilter, true).Count(sensor => sensor.IsWirelessSensor()) : linkToPreserve.GetAssignedSensorsOnLink(lightLevelAndOrDayLightSensorTypeFilter, true).Count;

                    // A surviving link that allows no sensors gets the merge-specific message
                    // before any count comparison is made.
                    if (countOfDaylightSensorsAssignedToPreservedLink > 0 &&
                        linkToPreserve.MaximumNumberOfDaylightSensors == 0)
                    {
                        throw new PreValidationException(I18NStringKey.BRSensorCountOnMergeLinkErrorMessage,
                                                         this.businessRulesErrorCodeEnum);
                    }

                    // For example, with a maximum of 4, two sensors on the moved link and three on
                    // the surviving link give 5 > 4, so this throws. The message arguments are the
                    // maximum and a localized caption.
                    if (countOfDaylightSensorsAssignedToPreservedLink +
                        numberOfDeviceSensorsOnLinkToMove > linkToPreserve.MaximumNumberOfDaylightSensors)
                    {
                        throw new PreValidationException(I18NStringKey.MessageBoxBoundaryMaxLinkNodeSensorCountExceedsSensorLimit,
                                                         BusinessRulesErrorCodeEnum.TooManyDaylightSensorsOnLinkError,
                                                         new object[] { linkToPreserve.MaximumNumberOfDaylightSensors, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SimpleLightsUserInterfaceCaption, null) });
                    }
                }
            }
            //
            // Create new QS link ( standalone ).
            //
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                // The new link does not exist yet, so its limits come from the link info looked up
                // by link type.
                LinkInfo newLinkInfo = null;
                IEnumerable<DomainDeviceBase> devices = null;

                if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                {
                    newLinkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.HomeworksQS);
                    devices = (command as AddNewStandaloneQSLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                }
                else
                {
                    newLinkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                    devices = (command as AddNewMyRoomPrimeLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                }

                // When the command names no devices, every device under the target's root area is
                // assumed to go onto the new link. This path requires the target to implement
                // IRootAreaParent.
                if (devices == null || devices.Count() == 0)
                {
                    devices = ((IRootAreaParent)target).RootArea.GetAllDevices();
                }
                // Failure here is reported by returning false rather than by throwing.
                if (!IsDaylightSensorsCountOnLinkValid(lightLevelAndOrDayLightSensorTypeFilter, devices, newLinkInfo))
                {
                    return false;
                }
            }
            //
            // Split daylight sensor
            // 
            else if (command is SplitLinksCommand)
            {
                var scCommand = command as SplitLinksCommand;
                if (scCommand != null)
                {
                    // A split is rejected when the source link type does not support splitting, or
                    // when the devices leaving the source would put more sensors on the target
                    // link type than it allows.
                    if (!scCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() || !IsDaylightSensorsCountOnLinkValid(lightLevelAndOrDayLightSensorTypeFilter, scCommand.DevicesToUnassignFromSourceLink, scCommand.TargetLinkInfo))
                        return false;
                }
            }

            //
            // Calculate and validate.
            //
            if (link != null)
            {
                //
                // All other wireless links are exempted from this validation. ie: only Oblania links should be validated for now,
                // but it will fail for CCA Eclipse links, because sensors assigned directly to CCA Eclipse links (SC locations) are not wireless sensors.
                //
                if (!link.LinkInfo.LinkType.IsWirelessLinkConnection() || (link.LinkInfo.LinkType.IsCCALink() && sensorList.Any(sensor => sensor.SensorTypes.IsRFDayLightSensor())))
                {
                    ReadOnlyCollection<Sensor> assignedSensorsOnLink = link.GetAssignedSensorsOnLink(lightLevelAndOrDayLightSensorTypeFilter, true);
                    // Union removes duplicates, so re-assigning a sensor already on the link is
                    // not counted twice. For example, with a maximum of 4 and three sensors
                    // assigned, adding one new sensor gives 4 and passes, while adding a fifth
                    // fails.
                    IEnumerable<Sensor> totalUniqueSensorsOnLink = link.LinkInfo.LinkType.IsCCALink() ?
                        assignedSensorsOnLink.Where(sensor => sensor.IsWirelessSensor()).Union(sensorList)
                            : assignedSensorsOnLink.Union(sensorList);


                    // A link that allows no sensors gets its own message whenever any sensor would
                    // be on it, checked before the general count.
                    if (totalUniqueSensorsOnLink.Any() && link.MaximumNumberOfDaylightSensors == 0)
                    {
                        throw new PreValidationException(I18NStringKey.BRSensorCountOnLinkErrorMessage,
                                                         this.businessRulesErrorCodeEnum);
                    }
                    if (totalUniqueSensorsOnLink.Count() > link.MaximumNumberOfDaylightSensors)
                    {
                        throw new PreValidationException(I18NStringKey.MessageBoxBoundaryMaxLinkNodeSensorCountExceedsSensorLimit,
                                                         BusinessRulesErrorCodeEnum.TooManyDaylightSensorsOnLinkError,
                                                         new object[] { link.MaximumNumberOfDaylightSensors, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SimpleLightsUserInterfaceCaption, null) });
                    }
                }
            }

            return true;
        }

        #region private methods
        /// <summary>
        /// Gathers the photo sensors of the DomainDeviceBase devices that have a link node to a
        /// communications master, using Distinct so that a shared sensor counts once. The count is
        /// wireless-only for CCA link types. It returns true when the count is at most the link
        /// info's maximum; for example, three distinct sensors against a maximum of 2 give false.
        /// </summary>
        private bool IsDaylightSensorsCountOnLinkValid(SensorTypes DaylightAndLightLevelSensor, IEnumerable<ILinkAssignable> devices, LinkInfo linkInfo)
        {
            IEnumerable<Sensor> totalSensorCountOnLink = (devices.Where(d => d.LinkNodeToCommunicationsMasterDevice != null).OfType<DomainDeviceBase>().SelectMany(device => device.GetAssignedSensors(DaylightAndLightLevelSensor)).Distinct());

            if ((linkInfo.LinkType.IsCCALink()) ? totalSensorCountOnLink.Count(sensor => sensor.IsWirelessSensor()) > linkInfo.MaximumNumberOfDaylightSensors : totalSensorCountOnLink.Count() > linkInfo.MaximumNumberOfDaylightSensors)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
