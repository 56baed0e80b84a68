/*
 * Decides, before a command runs, whether a device may join a control station that already holds
 * devices. ValidateRule resolves the station and lets same-station moves and adds to an empty
 * station through. It then derives the incoming device's info and gangable flag from the command
 * type. A gang command is instead checked by re-running the rule once per device of the ganged
 * stations, as a move into this station. The incoming info then meets a fixed sequence of
 * rejections, and the first that fires returns false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.ObjectModel;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///   Cannot Gang Non Gangable Control Station Devices
    /// </summary>
    internal class CannotGangNonGangableControlStationDevices : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Stores the rule-specific error code so a failure reports
        /// CannotGangNonGangableControlStationDevicesError. The base call takes the command type
        /// before the domain object type.
        /// </summary>
        private CannotGangNonGangableControlStationDevices(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotGangNonGangableControlStationDevices;
        }
        
        /// <summary>
        /// The constructor is private, so instances are only built through this factory.
        /// </summary>
        public static CannotGangNonGangableControlStationDevices Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangNonGangableControlStationDevices(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation controlStation = null;
            
            // The rule always checks the ControlStation behind a graphical station. Any other
            // target is cast directly and must already be a ControlStation.
            if (target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                controlStation = (ControlStation)target;
            }

            // Reordering a device inside the station it already belongs to brings nothing new onto
            // the station, so it passes before any compatibility check. In the gang branch below,
            // devices already on this station pass here.
            if ((command is MoveChildCommand) && (((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation)))
            {
                // Same parent movement should be allowed
                return true;
            }

            if ((command is MoveBeforeOrAfterChildCommand) && (((MoveBeforeOrAfterChildCommand)command).Child.BelridorParent.Equals(controlStation)))
            {
                // Same parent movement should be allowed
                return true;
            }

            // Read once here and reused by the count checks and the per-device loop further down.
            var existingControlStationDevices = controlStation.GetControlStationDevices();

            // The number of existing buttons are zero so intital button adding should be allowed for all buttons
            if (existingControlStationDevices.Count == 0)
            {
                return true;
            }

            // Starts as gangable. Each command branch below overwrites it, and the info, from the
            // incoming model's ControlStationDeviceInfo.
            bool addedControlStationDeviceIsGangable = true;
            ControlStationDeviceInfo controlStationDeviceInfo = null;
            if (command is AddNewControlStationChildCommand)
            {
                AddNewControlStationChildCommand addNewControlStationChildCommand = (AddNewControlStationChildCommand)command;
                // A model without ControlStationDeviceInfo counts as not gangable, which fails the
                // rule later because the station is known to be non-empty here.
                if (addNewControlStationChildCommand.ModelInfo.ControlStationDeviceInfo != null)
                { 
                    addedControlStationDeviceIsGangable = addNewControlStationChildCommand.ModelInfo.ControlStationDeviceInfo.IsGangable;
                }
                else
                {
                    addedControlStationDeviceIsGangable = false;
                }

                controlStationDeviceInfo = addNewControlStationChildCommand.ModelInfo.ControlStationDeviceInfo;
            }
            else if (command is AddNewDeviceCommand)
            {
                controlStationDeviceInfo = ((AddNewDeviceCommand)command).Template.ModelInfo.ControlStationDeviceInfo;
                // Applies the same null-means-not-gangable rule as the branch above, folded into
                // one expression.
                addedControlStationDeviceIsGangable = controlStationDeviceInfo != null && controlStationDeviceInfo.IsGangable;
            }
            else if (command is MoveChildCommand)
            {
                // For a move, the flags come from the model of the device being moved in from
                // another station.
                ControlStationDevice movedControlStationDevice = ((MoveChildCommand)command).Child as ControlStationDevice;
                addedControlStationDeviceIsGangable = movedControlStationDevice.ModelInfo.ControlStationDeviceInfo.IsGangable;
                controlStationDeviceInfo = movedControlStationDevice.ModelInfo.ControlStationDeviceInfo;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                ControlStationDevice movedControlStationDevice = ((MoveBeforeOrAfterChildCommand)command).Child as ControlStationDevice;
                addedControlStationDeviceIsGangable = movedControlStationDevice.ModelInfo.ControlStationDeviceInfo.IsGangable;
                controlStationDeviceInfo = movedControlStationDevice.ModelInfo.ControlStationDeviceInfo;
            }
            else if (command is GangGraphicalControlStationCommand)
            {
                // Each device on every station being ganged is wrapped in a MoveChildCommand into
                // this station and validated recursively, and one failure rejects the whole gang.
                // Example: devices A and B run ValidateRule twice. If B already belongs to this
                // station, its check returns true at the same-parent shortcut.
                return ((GangGraphicalControlStationCommand)command).GraphicalControlStations
                .Select(gcs => gcs.AssociatedDomainObject)
                .SelectMany(cs => cs.ObservableControlStationDevices)
                .All(csd =>
                {
                    ICommand moveChildCommand = new MoveChildCommand(controlStation, csd);
                    return this.ValidateRule(moveChildCommand, controlStation);
                });
            }
            else if (command is AddNewPalladiomThermostatWithoutControllerCommand)
            {
                // All Palladiom thermostats should be the only zonable on the ControlStation,
                // AddNewPalladiomThermostatWithoutControllerCommand must have been called because
                // it was determined that there are already zonables and as such should be disallowed
                return false;
            }

            // Euro-faceplate devices never join a non-empty station, except Pico and 4-button
            // shade types. This applies only when the configured product is Quantum, standalone or
            // myRoom. A null info skips this check.
            if (existingControlStationDevices.Count > 0 && controlStationDeviceInfo != null && this.IsEuroKeyPadforNewDesignTool(controlStationDeviceInfo))
            {
                return false;
            }

            // Architrave-appearance devices may only gang with each other; see the helper for the
            // cases.
            if(controlStationDeviceInfo == null || !this.IsHWISlimKeypadWithSeeTouchAppearanceTypeGangable(controlStation, controlStationDeviceInfo))
            {
                return false;
            }

            // Two international keypads of different families may not share a station.
            if (this.AreHWIandHWQSInternationalKeypadsTryToGang(controlStation, controlStationDeviceInfo))
            {
                return false;
            }

            // On architrave button kits, SeeTouch and non-SeeTouch keypads may not be mixed.
            if (AreHWIAndHWQSKeypadsNotGanagable(controlStation, controlStationDeviceInfo))
            {
                return false;
            }

            // Oblania and non-Oblania keypads may not be mixed in either direction.
            if (AreOblaniaAndNonOblaniaKeypadNotGanagable(existingControlStationDevices, controlStationDeviceInfo))
            {
                return false;
            }

            // The number of existing buttons are greater than zero and the added button is not gangable then validation error
            if (existingControlStationDevices.Count > 0 && !addedControlStationDeviceIsGangable)
            {
                // With devices already present, a non-gangable incoming device fails.
                return false;
            }

            // All the existing buttons are not ganagble then validation error
            foreach (ControlStationDevice existingControlStationDevice in existingControlStationDevices)
            {
                if (!existingControlStationDevice.ModelInfo.ControlStationDeviceInfo.IsGangable)
                {
                    return false;
                }
                if (IsEuroKeyPadforNewDesignTool(existingControlStationDevice.ModelInfo.ControlStationDeviceInfo))
                {
                    return false;
                }
            }

            // Existing opening Type and controlstationDeviceinfo opening Type is different and the counter part deviceinfo bases ControlstationInfo is not gangable
            if (controlStation.ButtonKitStyle != controlStationDeviceInfo.OpeningType && controlStationDeviceInfo.OpeningStyleCounterPartInfo != null &&
                !controlStationDeviceInfo.OpeningStyleCounterPartInfo.ControlStationDeviceInfo.IsGangable)
            {
                    return false;
            }

            return true;
        }

        private bool IsEuroKeyPadforNewDesignTool(ControlStationDeviceInfo controlStationDeviceInfo)
        {
            // True only when all four conditions hold. The product type is read from the global
            // configuration, so the same device can pass or fail depending on the configured
            // product.
            if (controlStationDeviceInfo.FaceplateSystemInfo != null &&
                controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Euro &&
                !controlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button() &&
                GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                return true;
            }
            return false;
        }

        private bool IsHWISlimKeypadWithSeeTouchAppearanceTypeGangable(ControlStation controlStation, ControlStationDeviceInfo controlStationDeviceInfo)
        {
            bool isHWISlimKeypadGangable = true;

            // If either side uses the architrave appearance, both sides must. Example: existing
            // devices all architrave and the incoming one not gives false. The incoming one
            // architrave beside any non-architrave device also gives false. Neither side
            // architrave gives true.
            if (controlStation.GetControlStationDevices().All(device => this.IsHWISlim5ButtonIRDevice(device.ModelInfo)) || this.IsHWISlim5ButtonIRDevice(controlStationDeviceInfo.ModelInfo))
            {
                isHWISlimKeypadGangable = this.IsHWISlim5ButtonIRDevice(controlStationDeviceInfo.ModelInfo) &&
                    controlStation.GetControlStationDevices().All(device => this.IsHWISlim5ButtonIRDevice(device.ModelInfo));
            }

            return isHWISlimKeypadGangable;
        }

        private bool IsHWISlim5ButtonIRDevice(ModelInfo modelInfo)
        {
            // Compares the model's appearance against ArchitraveKeypads only; no other model data
            // is consulted.
            return modelInfo.ModelAppearance is ModelAppearanceType.ArchitraveKeypads;

        }

        private bool AreHWIandHWQSInternationalKeypadsTryToGang(ControlStation controlStation, ControlStationDeviceInfo controlStationDeviceInfo)
        {
            var existingControlStationDevices = controlStation.GetControlStationDevices();
            // Each side's family is the first entry of its family list, or Unknown when the list
            // is empty. The existing side uses the first device found with a non-empty list.
            var sourceDeviceFamily = controlStationDeviceInfo.ModelInfo.FamilyCategoryInfoList.Count > 0 ? controlStationDeviceInfo.ModelInfo.FamilyCategoryInfoList[0].FamilyType : FamilyType.Unknown;
            var targetDeviceFamily = FamilyType.Unknown;
            if (existingControlStationDevices.Count > 0)
            {
                var targetDevice =  existingControlStationDevices.FirstOrDefault(d => d.ModelInfo.FamilyCategoryInfoList.Count > 0);
                if(targetDevice!= null)
                {
                    targetDeviceFamily = targetDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
                }
            }

            // True only when the families differ and both are international keypads. Two devices
            // of the same international family, or an international keypad beside an Unknown one,
            // are not blocked here.
            return !sourceDeviceFamily.Equals(targetDeviceFamily) && sourceDeviceFamily.IsInternationalKeypad()&& targetDeviceFamily.IsInternationalKeypad();

        }

        private static bool AreHWIAndHWQSKeypadsNotGanagable(ControlStation controlStation, ControlStationDeviceInfo controlStationDeviceInfo)
        {
            var existingControlStationDevices = controlStation.GetControlStationDevices();

            // Applies only to architrave button kits, with known incoming info on a non-empty
            // station. It fails if either direction of SeeTouch mixing is found.
            return (controlStation.ButtonKitStyle == OpeningType.Architrave && controlStationDeviceInfo != null &&
                    existingControlStationDevices.Count > 0 && ( (IsSourceHWIKeypadNotGangable(existingControlStationDevices, controlStationDeviceInfo)) ||
                    (IsSourceHWQSKeypadNotGangable(existingControlStationDevices, controlStationDeviceInfo))));
        }

        private static bool AreOblaniaAndNonOblaniaKeypadNotGanagable(ReadOnlyCollection<ControlStationDevice> controlStationDevices, ControlStationDeviceInfo controlStationDeviceInfo)
        {

            // Target is Non Oblania and user is trying to place a oblania keypad
            if (controlStationDevices.Any(csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Oblania) &&
                controlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Oblania)
            {
                    return true;
            }
            // Target is Oblania and user is trying to place a non oblania keypad
            else if (controlStationDevices.Any(csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Oblania) &&
                        controlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Oblania)
            {
                    return true;
            }
            return false;
        }
       
        private static bool IsSourceHWIKeypadNotGangable(ReadOnlyCollection<ControlStationDevice> controlStationDevices, ControlStationDeviceInfo controlStationDeviceInfo)
        {
            // An incoming SeeTouch keypad is blocked when at least one existing device is not a
            // SeeTouch keypad.
            if (controlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchKeypad)
            {
                int nonSeeTouchDevicesCount = controlStationDevices.Count(device => device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.SeeTouchKeypad);

                return nonSeeTouchDevicesCount > 0 ? true : false;
            }

            return false;
        }

        private static bool IsSourceHWQSKeypadNotGangable(ReadOnlyCollection<ControlStationDevice> controlStationDevices, ControlStationDeviceInfo controlStationDeviceInfo)
        {
            // Mirrors the check above: an incoming non-SeeTouch device is blocked when at least
            // one existing device is a SeeTouch keypad.
            if (controlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.SeeTouchKeypad)
            {
                int seeTouchDevicesCount = controlStationDevices.Count(device => device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchKeypad);

                return seeTouchDevicesCount > 0 ? true : false;
            }

            return false;
        }
    }
}
