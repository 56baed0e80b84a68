/*
 * Keeps an area to at most one global HVAC zone (a PhantomHVACZone) when a zone, a master
 * thermostat, or a control station holding one is added, moved or pasted into it. ValidateRule
 * resolves the receiving area from the target, which may be the area itself or a control station
 * whose parent is an area. It then dispatches on the command type. The move and paste helpers find
 * the zone the incoming object brings and pass it to CanAddHVACZone, which counts the global HVAC
 * zones already in the area. The error key field is rewritten during validation so the message
 * matches the case that failed.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates that target area does not have more than one Zone for Global HVAC system. It checks against
    /// AddNewChildCommand, MoveGraphicalShapeCommand ,and MoveChildCommand command.
    /// </summary>
    internal class MaxNumberOfHvacZonesPerArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private MaxNumberOfHvacZonesPerArea(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Records the error code this rule reports through the base class.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfHvacZonesPerArea;
        }

        /// <summary>
        /// Creates an MaxNumberOfHvacZonesPerArea of the specified type
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfHvacZonesPerArea Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfHvacZonesPerArea(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ruleSatisfied = true;
            // Reset on every call so a key chosen by an earlier validation does not carry over;
            // the add branch and the phantom-zone branch replace it.
            errorMessageStringKey =
                I18NStringKey.MaxZonesReachedCanMoveWarning; // This is default generic error message.
            Area targetArea = null;
            Area area = target as Area;

            if (area != null)
            {
                targetArea = area;
            }
            else if (target is ControlStation controlStation)
            {
                // For a control station target the area is its parent. If neither case applies,
                // targetArea stays null and CanAddHVACZone then allows the command.
                targetArea = controlStation.BelridorParent as Area;
            }

            if (command is AddNewChildCommand addChildCommand)
            {
                // Only child types limited to one per area are counted; other added children pass.
                if (addChildCommand.ChildObjectType.IsSingleObjectPerAreaAllowed())
                {
                    errorMessageStringKey = I18NStringKey.CantAddZoneToAreaSingleIntegrationCid;
                    // No zone is excluded here, because the new zone is not yet in the area.
                    ruleSatisfied = CanAddHVACZone(targetArea);
                }
            }
            else if (command is MoveGraphicalShapeCommand moveGraphicalShapeCommand)
            {
                // Both move commands go through CanMoveChild with the moved child and the resolved
                // area.
                ruleSatisfied = CanMoveChild(moveGraphicalShapeCommand.Child, targetArea);
            }
            else if (command is MoveChildCommand moveChildCommand)
            {
                ruleSatisfied = CanMoveChild(moveChildCommand.Child, targetArea);
            }
            else if (command is PasteCommand pastecCommand)
            {
                if (pastecCommand.Source is ControlStation controlStation1)
                {
                    // A pasted control station is judged by its first device only. FirstOrDefault
                    // gives null for a station with no devices, and CanPasteThermostat lets that
                    // through.
                    var controlStationDevice = controlStation1.GetControlStationDevices().FirstOrDefault();

                    ruleSatisfied = CanPasteThermostat(controlStationDevice, targetArea);
                }
                else if (pastecCommand.Source is ControlStationDevice controlStationDevice)
                {
                    ruleSatisfied = CanPasteThermostat(controlStationDevice, targetArea);
                }
            }

            return ruleSatisfied;
        }

        private bool CanPasteThermostat(ControlStationDevice csd, Area targetArea)
        {
            var ruleSatisfied = true;

            // All four conditions must hold, otherwise the paste is allowed: a device, a product
            // type that supports automatic assignment of an HVAC controller, the master thermostat
            // flag, and the device controlling the only zone of its area.
            if (csd != null && GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() &&
                csd.IsMasterPalladiomThermostat && csd.ControlsTheOnlyZoneOfTheArea())
            {
                // No zone is excluded, so any global HVAC zone already in the target area blocks
                // the paste.
                ruleSatisfied = CanAddHVACZone(targetArea);
            }

            return ruleSatisfied;
        }

        private bool CanMoveChild(DomainObjectBase child, Area targetArea)
        {
            var ruleSatisfied = true;
            Zone childZone = null;
            if (child is ControlStation controlStation)
            {
                var controlStationDevice = controlStation.GetControlStationDevices().FirstOrDefault();
                // The property pattern also fails on null, so a station without devices leaves
                // childZone null.
                if (controlStationDevice is
                    {
                        IsMasterPalladiomThermostat: true
                    })
                {
                    // The zone comes from the first zone control UI of the master thermostat.
                    childZone = controlStationDevice.GetZoneControlUIs()[0].AssignedZone;
                }
            }
            else if (child is ControlStationDevice controlStationDevice)
            {
                if (controlStationDevice.IsMasterPalladiomThermostat)
                {
                    childZone = controlStationDevice.GetZoneControlUIs()[0].AssignedZone;
                }
            }
            else if (child is PhantomHVACZone phantomHvacZone)
            {
                childZone = phantomHvacZone;
                // A moved global HVAC zone switches the message to the single-integration key.
                errorMessageStringKey = I18NStringKey.CantAddZoneToAreaSingleIntegrationCid;
            }

            // Only zones that allow a single zone per area are checked; a null zone or any other
            // zone lets the move through.
            if (childZone != null && childZone.IsSingleZonePerAreaAllowed())
            {
                // The moving zone is excluded from the count. For example, if an area holds one
                // global HVAC zone Z and Z is moved into that same area, the count of zones other
                // than Z is 0 and the move passes.
                ruleSatisfied = CanAddHVACZone(targetArea, childZone);
            }

            return ruleSatisfied;
        }


        /// <summary>
        /// Counts the PhantomHVACZone entries in the area other than zoneToExclude and fails at one
        /// or more. For example, an area holding global zones A and B, with A excluded, gives a
        /// count of 1 and refuses. A null area or a warehouse area always passes.
        /// </summary>
        private static bool CanAddHVACZone(Area parentArea, Zone zoneToExclude = null)
        {
            var ruleSatisfied = true;
            if (parentArea != null && !parentArea.IsWarehouseArea)
            {
                var globalHvacZonesCount = parentArea.GetZones().OfType<PhantomHVACZone>()
                    .Count(targetZone => targetZone != zoneToExclude);
                if (globalHvacZonesCount >= 1)
                {
                    ruleSatisfied = false;
                }
            }

            return ruleSatisfied;
        }
    }
}
