/*
 * Blocks link and sensor commands that would put too many door contact sensors on a link of type
 * NWK_QSM_DCE_PRMNTBOND_LINK, whose cap is four. ValidateRule picks a branch by command type, and
 * each branch measures the count on the link the command affects. Assignments and reconnects go
 * through CanAssignSensor, while a link split goes through IsSensorsCountOnLinkIsValid. Links of
 * any other type are never limited here, and commands that match no branch pass.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Maximum Number of Sensors for myRoomPrimeLink is 4. Update accordingly before assigning a new Sesnor to Link
    /// </summary>
    internal class MaximunNumberOfDoorSensorsOnMyRoomPrimeLink : PreValidationBusinessRuleBase
    {
        private const int maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink = 4;

        private MaximunNumberOfDoorSensorsOnMyRoomPrimeLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.Occ_Vac_Sensor_Number_Exceeded_On_Link;
        }

        public static MaximunNumberOfDoorSensorsOnMyRoomPrimeLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximunNumberOfDoorSensorsOnMyRoomPrimeLink(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canExecuteCommand = true;

            // A split is rejected if the source link's type does not support splitting, or if the
            // devices leaving it carry more than four distinct door contacts between them.
            if (command is SplitLinksCommand)
            {
                IDomainObject source = command.CommandParameters[1] as IDomainObject;
                SplitLinksCommand splitLinksCommand = (SplitLinksCommand)command;

                if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() || !IsSensorsCountOnLinkIsValid(SensorTypes.DoorContact, splitLinksCommand.DevicesToUnassignFromSourceLink))
                {
                    canExecuteCommand = false;
                }
            }

            // Only a device target takes this branch, so an AssignToLinkCommand aimed at a
            // LinkNode falls through to the link-assignment branch below.
            if ((command is AssignSensorCommand || command is AssignToLinkCommand) && target is DomainDeviceBase)
            {
                AssignSensorCommand assignSensorCommand = (AssignSensorCommand)command;
                SensorTypes targetSensor = assignSensorCommand.SensorBase.SensorTypes;
                SensorConnection targetSensorConnection = assignSensorCommand.SensorConnection;
                // The limit is checked against the link that the connection's device reports to;
                // the sensor's own type is not consulted, so any assignment onto a full link of
                // this type is refused.
                canExecuteCommand = CanAssignSensor(targetSensorConnection);
            }

            else if (command is ReconnectSensorCommand)
            {
                ReconnectSensorCommand reconnectSensorCommand = (ReconnectSensorCommand)command;
                SensorConnection targetSensorConnection = reconnectSensorCommand.TargetConnection;
                SensorConnection sensorConnection = reconnectSensorCommand.SourceConnection;
                // Stays true unless both connections' devices are on the same non-null link, in
                // which case the move leaves the link's count unchanged and no check is made.
                bool willItDisconnectFromLink = true;
                Link linkToSourceDevice = ((DomainDeviceBase)targetSensorConnection.BelridorParent).LinkToCommunicationsMasterDevice;

                Link linkToTargetDevice = ((DomainDeviceBase)sensorConnection.BelridorParent).LinkToCommunicationsMasterDevice;
                if (linkToTargetDevice != null)
                {
                    if (linkToSourceDevice == linkToTargetDevice)
                    {
                        willItDisconnectFromLink = false;
                    }
                }

                // The limit is checked only when the sensor changes links and the target
                // connection has no sensors yet; a target that already has sensors is not checked
                // here.
                if (willItDisconnectFromLink && targetSensorConnection.GetAssignedSensors().Any() == false)
                {
                    canExecuteCommand = CanAssignSensor(targetSensorConnection);
                }
            }

            //// Merge : to merge two links consider target link only and this link is destination of the mereg.. 
            //// while doing split use the target as sourec link to check count.
            else if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                if (target is LinkNode)
                {
                    Link destinationLink = command.CommandParameters[1] as Link;

                    DomainDeviceBase device = ((LinkNode)target).BelridorParent as DomainDeviceBase;
                    if (destinationLink != null && destinationLink.LinkInfo.LinkType == LinkType.NWK_QSM_DCE_PRMNTBOND_LINK)
                    {
                        // Moving a device onto this link type is refused when the device carries
                        // at least one door contact and its door contacts added to the link's
                        // would exceed four. A node already on the link is re-arranged, and its
                        // door contacts are already in the link's count.
                        if (device.GetAssignedSensors(SensorTypes.DoorContact).Count > 0 && !destinationLink.GetAssignedLinkNodes().Contains((LinkNode)target))
                        {
                            if (destinationLink.GetAssignedSensorsOnLink(SensorTypes.DoorContact).Count + device.GetAssignedSensors(SensorTypes.DoorContact).Count > maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink)
                            {
                                canExecuteCommand = false;
                            }
                        }
                    }
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
            {
                Link srcLink = command.CommandParameters[1] as Link;
                Link destinationLink = command.CommandParameters[0] as Link;
                // Merging or moving assignments adds the source link's door contacts to the
                // destination's; for example 2 on the destination plus 3 from the source gives 5,
                // above four, so the command is refused, while 2 plus 2 passes.
                if (destinationLink.LinkInfo.LinkType == LinkType.NWK_QSM_DCE_PRMNTBOND_LINK)
                {
                    int sourceLinkSensorsCount = srcLink.GetAssignedSensorsOnLink(SensorTypes.DoorContact).Count;

                    if ((destinationLink.GetAssignedSensorsOnLink(SensorTypes.DoorContact).Count + sourceLinkSensorsCount) > maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink)
                    {
                        canExecuteCommand = false;
                    }
                }
            }
            else if (command is PasteCommand && target is TLink)
            {
                PasteCommand pasteCommand = (PasteCommand)command;
                if (pasteCommand.Source is TLink)
                {
                    // Checks the existing count on the link behind the pasted trunk without adding
                    // the pasted items; the command is refused only when that link already holds
                    // more than four door contacts.
                    Link link = ((TLink)pasteCommand.Source).GetCommunicationLinkForTLink();
                    //for Third Party Device paste source (trunk) link is null, hence check is removed. No effect of adding sensor to a trunk on a thirdparty link will not have any affect on sensors count..
                    if (link != null && link.LinkInfo.LinkType == LinkType.NWK_QSM_DCE_PRMNTBOND_LINK)
                    {
                        int sensorCount = link.GetAssignedSensorsOnLink(SensorTypes.DoorContact).Count;
                        if (sensorCount > maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink)
                        {
                            canExecuteCommand = false;
                        }
                    }
                }
            }

            return canExecuteCommand;
        }

        /// <summary>
        /// Determines if the specified sensor can be assigned.
        /// </summary>
        /// <param name="sensorConnection">The sensor to check.</param>
        /// <returns><c>true</c> if Sensor can be assigned, <c>false</c> otherwise</returns>
        private bool CanAssignSensor(SensorConnection sensorConnection)
        {
            bool canAssignSensor = true;

            //Assigning a door contact in a switch which is connected to a PrimeBond link
            if (sensorConnection.CommunicationsMasterDevice != null)
            {
                // The link is found through the connection's communications master device; a
                // connection with no master device, or a master on no link, is never limited.
                Link linkToDevice = sensorConnection.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;

                if (linkToDevice != null && linkToDevice.LinkInfo.LinkType == LinkType.NWK_QSM_DCE_PRMNTBOND_LINK)
                {
                    int currentlyAssignedSensors = linkToDevice.GetAssignedSensorsOnLink(SensorTypes.DoorContact).Count;

                    // Three existing door contacts allow a fourth; four or more block any further
                    // assignment.
                    if (currentlyAssignedSensors > maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink - 1)
                    {
                        canAssignSensor = false;
                    }
                }
            }

            return canAssignSensor;
        }

        private bool IsSensorsCountOnLinkIsValid(SensorTypes cciSensorTypes, IEnumerable<ILinkAssignable> devices)
        {
            // Only devices still attached to a master link node are counted, and Distinct stops a
            // sensor assigned to more than one of the devices from being counted twice; for
            // example, five distinct door contacts across the moving devices fail the check.
            var totalSensors = devices.Where(d => d.LinkNodeToCommunicationsMasterDevice != null)
                        .OfType<DomainDeviceBase>()
                        .SelectMany(d => d.GetAssignedSensors(cciSensorTypes))
                        .Distinct();

            if (totalSensors.Count() > maxNumberOfDoorContactSensorsAssignedOnMYRoomPrimeLink)
            {
                return false;
            }

            return true;
        }
    }
}
