/*
 * Pre-validation rule that keeps single-gang and multi-gang devices in contiguous runs inside a
 * control station. For each add or move command it works out the insertion index and whether the
 * incoming device is single-gang, then accepts the insertion only if it lands next to a device of
 * the same kind, or at either end when no device of that kind exists yet. Ganging graphical
 * control stations is checked by replaying each device of the stations being ganged as a move into
 * this station and re-entering ValidateRule.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates if the single Gang devices and two gang devices are present in the
    /// sequence as specified.
    /// </summary>
    internal class DevicePositionBasedOnNumberOfGangs : PreValidationBusinessRuleBase
    {
        #region Ctors

        /// <summary>
        /// Takes the domain type first but passes the command type first to the base constructor;
        /// failures report GangsAtSameLocation.
        /// </summary>
        private DevicePositionBasedOnNumberOfGangs(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.GangsAtSameLocation;
        }

        #endregion
        #region Factory Methods

        public static DevicePositionBasedOnNumberOfGangs Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DevicePositionBasedOnNumberOfGangs(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion
        #region Methods

        /// <summary>
        /// This method validates whether single gang devices should be either at the begining or end
        /// of the control station and two gang devices should be between them.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target may be a graphical control station, which is resolved to its associated
            // control station, or a control station itself; any other target passes.
            ControlStation controlStation = null;
            if (target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                controlStation = target as ControlStation;
            }
            if (controlStation != null)
            {
                ReadOnlyCollection<ControlStationDevice> controlStationDevices = controlStation.GetControlStationDevices();
                // An empty station accepts any device at any position.
                if (controlStationDevices.Count == 0)
                {
                    return true;
                }
                // The index is the position in the current device list before which the incoming
                // device would sit; the list's Count means the end.
                int index = 0;
                bool isSingleGangDevice = true;
                ControlStationDevice deviceToMove = null;

                if (command is AddNewControlStationChildCommand)
                {
                    index = ((AddNewControlStationChildCommand)command).Index;
                    // An index of -1 on the command means append, so it becomes the end position.
                    if (index == -1)
                    {
                        index = controlStationDevices.Count;
                    }
                    // A newly added device's gang kind comes from its model info, since no device
                    // object exists yet.
                    isSingleGangDevice = ((AddNewControlStationChildCommand)command).ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
                }
                else if (command is AddNewDeviceCommand)
                {
                    // AddNewDeviceCommand carries no position, so the device is treated as
                    // appended.
                    index = controlStationDevices.Count;
                    isSingleGangDevice = ((AddNewDeviceCommand)command).Template.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
                }
                else if (command is MoveChildCommand)
                {
                    index = ((MoveChildCommand)command).Index;
                    if (index == -1)
                    {
                        index = controlStationDevices.Count;
                    }
                    // A moved child that is not a ControlStationDevice leaves the kind as
                    // single-gang and falls into the count for new devices below.
                    deviceToMove = ((MoveChildCommand)command).Child as ControlStationDevice;
                    if (deviceToMove != null)
                    {
                        isSingleGangDevice = deviceToMove.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
                    }
                }
                else if (command is MoveBeforeOrAfterChildCommand)
                {
                    MoveBeforeOrAfterChildCommand moveBeforeOrAfterChildCommand = (MoveBeforeOrAfterChildCommand)command;
                    // IndexOf returns -1 if the reference child is not in this station.
                    index = controlStationDevices.IndexOf((ControlStationDevice)moveBeforeOrAfterChildCommand.RefChild);
                    // Moving after the reference shifts the slot by one: a reference at index 2
                    // gives index 2 for before and 3 for after.
                    index += moveBeforeOrAfterChildCommand.MoveBefore ? 0 : 1;
                    // Only a missing reference with MoveBefore set gives -1 here, which is treated
                    // as the end; a missing reference with after gives 0.
                    if (index == -1)
                    {
                        index = controlStationDevices.Count;
                    }
                    deviceToMove = moveBeforeOrAfterChildCommand.Child as ControlStationDevice;
                    if (deviceToMove != null)
                    {
                        isSingleGangDevice = deviceToMove.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
                    }
                }
                else if (command is GangGraphicalControlStationCommand)
                {
                    // Valid only if every device of every station being ganged can be placed here;
                    // the check stops at the first failure, and an empty set of devices passes.
                    List<bool> gangKinds = controlStationDevices.Select(csd => csd.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice).ToList();
                    return ((GangGraphicalControlStationCommand)command).GraphicalControlStations.Select(
                        gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).All(csd =>
                        {
                            //Create move child command to check whether it is a valid move
                            ICommand moveChildCommand = new MoveChildCommand(controlStation, csd);
                            // The device joins the run built so far: it must match the last kind
                            // or be the first of its kind.
                            bool kind = csd.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
                            bool fitsRun = gangKinds[gangKinds.Count - 1] == kind || !gangKinds.Contains(kind);
                            gangKinds.Add(kind);
                            // Each device re-enters this method as a MoveChildCommand targeting
                            // the current station, so it gets the same position rules as a drag.
                            return fitsRun && ValidateRule(moveChildCommand, controlStation);
                        });
                }
                // Counts the existing devices of the same gang kind as the incoming one, which
                // decides which placement rule applies.
                int gangBoxCount = 0;
                // A moved device is left out of its own count so it does not act as its own
                // neighbour kind.
                if (deviceToMove != null)
                {
                    //No need to check gang positioning if this device is already at its place.
                    if (deviceToMove.BelridorParent.Equals(controlStation) && index == controlStationDevices.IndexOf(deviceToMove))
                    {
                        return true;
                    }
                    // The device being moved is excluded by reference.
                    gangBoxCount = controlStationDevices.Where(csd => csd != deviceToMove &&
                        csd.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice == isSingleGangDevice).Count();
                }
                else
                {
                  gangBoxCount = controlStationDevices.Where(csd => csd.ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice == isSingleGangDevice).Count();
                }

                // Every existing device is of the incoming kind, so any position keeps the runs
                // contiguous.
                if (gangBoxCount == controlStationDevices.Count)
                {
                    return true;
                }
                // No device of this kind yet, so the new one must not split the other kind's run:
                // only index 0 or the end is accepted.
                if (gangBoxCount == 0)
                {
                    //We need to check if it is end of the box
                    if (index == 0 || index == controlStationDevices.Count)
                    {
                        return true;
                    }
                }
                else
                {
                    // Otherwise the device must join its own run: with [S, S, M, M] (S
                    // single-gang, M multi-gang), adding S at index 2 passes because index 1 is S,
                    // while adding S at index 3 fails because both neighbours are M.
                    if (index != 0)
                    {
                        // Checks the neighbour before the slot, which does not exist at index 0.
                        if (controlStationDevices[index - 1].ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice == isSingleGangDevice)
                        {
                            return true;
                        }
                    }
                    if (index != controlStationDevices.Count)
                    {
                        // Checks the device currently at the slot, which becomes the neighbour
                        // after the insertion and does not exist at the end.
                        if (controlStationDevices[index].ModelInfo.ControlStationDeviceInfo.IsSingleGangDevice == isSingleGangDevice)
                        {
                            return true;
                        }
                    }
                }
                // Neither neighbour shares the kind, or there is no same-kind device and the slot
                // is not at an end: the device would split a run.
                return false;
            }
            // Targets that do not resolve to a control station are not restricted.
            return true;
        }

        #endregion
    }
}
