/*
 * Refuses, before a command runs, any change that would put more keypads on a control station's
 * faceplate than its gang limit allows. ValidateRule takes the station from the target, unwrapping
 * a graphical station; for a pasted 4-gang pedestal station it takes the station from the paste
 * source instead. Pure reorders are let through. Otherwise the incoming gang count is added to the
 * station's current device count and compared with a limit taken from the colour group, a feature
 * flag for certain keypads, or the device model. Exceeding the limit throws
 * PreValidationException, while the other refusals return false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal class MaxNumControlStationPerGang : PreValidationBusinessRuleBase
{
    private MaxNumControlStationPerGang(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        : base(commandType, domainObjectType, errorMessageStringKey)
    {
        // Sets the error code that the gang-size PreValidationException carries.
        businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumGangsizeExceed;
    }

    public static MaxNumControlStationPerGang Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
    {
        return new MaxNumControlStationPerGang(domainObjectType, commandType, errorMessageStringKey);
    }

    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        ControlStation? controlStation = null;
        if (target is GraphicalControlStation)
        {
            controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
        }
        else
        {
            controlStation = target as ControlStation;
        }

        if (command is PasteCommand)
        {
            var pasteCommand = (PasteCommand)command;
            // Pastes of device locations skip this rule entirely.
            if (PasteTypesExtensionMethods.IsInProgress(PasteTypes.DeviceLocation))
            {
                return true;
            }

            // An area holding a 4-gang pedestal station may be pasted only as an area paste with
            // the devices-and-equipments option, and any other paste of it is refused.
            if (pasteCommand.Source is Area && ((Area)pasteCommand.Source).IsAreaHavePedestalWith4Gang())
            {
                if (!(PasteTypesExtensionMethods.IsInProgress(PasteTypes.Area) && PasteTypesExtensionMethods.IsSpecialAreaOptionSelected(PasteTypes.Area, PasteSpecialAreaOptionType.DevicesAndEquipments)))
                {
                    return false;
                }
            }
            else if (pasteCommand.Source is ControlStation)
            {
                var station = (ControlStation)pasteCommand.Source;
                // A pasted 4-gang pico pedestal station is checked against its own devices instead
                // of the target's.
                if (station.Is4GangPicoWithPedestal)
                {
                    controlStation = station;
                }
            }
        }

        if (controlStation != null)
        {
            // Moving a device within its own station does not change the gang count, so it is
            // allowed.
            if (command is MoveChildCommand && ((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation))
            {
                return true;
            }

            // Reordering inside the station is allowed unless it would place something to the left
            // of a QS slider.
            if (command is MoveBeforeOrAfterChildCommand && ((MoveBeforeOrAfterChildCommand)command).Child.BelridorParent.Equals(controlStation))
            {
                if (this.CheckWhetherTargetPlacementIsLeftOfQSSlider(controlStation, command))
                {
                    return false;
                }

                return true;
            }

            if (controlStation.ObservableControlStationDevices.Count > 0)
            {
                // Most commands add one device. Ganging stations instead adds the total gangs of
                // every device being moved; for example, devices of 1 and 2 gangs add 3.
                uint newlyAddedGangCount = 1;
                if (command is MoveBeforeOrAfterChildCommand)
                {
                    if (this.CheckWhetherTargetPlacementIsLeftOfQSSlider(controlStation, command))
                    {
                        return false;
                    }
                }
                else if (command is GangGraphicalControlStationCommand)
                {
                    var movingControlStationDevices = ((GangGraphicalControlStationCommand)command).GraphicalControlStations
                                                     .Select(gcs => gcs.AssociatedDomainObject)
                                                     .SelectMany(cs => cs.ObservableControlStationDevices);

                    // Stations carrying a QS slider are never ganged onto another station.
                    if (movingControlStationDevices.Any(csd => ((ControlStation)csd.BelridorParent).HasQSSliderDevice))
                    {
                        return false;
                    }

                    newlyAddedGangCount = (uint)movingControlStationDevices.Sum(csd => (int)csd.NumberOfGangs);
                }

                // Limits come from the first device that is not an architectural receptacle,
                // falling back to the first device when all of them are receptacles.
                var device = controlStation.ObservableControlStationDevices.FirstOrDefault(device => !device.ModelInfo.IsArchitecturalReceptacle())
                             ?? controlStation.ObservableControlStationDevices[0];

                uint maximumGangSize;
                if (controlStation.ColorFinish == ColorFinish.ColorGroup)
                {
                    maximumGangSize = controlStation.FaceplateSystemInfoFromColorGroup.MaximumGangSize;
                }
                else if (device.IsViertiKeypad && ((ModelAppearanceType.ViertiKeypads)device.ModelAppearance).GetNumberOfColumnsForViertiCSD() == 2
                         || (device.ModelAppearance is ModelAppearanceType.ThirdPartyAccessories and ModelAppearanceType.ThirdPartyAccessories.AisleLight))
                {
                    // For two-column Vierti keypads and aisle lights, the limit is the smaller of
                    // the feature-flag value and the model's maximum: a flag of 2 with a model
                    // maximum of 4 gives 2, and a flag of 6 with 4 gives 4.
                    var maximumgangsisePerLine = FeatureFlagUtilities.GetValues(FeatureFlagType.ViertiKeypad2GangLogic.GetFeatureFlagValue())?.FirstOrDefault();
                    _ = uint.TryParse(maximumgangsisePerLine, out var maximumgangsizeFromFeatureFlag);

                    if (maximumgangsizeFromFeatureFlag > device.ModelInfo.ControlStationDeviceInfo.MaximumGangsize)
                    {
                        maximumGangSize = device.ModelInfo.ControlStationDeviceInfo.MaximumGangsize;
                    }
                    else
                    {
                        maximumGangSize = maximumgangsizeFromFeatureFlag;
                    }
                }
                else
                {
                    maximumGangSize = device.ModelInfo.ControlStationDeviceInfo.MaximumGangsize;
                }

                // Compares the current device count plus the incoming gangs with the limit. With a
                // limit of 4, three devices plus one is allowed, while four plus one throws.
                if (controlStation.GetControlStationDevices().Count + newlyAddedGangCount > maximumGangSize)
                {
                    var faceplate = controlStation.ColorFinish == ColorFinish.ColorGroup ? controlStation.FaceplateSystemInfoFromColorGroup.FaceplateSystem : device.FaceplateSystemInfo.FaceplateSystem;
                    // The three-series faceplate is shown with a localized description, and other
                    // faceplates show their enum value string.
                    var faceplateDesc = faceplate == InfoObjects.ModelInfo.FaceplateSystem.ThreeSeries ? VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKeyConstants.IDS_LT_GT_SERIES) : faceplate.GetValueString();
                    throw new PreValidationException(I18NStringKeyConstants.IDS_CANT_ADD_CONTROL_STATION_DEVICE_TO_X_FACEPLATE_SYSTEM_AS_CGANGSIZE_EXCEEDED_X, this.businessRulesErrorCodeEnum, faceplateDesc, maximumGangSize);
                }
            }
        }

        return true;
    }

    private bool CheckWhetherTargetPlacementIsLeftOfQSSlider(ControlStation controlStation, ICommand command)
    {
        // Applies only when the station's first device is a QS slider.
        if (controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSSlider)
        {
            var command1 = (MoveBeforeOrAfterChildCommand)command;
            // The insertion index is the reference child's index, plus one when moving after it,
            // so 0 means the new position is before the slider. Colour-group children are refused
            // regardless of position.
            if ((controlStation.ObservableControlStationDevices.IndexOf((ControlStationDevice)command1.RefChild) + (command1.MoveBefore ? 0 : 1)) == 0 || command1.Child.ObjectType == ObjectType.ColorGroup)
            {
                return true;
            }
        }
        return false;
    }

}
