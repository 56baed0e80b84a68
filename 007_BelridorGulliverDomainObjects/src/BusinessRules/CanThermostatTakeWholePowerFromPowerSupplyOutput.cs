/*
 * Keeps a companion thermostat from being left as one of several devices on its power supply
 * output when it would no longer be paired with a master thermostat. Deleting a control station
 * whose first device is a master checks that master's first companion; moving control stations
 * into an area, by MoveChildCommand or by moving graphical shapes, checks the moved companions
 * when the destination area has no master and the moved set brings none.
 * VerifyCompanionThermostatIsOnlyDeviceOnPowerSupplyOutput holds the single test, and any other
 * command passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class CanThermostatTakeWholePowerFromPowerSupplyOutput : PreValidationBusinessRuleBase
    {
        private CanThermostatTakeWholePowerFromPowerSupplyOutput(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanThermostatTakeWholePowerFromPowerSupplyOutput;
        }

        public static CanThermostatTakeWholePowerFromPowerSupplyOutput Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanThermostatTakeWholePowerFromPowerSupplyOutput(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool commandCanExecute;
            // A delete whose target is not a ControlStation passes.
            switch (command)
            {
                case DeleteCommand _:
                    var controlStation = target as ControlStation;
                    commandCanExecute = controlStation != null ? VerifyRuleForDeleteCommand(controlStation) : true;
                    break;
                case MoveChildCommand _:
                    commandCanExecute = ValidatRuleForMoveChildCommand(command, target);
                    break;
                case MoveGraphicalShapesCommand moveGraphicalShapesCommand:
                    commandCanExecute = ValidateRuleForMoveGraphicalShapesCommand(moveGraphicalShapesCommand);
                    break;
                default:
                    commandCanExecute = true;
                    break;
            }
            return commandCanExecute;
        }

        /// <summary>
        /// Hard-casts the target to Area and reads the moved item from index 1 of the command's
        /// parameter array; only control stations are checked, by their first device.
        /// </summary>
        private bool ValidatRuleForMoveChildCommand(ICommand command, IDomainObject target)
        {
            var targetArea = (Area)target;
            if (((object[])command.CommandParameters)[1] is ControlStation controlStation && !VerifyIfNewAreaHasAnyMasterThermostat(targetArea))
            {
                if (controlStation.ObservableControlStationDevices.Any())
                {
                    var controlStationDevice = controlStation.ObservableControlStationDevices[0];
                    if (controlStationDevice != null)
                    {
                        return VerifyCompanionThermostatIsOnlyDeviceOnPowerSupplyOutput(controlStationDevice);
                    }
                }
            }
            return true;
        }

        private bool ValidateRuleForMoveGraphicalShapesCommand(MoveGraphicalShapesCommand moveGraphicalShapesCommand)
        {
            MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter = moveGraphicalShapesCommand.MoveGraphicalShapesCommandParameter;
            // Only moved shapes that are control stations are kept; each is later cast to
            // GraphicalControlStation.
            IEnumerable<GraphicalDomainObjectBase> allChildObjects = moveGraphicalShapesCommandParameter.GetAllChildObjectsToMove().Where(d => d.GraphicalItemType==GraphicalItemType.ControlStation);
            // With no affected areas there is no destination, so the move passes.
            if (moveGraphicalShapesCommandParameter.GetAllAffectedAreas().Count != 0)
            {
                // The first affected area is taken as the destination; its graphical object is
                // either the Area itself or a GraphicalArea wrapping it.
                var targetArea = moveGraphicalShapesCommandParameter.GetAllAffectedAreas()[0].GraphicalDomainObject as Area;
                targetArea ??= ((GraphicalArea)moveGraphicalShapesCommandParameter.GetAllAffectedAreas()[0].GraphicalDomainObject).AssociatedDomainObject;

                // A master thermostat in the destination or among the moved stations lets the move
                // pass.
                if (!VerifyIfNewAreaHasAnyMasterThermostat(targetArea) && !VerifyIfObjectsToMoveIncludeMasterPalladiomThermostat(allChildObjects))
                {
                    foreach (GraphicalDomainObjectBase graphicalDomainObject in allChildObjects)
                    {
                        ControlStationDevice controlStationDevice = ((GraphicalControlStation)graphicalDomainObject).AssociatedDomainObject.ObservableControlStationDevices.FirstOrDefault();
                        if (controlStationDevice != null && !VerifyCompanionThermostatIsOnlyDeviceOnPowerSupplyOutput(controlStationDevice))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool VerifyRuleForDeleteCommand(ControlStation controlStation)
        {
            // Only a station's first device is examined, and only the master's first companion is
            // checked.
            if (controlStation.ObservableControlStationDevices.Any() && controlStation.ObservableControlStationDevices[0].IsMasterPalladiomThermostat)
            {
                List<ControlStationDevice> companionThermostatList = controlStation.ObservableControlStationDevices[0].GetCompanionThermostats();
                if (companionThermostatList?.Count > 0)
                {
                    return VerifyCompanionThermostatIsOnlyDeviceOnPowerSupplyOutput(companionThermostatList[0]);
                }
            }
            return true;
        }

        private bool VerifyIfNewAreaHasAnyMasterThermostat(Area area)
        {
            // An area counts as having a master when any of its stations has a master as its first
            // device.
            return area.ObservableControlStations.Any(cs => cs.ObservableControlStationDevices.Any() && cs.ObservableControlStationDevices[0].IsMasterPalladiomThermostat);
        }

        private bool VerifyIfObjectsToMoveIncludeMasterPalladiomThermostat(IEnumerable<GraphicalDomainObjectBase> allChildObjctsToMove)
        {
            return allChildObjctsToMove.Any(d => ((GraphicalControlStation)d).AssociatedDomainObject.ObservableControlStationDevices.FirstOrDefault()?.IsMasterPalladiomThermostat == true);
        }

        private bool VerifyCompanionThermostatIsOnlyDeviceOnPowerSupplyOutput(ControlStationDevice controlStationDevice)
        {
            if (controlStationDevice.IsCompanionPalladiomThermostat)
            {
                // A companion fails when two or more devices draw from its output, such as itself
                // and one other; a companion with no output, or a non-companion device, passes.
                if (controlStationDevice.PowerSupplyOutputAssignedTo?.ObservableAssignedPowerDrawnDevices.Count > 1)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
