/*
 * Decides whether a device may join a control station, given the faceplate systems of both. After
 * getting the station and the incoming device's model info from the command, it passes when
 * neither side has a faceplate system and fails when only one side has one. When both have one, it
 * first rejects opening-type mismatches that have no counterpart model and counterparts that are
 * not part of the current product. It then allows a same-system match subject to Pico wallplate
 * and gangability checks, a recessed-plate and predefined-faceplate pairing in some products, or
 * any pairing the station reports as gangable. Gang commands are checked device by device through
 * simulated moves.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class determines we can gang Control Station device with same faceplate system.
    /// </summary>
    [BelridorDependencyInject(IocKeyConstants.PreValidationBusinessRuleKey)]
    internal class CannotGangDifferentFacePlateSystemDevices : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// The base constructor takes the command type first, the reverse of this constructor's
        /// parameter order.
        /// </summary>
        private CannotGangDifferentFacePlateSystemDevices(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // This rule reports the same error code as the common-colours rule.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CANNOT_GANG_CONTROLSTATION_DEVICES_WITH_NO_COMMON_COLORS;
        }

        public static CannotGangDifferentFacePlateSystemDevices Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangDifferentFacePlateSystemDevices(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true to allow the command; the target must be a GraphicalControlStation or a
        /// ControlStation.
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

            FaceplateSystemInfo modelFaceplateSystemInfo = null;

            ModelInfo modelInfo = null;

            // An empty station has no faceplate system to conflict with.
            if (controlStation.GetControlStationDevices().Count == 0)
            {
                return true;
            }
            else if (command is MoveChildCommand && ((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation))
            {
                // A device moved within its own station passes.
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
            else if (command is MoveChildCommand)
            {
                modelInfo = ((ControlStationDevice)((MoveChildCommand)command).Child).ModelInfo;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                modelInfo = ((ControlStationDevice)((MoveBeforeOrAfterChildCommand)command).Child).ModelInfo;
            }
            else if (command is AddNewDeviceCommand)
            {
                modelInfo = ((AddNewDeviceCommand)command).Template.ModelInfo;
            }
            else if (command is GangGraphicalControlStationCommand)
            {
                // Each device of every station being ganged is treated as a move into this
                // station, and All stops at the first failure.
                return ((GangGraphicalControlStationCommand)command).GraphicalControlStations.Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).All(csd =>
                {
                    // Create a temporary command for validation
                    ICommand validationcommand = new MoveChildCommand(controlStation, csd);
                    return ValidateRule(validationcommand, controlStation);
                });
            }
           

            // Commands not matched above, such as a paste, leave modelInfo null, so the model side
            // counts as having no faceplate system.
            if (modelInfo != null)
            {
                modelFaceplateSystemInfo = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo;
            }

            // When neither side has a faceplate system, they cannot clash.
            if (modelFaceplateSystemInfo == null && controlStation.FaceplateSystemInfo == null)
            {
                return true;
            }
            else if (modelFaceplateSystemInfo != null && controlStation.FaceplateSystemInfo != null)
            {
                //To check whether modelinfo has counterpart for the faceplate style
                ModelInfo counterPartModelInfo = modelInfo.GetModelForFaceplateAndOpeningType(controlStation.FaceplateSystemInfo.FaceplateSystem, controlStation.ButtonKitStyle, controlStation.IsAllGangableDevicesIrrespectiveOfOpeningType);

                //If control station is Pico or modelinfo is pico and any has some counterpart device in target faceplate and 
                //if there are valid devices in cs other than null devices, it must be same have same openingtype

                if (modelInfo.ControlStationDeviceInfo.OpeningType != OpeningType.None &&
                    controlStation.ButtonKitStyle != OpeningType.None &&
                    !modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType() &&
                controlStation.ObservableControlStationDevices.Where(p => (p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.RA3_WIRELESS_MOUNT && p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.CASETA_WIRELESS_MOUNT)).Count() != 0 &&
                    controlStation.ButtonKitStyle != modelInfo.ControlStationDeviceInfo.OpeningType &&
                    counterPartModelInfo == null)
                {
                    return false;
                }
                // A counterpart that exists but is not among the current product's models cannot
                // be used, so the device is refused.
                if (counterPartModelInfo != null && !ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(counterPartModelInfo.Id))
                {
                    return false;
                }


                if (modelFaceplateSystemInfo.FaceplateSystem == controlStation.FaceplateSystemInfo.FaceplateSystem)
                {
                    bool isPicoInternationalWallplates = controlStation.IsPicoInternationalWallPlates;
                    bool isModelPico = modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button();
                    // True only when both flags agree: a Pico-type model needs Pico international
                    // wallplates, and a non-Pico model needs their absence. Example: wallplates
                    // true and a non-Pico model gives false, which blocks the device only on a
                    // predefined faceplate. On any system, the station's IsGangableWith must also
                    // agree.
                    bool picoDevicesValid = (isPicoInternationalWallplates && isModelPico) || (!isPicoInternationalWallplates && !isModelPico);
                    if ((modelFaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PredefinedFaceplate && !picoDevicesValid) || !controlStation.IsGangableWith(modelInfo.ControlStationDeviceInfo))
                    {
                        return false;
                    }
                    return true;
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {

                    // In Quantum Resi or RA3 products, a predefined recessed plate and a
                    // predefined faceplate may be mixed in either direction, provided the model
                    // has a faceplate style counterpart.
                    if (((modelFaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PredefinedRecessedPlateQuantum
                        && controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PredefinedFaceplate) || (
                        modelFaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PredefinedFaceplate
                        && controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PredefinedRecessedPlateQuantum))
                        && modelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo != null)
                        {
                            return true;
                        }

                }

                //At this point ModelInfo FaceplateSystem is not equal to ControlStation FaceplateSystem
                //But Check whether current device gangable with CC
                if (controlStation.IsGangableWith(modelInfo.ControlStationDeviceInfo))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Exactly one side has a faceplate system, so the two cannot fit together.
                return false;
            }
        }
    }
}
