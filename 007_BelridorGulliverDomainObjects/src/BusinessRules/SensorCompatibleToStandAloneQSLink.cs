/*
 * Blocks moves that would put control station devices carrying partition sensors on a queuing link
 * that cannot hold them. It also blocks assigning unsupported sensor types to a non-custom keypad.
 * Each handled command kind chooses which devices and which target link info to check. It then
 * relies on the devices' own CanAssignDeviceWithPartitionSensorsOnLink or CanAssignSensor. Several
 * batch commands run the check only when the caller sets their CanExecuteBusinessRuleOfTTap flag,
 * and a private helper applies the per-device check to a whole set. Commands not listed pass.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// SensorCompatibleToStandAloneQSLink class
    /// </summary>
    class SensorCompatibleToStandAloneQSLink : PreValidationBusinessRuleBase
    {
        #region Constructors

        private SensorCompatibleToStandAloneQSLink(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SENSOR_CAN_NOT_BE_ASSIGNED_WHEN_DEVICE_ASSIGNED_ON_STANDALONE_LINK;
        }
        #endregion Constructors

        #region Public Members

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static SensorCompatibleToStandAloneQSLink Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SensorCompatibleToStandAloneQSLink(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion Public Members

        #region Methods

        /// <summary>
        ///  Re-uses the check already added in below mentioned domain objects. 
        ///  CanAssignDeviceWithPartitionSensorsOnLink method in ControlStationDevice
        ///  CanContainPartitionSensorOnLink method in ControlStationDevice 
        ///  CanContainPartitionSensor method in Link and LinkInfo
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The result starts valid, so any command or branch that does not set it passes.
            bool isCommandValid = true;

            //Get linked CSD
            ControlStationDevice csDevice = target as ControlStationDevice;

            // This check stands apart from the if/else chain that follows, which tests the command
            // type afresh.
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                if (target is LinkNode)
                {
                    // Parameter 1 is read as the destination link, and a LinkNode whose parent is
                    // not a control station device passes without a check.
                    Link targetLink = command.CommandParameters[1] as Link;

                    //Only when the destination link is queuing, check the device
                    if (targetLink.LinkInfo.LinkType == LinkType.Queuing)
                    {
                        csDevice = ((LinkNode)target).BelridorParent as ControlStationDevice;
                        if (csDevice != null)
                        {
                            isCommandValid = csDevice.CanAssignDeviceWithPartitionSensorsOnLink(targetLink.LinkInfo);
                        }
                    }
                }
            }

            if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                var cmd = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                // The target is cast to PowerSupplyOutput, and the destination is the link joining
                // that output's parent device to the communications master.
                var parentDevice = ((PowerSupplyOutput)target).BelridorParent as DomainDeviceBase;
                Link parentLink = parentDevice.LinkToCommunicationsMasterDevice;

                //Perform the validation only if device is requesting to be assigned
                if (parentLink != null && cmd.DeviceToMove is ControlStationDevice)
                {
                    // A move passes unchecked when the output's parent has no link or the device
                    // being moved is not a control station device.
                    isCommandValid = ((ControlStationDevice)cmd.DeviceToMove).CanAssignDeviceWithPartitionSensorsOnLink(parentLink.LinkInfo);
                }

            }
            else if (command is AssignSensorCommand && csDevice != null && csDevice.IsCustomQSKeypad == false)
            {
                //Perform this check only when csDevice is non-custom for 100% backward compatibility
                var cmd = (AssignSensorCommand)command;
                // Reached only when the target itself is a control station device: a group is
                // checked sensor by sensor, a Sensor or Versa is checked directly, and other
                // object types pass.
                var objectType = cmd.SensorBase.ObjectType;
                if (objectType == ObjectType.SensorGroup)
                {
                    // The loop stops at the first sensor type the device rejects, and an empty
                    // group leaves the command valid.
                    foreach (Sensor sensor in ((SensorGroup)cmd.SensorBase).GetChildSensors())
                    {
                        isCommandValid = csDevice.CanAssignSensor(sensor.SensorTypes);
                        if (!isCommandValid) break;
                    }
                }
                else if (objectType == ObjectType.Sensor || objectType == ObjectType.Versa)
                {
                    Sensor sensor = (Sensor)cmd.SensorBase;
                    isCommandValid = csDevice.CanAssignSensor(sensor.SensorTypes);
                }
            }
            else if(command is MoveAssignmentsOnLinkCommand)
            {
                //When caller has set this flag, we can check the T-Tap rule in the code else ignore this check
                if (((MoveAssignmentsOnLinkCommand)command).CanExecuteBusinessRuleOfTTap)
                {
                    var cmd = (MoveAssignmentsOnLinkCommand)command;
                    Link targetLink = target as Link; //target will be link to move assignments to
                    // Every control station device on the source link is checked against the
                    // target link's info, and the first failure fails the whole move.
                    isCommandValid = IsDeviceCompatibleWithStandAloneQSLink(cmd.LinkToMoveAssignmentsFrom.DevicesOnLink.OfType<ControlStationDevice>(), targetLink.LinkInfo);
                }
                
            }
            else if (command is SplitLinksCommand)
            {
                //When caller has set this flag, we can check the T-Tap rule in the code else ignore this check
                if (((SplitLinksCommand)command).CanExecuteBusinessRuleOfTTap)
                {
                    var cmd = (SplitLinksCommand)command;

                    //When the destination link is Stand alone link, run the check on devices which are going to split from source link
                    if (!cmd.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                    {
                        // A source link type that does not support splitting fails whatever the
                        // destination is; a non-queuing destination passes without any device
                        // check.
                        isCommandValid = false;
                    }
                    else if (cmd.TargetLinkInfo.LinkType == LinkType.Queuing)  //And Link is queuing link
                    {
                        isCommandValid = IsDeviceCompatibleWithStandAloneQSLink(cmd.DevicesToUnassignFromSourceLink.OfType<ControlStationDevice>(), cmd.TargetLinkInfo);
                    }
                }
               
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                IRootAreaParent rootAreaParent = target as IRootAreaParent;
                // The destination is always the queuing link info fetched from the model info
                // controller, and the target is read as an IRootAreaParent.
                LinkInfo targetLinkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.Queuing);
                
                IEnumerable<DomainDeviceBase> queuingDevices = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;

                if (queuingDevices == null || queuingDevices.Count() == 0)
                {
                    // With no devices supplied, the candidates are all control station devices in
                    // the root area that have a link node but no link to the communications
                    // master.
                    queuingDevices = rootAreaParent.RootArea.GetAllControlStationDevices().Where(d => d.LinkNodeToCommunicationsMasterDevice != null &&
                                                                                                 d.LinkToCommunicationsMasterDevice == null);
                }
                else
                {
                    queuingDevices = queuingDevices.OfType<ControlStationDevice>();
                }
                // This branch returns directly, so the shared result variable plays no part.
                return IsDeviceCompatibleWithStandAloneQSLink(queuingDevices.OfType<ControlStationDevice>(), targetLinkInfo);
                
            }
                return isCommandValid;            
        }

        /// <summary>
        /// IsDeviceCompatibleToStandAloneQSLink
        /// </summary>
        /// <param name="csDevicesToAssignOnLink"></param>
        /// <param name="targetLinkInfo"></param>
        /// <returns></returns>
        private static bool IsDeviceCompatibleWithStandAloneQSLink(IEnumerable<ControlStationDevice> csDevicesToAssignOnLink, LinkInfo targetLinkInfo)
        {
            // An empty set passes, and the first device that cannot hold its partition sensors on
            // the target link fails the whole set.
            foreach (ControlStationDevice controlStationDevice in csDevicesToAssignOnLink)
            {
                if (!controlStationDevice.CanAssignDeviceWithPartitionSensorsOnLink(targetLinkInfo))
                {
                    return false;
                }
            }

            return true;

        }
        #endregion Methods
    }
}
