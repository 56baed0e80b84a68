/*
 * Rejects adding or moving a device into a control station when it cannot share a finish colour
 * with the devices already there. The station is either the target itself or the one behind a
 * graphical wrapper. The incoming device's model info comes from the command. A gang command is
 * broken into one simulated move per device of each station being ganged, and every one of those
 * moves is checked recursively. The final test only compares colours when a receptacle or Diva
 * dimmer switch is involved on either side.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class determines we can gang Control Station device with same availabe colors.
    /// </summary>
    [BelridorDependencyInject(IocKeyConstants.PreValidationBusinessRuleKey)]
    internal class CannotGangDevicesWithNoCommonColors : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The base constructor takes the command type first, the reverse of this constructor's
        /// parameter order.
        /// </summary>
        private CannotGangDevicesWithNoCommonColors(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CANNOT_GANG_CONTROLSTATION_DEVICES_WITH_NO_COMMON_COLORS;
        }

        public static CannotGangDevicesWithNoCommonColors Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangDevicesWithNoCommonColors(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true to allow the command; the target must be a ControlStation or a
        /// GraphicalControlStation.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation controlStation = target as ControlStation;
            if (controlStation == null && target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            // An empty station accepts any device, and so accepts any gang without checking its
            // devices.
            if (controlStation.GetControlStationDevices().Count == 0)
            {
                return true;
            }
            ModelInfo modelInfo = null;
            if (command is AddNewControlStationChildCommand)
            {
                modelInfo = ((AddNewControlStationChildCommand)command).ModelInfo;
            }
            else if (command is MoveChildCommand)
            {
                modelInfo = ((ControlStationDevice)((MoveChildCommand)command).Child).ModelInfo;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                modelInfo = ((ControlStationDevice)((MoveBeforeOrAfterChildCommand)command).Child).ModelInfo;
            }
            else if (command is GangGraphicalControlStationCommand)
            {
                // All stops at the first device that fails, so one colour mismatch in any ganged
                // station blocks the whole gang.
                return ((GangGraphicalControlStationCommand)command).GraphicalControlStations.All(graphicalControlStation => graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices.All(controlStationDeviceToMove =>
                {
                    // Create a temporary command for validation
                    MoveChildCommand validationcommand = new MoveChildCommand(controlStation, controlStationDeviceToMove);
                    return ValidateRule(validationcommand, controlStation);
                }));
            }
            
            // Passes outright when neither the station nor the incoming model is a receptacle or
            // Diva dimmer switch; otherwise the model's available colours must overlap the
            // station's. Example: a receptacle offering two colours, going into a station whose
            // available colours include one of them, passes; with no overlap it fails.
            return (!controlStation.ObservableControlStationDevices.Any(device => device.ModelInfo.IsReceptacleDevice || device.ModelInfo.IsDivaDimmerSwitch) &&
                !modelInfo.IsReceptacleDevice && !modelInfo.IsDivaDimmerSwitch) ||
                    (modelInfo.ControlStationDeviceInfo.AvailableColors.Intersect(controlStation.GetAvailableColors())).Count() > 0;
            
        }
    }
}
