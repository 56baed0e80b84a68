/*
 * Rejects putting a device into a control station when the device's opening type differs from the
 * station's button kit style, unless one side has no opening type or an exemption applies.
 * ValidateRule first gets the station, either from a graphical wrapper or from the target itself.
 * It then takes the incoming device's model info from whichever command is being checked. A gang
 * command is expanded into one simulated move per device of every station being ganged, each
 * checked recursively against the same target, and passes only if all of them pass.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class determines we can gang Control Station device with same button kit style.
    /// </summary>
    [BelridorDependencyInject(IocKeyConstants.PreValidationBusinessRuleKey)]
    internal class CannotGangDevicesWithDifferentButtonKitStyles : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The base constructor takes the command type before the domain object type, the reverse
        /// of this constructor's parameter order.
        /// </summary>
        private CannotGangDevicesWithDifferentButtonKitStyles(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported when this rule blocks a command.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotGangDevicesWithDifferentButtonKitStyles;
        }

        /// <summary>
        /// Instances are built only through this factory because the constructor is private.
        /// </summary>
        public static CannotGangDevicesWithDifferentButtonKitStyles Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangDevicesWithDifferentButtonKitStyles(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true to allow the command and false to block it; the target must be a
        /// GraphicalControlStation or a ControlStation, since any other type fails the cast.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation controlStation = null;
            if (target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                controlStation = (ControlStation)target;
            }

            OpeningType advancedOpeningDevice = OpeningType.None,
                    oppositeOpeningDevice = OpeningType.None;
            ModelInfo modelInfo = null;

            // An empty station has no style to conflict with, so anything may join it; this also
            // lets a gang into an empty station pass without looking at any of its devices.
            if (controlStation.GetControlStationDevices().Count == 0)
            {
                return true;
            }
            else if (command is MoveChildCommand && ((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation))
            {
                // Reordering a device within its own station does not change the mix of styles, so
                // it passes.
                return true;
            }
            else if (command is MoveBeforeOrAfterChildCommand && ((MoveBeforeOrAfterChildCommand)command).Child.BelridorParent.Equals(controlStation))
            {
                return true;
            }
            else if (command is AddNewControlStationChildCommand)
            {
                modelInfo = ((AddNewControlStationChildCommand)command).ModelInfo;
            }
            else if (command is AddNewDeviceCommand)
            {
                modelInfo = ((AddNewDeviceCommand)command).Template.ModelInfo;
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
                // Every device of every station being ganged is checked as a move into this
                // station, and All stops at the first device that fails.
                return ((GangGraphicalControlStationCommand)command).GraphicalControlStations.Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).All(csd =>
                {
                    ICommand validationcommand = new MoveChildCommand(controlStation, csd);
                    return ValidateRule(validationcommand, controlStation);
                });
            }
            

            // Commands not matched above leave modelInfo null, so the device's opening type stays
            // None and the None clause below returns true before modelInfo is ever dereferenced.
            if (modelInfo != null)
            {
                advancedOpeningDevice = modelInfo.ControlStationDeviceInfo.OpeningType;
            }

            oppositeOpeningDevice = controlStation.ButtonKitStyle;

            // Example: a device with one opening type going into a station whose button kit style
            // is a different, non-None type fails unless its device type is exempt, the station
            // allows all gangable devices regardless of opening type, or every device already in
            // it is an RA3 or Caseta wireless mount.
            if (advancedOpeningDevice == oppositeOpeningDevice ||
                advancedOpeningDevice == OpeningType.None ||
                oppositeOpeningDevice == OpeningType.None ||
                modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType() ||
                controlStation.IsAllGangableDevicesIrrespectiveOfOpeningType ||
                controlStation.ObservableControlStationDevices.Where(p => (p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.RA3_WIRELESS_MOUNT && p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.CASETA_WIRELESS_MOUNT)).Count() == 0)
            {
                return true;
            }
            return false;
        }
    }
}
