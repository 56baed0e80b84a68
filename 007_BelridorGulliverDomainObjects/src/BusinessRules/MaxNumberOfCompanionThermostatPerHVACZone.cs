/*
 * Limits how many companion Palladiom thermostats can share one HVAC zone, refusing a fourth.
 * ValidateRule first resolves the affected area from the target and then branches by command type.
 * A new or pasted device is checked through the ModelInfo overload, which finds the area's phantom
 * HVAC zone; when a zone control is reassigned, the target zone is checked directly. Both paths
 * end in the zone overload, which counts remote zone controls. On failure the zone's name is
 * stored as the error message token.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents a rule that limits the total number of companion thermostats per palladiom HVAC zone to max. 3 supported in Palla Releases till date.
    /// </summary>
    internal class MaxNumberOfCompanionThermostatPerHVACZone : PreValidationBusinessRuleBase
    {
        private MaxNumberOfCompanionThermostatPerHVACZone(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfCompanionThermostatPerHVACZone;
        }

        /// <summary>
        /// Generates an instance of the business rule.
        /// </summary>
        /// <param name="domainObjectType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, I18NStringKey)"/></param>
        /// <param name="commandType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <param name="errorMessageStringKey"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <returns></returns>
        public static MaxNumberOfCompanionThermostatPerHVACZone Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfCompanionThermostatPerHVACZone(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns false only if the palla thermostat capacity has been reached for a commercial palladiom thermostat being added to this area.  True for all others.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Clears any token left by an earlier call, since tokenReplacementValues is an
            // instance field that persists between validations.
            this.tokenReplacementValues = null;
            bool canExecuteCommand = true;
            Area area = null;
            Zone newRemoteZone = null; 

            if (target is Area || target is ControlStation)
            {
                // A ControlStation target is resolved to its parent; if that parent is not an
                // Area, area stays null.
                area = target is Area ? (Area)target : ((ControlStation)target).BelridorParent as Area;
            }

            if (command is AddNewAreaChildCommand)
            {
                AddNewAreaChildCommand addNewAreaChildCommand = command as AddNewAreaChildCommand;
                (canExecuteCommand, newRemoteZone) = CanAddCompanionThermostat(addNewAreaChildCommand.ModelInfo, area);
            }
            else if (command is AddNewGraphicalControlStationCommand)
            {
                AddNewGraphicalControlStationCommand addNewGraphicalControlStationCommand = command as AddNewGraphicalControlStationCommand;

                // Only a graphical control station added directly under an Area is checked; any
                // other parent passes.
                if(addNewGraphicalControlStationCommand.ParentObject is Area parentArea)
                {
                    (canExecuteCommand, newRemoteZone) = CanAddCompanionThermostat(addNewGraphicalControlStationCommand.ModelInfo, parentArea);
                }
            }
            else if (command is PasteCommand)
            {
                // Handles paste when pasting/moving a commercial thermostat and control station
                PasteCommand pasteCommand = (PasteCommand)command;

                // Only the first device of a pasted control station is examined, and only when it
                // is a companion and the destination area already has a master Palladiom
                // thermostat.
                if (pasteCommand.Source is ControlStation)
                {
                    ControlStationDevice firstControlStationDevice = ((ControlStation)pasteCommand.Source).GetControlStationDevices().FirstOrDefault();

                    // A null first device, as for a control station with no devices, leaves the
                    // paste unchecked.
                    if (firstControlStationDevice != null && firstControlStationDevice.IsCompanionPalladiomThermostat && area.GetAllControlStationDevices().Any(device => device.IsMasterPalladiomThermostat))
                    {
                        (canExecuteCommand, newRemoteZone) = CanAddCompanionThermostat(firstControlStationDevice.ModelInfo, area);
                    }
                }
                else if (pasteCommand.Source is DomainObjectBase && ((DomainObjectBase)pasteCommand.Source) is ControlStationDevice)
                {
                    // A single pasted control station device gets the same companion-and-master
                    // test as a pasted station.
                    ControlStationDevice device = (ControlStationDevice)pasteCommand.Source;

                    if (device.IsCompanionPalladiomThermostat && area.GetAllControlStationDevices().Any(device => device.IsMasterPalladiomThermostat))
                    {
                        (canExecuteCommand, newRemoteZone) = CanAddCompanionThermostat(device.ModelInfo, area);
                    }
                }
            }
            else if (command is AssignItemCommand)
            {
                // Handles the paste when palladiom device is being moved to new hvac zone
                newRemoteZone = target as Zone;
                // The zone to check is the command's target itself; the rule applies only when the
                // moved child is a zone control owned by a commercial Palladiom thermostat device.
                ZoneControlUI zoneControlUI = ((AssignItemCommand)command).Child as ZoneControlUI;

                // Returns true unless the zone entry exists and is a palladiom device
                if (zoneControlUI != null && zoneControlUI.BelridorParent is ControlStationDevice
                    && ((ControlStationDevice)zoneControlUI.BelridorParent).DeviceClassType.IsCommercialPalladiomThermostat() && !this.CanAddCompanionThermostat(newRemoteZone))
                {
                    canExecuteCommand = false;
                }
            }

            // The zone name is set only when the command is refused and a zone was found, so a
            // passing command leaves the token null.
            if (!canExecuteCommand && newRemoteZone is not null)
            {
                this.tokenReplacementValues = new object[] { newRemoteZone.Name };
            }
            return canExecuteCommand;
        }

        /// <summary>
        /// Determines whether the zone has room to add a companion thermostat.
        /// </summary>
        /// <param name="zone">The zone to check.</param>
        /// <returns>Whether the zone has room to add a companion thermostat.</returns>
        private bool CanAddCompanionThermostat(Zone zone)
        {
            // Counts only remote zone controls: two allow another companion, while three refuse
            // it.
            return zone.GetAllAssignedZoneControlUIs().Count(zoneControlUI => zoneControlUI.IsRemoteZone) < 3;
        }

        /// <summary>
        /// Determines whether or not adding a companion thermostat to an <see cref="Area"/> of <see cref="SingleZonePerArea"/> security restriction is allowed based on <see cref="ModelInfo"/>.
        /// </summary>
        /// <param name="modelInfo">The model info used to determine the device class.</param>
        /// <param name="targetArea">The target area to search for zones.</param>
        private (bool canAddCompanionThermostat, Zone targetZone) CanAddCompanionThermostat(ModelInfo modelInfo, Area targetArea)
        {
            bool canAddCompanionThermostat = true;
            Zone targetZone = null;

            // Devices that are not commercial Palladiom thermostats always pass and return no
            // zone.
            if (modelInfo.GetDeviceClass().IsCommercialPalladiomThermostat())
            {
                // Takes the first PhantomHVACZone in the area; a null area, or an area without
                // one, yields a null zone and a pass.
                targetZone = targetArea?.GetZones().FirstOrDefault(targetZone => targetZone is PhantomHVACZone);
                // The count is applied only to a zone limited to a single zone per area that
                // already holds a master Palladiom thermostat's zone control; otherwise a
                // companion is allowed.
                if (targetZone != null && targetZone.IsSingleZonePerAreaAllowed())
                {
                    if (targetZone.GetAssignedZoneControlUIs().Any(zoneControlUI => zoneControlUI.BelridorParent is ControlStationDevice parent && parent.IsMasterPalladiomThermostat))
                    {
                        canAddCompanionThermostat = CanAddCompanionThermostat(targetZone);
                    }
                }
            }

            // The zone is returned even on success so the caller can name it if the check failed.
            return (canAddCompanionThermostat, targetZone);
        }
    }
}
