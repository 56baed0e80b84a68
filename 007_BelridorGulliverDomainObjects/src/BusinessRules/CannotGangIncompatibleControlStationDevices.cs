/*
 * Blocks device combinations that cannot share a control station, covering Pico cord-mount
 * stations and stations holding a QS slider. Each command kind applies its own cord-mount checks
 * and supplies the incoming device type. A gang command is expanded into simulated moves of every
 * ganged device into the target, and each move is checked recursively. When the station has a QS
 * slider and the device type is known, that type's slider-compatibility check decides; otherwise
 * the device is allowed.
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
    /// This class determines incompatible Control station devices that need not be ganged together eg. Waterheater, HVAC etc
    /// </summary>
    [BelridorDependencyInject(IocKeyConstants.PreValidationBusinessRuleKey)]
    internal class CannotGangIncompatibleControlStationDevices : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The base constructor takes the command type first, the reverse of this constructor's
        /// parameter order.
        /// </summary>
        private CannotGangIncompatibleControlStationDevices(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
             : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotGangIncompatibleControlStationDevices;
        }

        public static CannotGangIncompatibleControlStationDevices Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangIncompatibleControlStationDevices(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true to allow the command; the target must be a GraphicalControlStation or a
        /// ControlStation.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation targetControlStation;
            // Stays true unless the QS slider check below turns it false.
            bool isGangable = true;

            if (target is GraphicalControlStation)
            {
                targetControlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                targetControlStation = (ControlStation)target;
            }

            // Undefined means no device type was found, which skips the QS slider check and allows
            // the command.
            ControlStationDeviceType controlStationDeviceType = ControlStationDeviceType.Undefined;

            if (command is AddNewControlStationChildCommand)
            {
                // A cord-mount station takes no new device at all, even when it is empty.
                if (targetControlStation.UsePicoCordMount)
                {
                    return false;
                }
                controlStationDeviceType = ((AddNewControlStationChildCommand)command).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;

            }
            else if (command is AddNewDeviceCommand)
            {
                if (targetControlStation.UsePicoCordMount)
                {
                    return false;
                }
                controlStationDeviceType = ((AddNewDeviceCommand)command).Template.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            }
            else if (command is MoveChildCommand)
            {
                // If the child is not a ControlStationDevice, the type stays Undefined and the
                // move is allowed.
                if (((MoveChildCommand)command).Child is ControlStationDevice sourceDevice)
                {
                    // A move within the device's own station passes.
                    if (sourceDevice.BelridorParent == targetControlStation)
                    {
                        return true;
                    }

                    // A cord-mount target may take a moved device only while it is empty.
                    if (targetControlStation.UsePicoCordMount &&
                        targetControlStation.GetControlStationDevices().Count > 0)
                    {
                        return false;
                    }

                    // A device cannot leave a cord-mount station for another station.
                    if (sourceDevice.BelridorParent is ControlStation sourceCs &&
                        sourceCs.UsePicoCordMount)
                    {
                        return false;
                    }

                    controlStationDeviceType = sourceDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                }
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                if (((MoveBeforeOrAfterChildCommand)command).Child is ControlStationDevice sourceDevice)
                {
                    if (sourceDevice.BelridorParent == targetControlStation)
                    {
                        return true;
                    }

                    // Unlike a plain move, this rejects a cord-mount target even when it has no
                    // devices.
                    if (targetControlStation.UsePicoCordMount)
                    {
                        return false;
                    }

                    if (sourceDevice.BelridorParent is ControlStation sourceCs &&
                        sourceCs.UsePicoCordMount)
                    {
                        return false;
                    }

                    controlStationDeviceType = sourceDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                }
            }
            else if (command is PasteCommand pasteCommand)
            {
                // Pasting anything that is not a device is allowed.
                if (!(pasteCommand.Source is ControlStationDevice sourceDevice))
                {
                    return true;
                }

                // Cord-mount checks apply only when pasting into a station that already has
                // devices; a paste into an empty station goes straight on to the slider check.
                if (targetControlStation.GetControlStationDevices().Count > 0)
                {
                    if (targetControlStation.UsePicoCordMount)
                    {
                        return false;
                    }

                    if (sourceDevice.BelridorParent is ControlStation sourceCs &&
                        sourceCs.UsePicoCordMount)
                    {
                        return false;
                    }
                }

                controlStationDeviceType = sourceDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            }
            else if (command is GangGraphicalControlStationCommand)
            {
                // Each device is checked as a move into the target, so a device from a cord-mount
                // station, or any device going into a non-empty cord-mount target, blocks the
                // gang; All stops at the first failure.
                var gangedDevices = ((GangGraphicalControlStationCommand)command).GraphicalControlStations.Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).ToList();
                if (targetControlStation.UsePicoCordMount &&
                    targetControlStation.GetControlStationDevices().Count + gangedDevices.Count(csd => csd.BelridorParent != targetControlStation) > 1)
                {
                    return false;
                }
                return gangedDevices.All(csd =>
                {
                    // Create a temporary command for validation
                    ICommand validationcommand = new MoveChildCommand(targetControlStation, csd);
                    return ValidateRule(validationcommand, targetControlStation);
                });
            }

            // Example: in a station with a QS slider, an incoming device whose type returns false
            // from IsGangableWithQSSlider is blocked; in a station without a slider, every known
            // type passes.
            if (targetControlStation.HasQSSliderDevice && controlStationDeviceType != ControlStationDeviceType.Undefined)
            {
                isGangable = controlStationDeviceType.IsGangableWithQSSlider();
            }

            return isGangable;
        }
    }
}
