/*
 * Manages how an area template reacts when one of its settings changes, and keeps its sub-settings
 * and assigned areas consistent with the new value. SetPropertyInternal is the central switch for
 * this. For each named property it tears down the sub-settings that belong to the old value,
 * stores the new value, builds the sub-settings for the new value, revalidates the affected area
 * item types and raises change notifications. The partial class also links the template to its
 * generating Area and its SpaceType through association callbacks, and restricts child moves to
 * time clock event templates. It loads a template's fields from the project database by id and
 * copies a template into an Area or a Project, reusing the Area's existing child template when it
 * has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate : ProjectDomainObjectBase,
        IAssociationObject<AreaTemplate, Area>,
        IAssociationObject<AreaTemplate, SpaceType>
    {
        /// <summary>
        /// Runs AddNewManualControlTemplateSettingCommand and casts the result of Execute to
        /// AreaTemplate. The returned setting is whichever entry sits last in that template's
        /// ChildManualControlTemplateSettings, so the caller gets the new setting only if the
        /// command leaves it at the end of the list.
        /// </summary>
        public ManualControlTemplateSetting AddNewManualControlTemplateSetting(ManualControlType manualControlType, AreaControlFunctionType functionType)
        {
            AreaTemplate clone = (AreaTemplate)new AddNewManualControlTemplateSettingCommand(this, manualControlType, functionType).Execute();
            return clone.ChildManualControlTemplateSettings[clone.ChildManualControlTemplateSettings.Count - 1];
        }

        /// <summary>
        /// Same flow as the overload above, except that the command is given an explicit button
        /// group info instead of a function type.
        /// </summary>
        public ManualControlTemplateSetting AddNewManualControlTemplateSetting(ManualControlType manualControlType, StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            AreaTemplate clone = (AreaTemplate)new AddNewManualControlTemplateSettingCommand(this, manualControlType, standAloneQSTemplateButtonGroupInfo).Execute();
            return clone.ChildManualControlTemplateSettings[clone.ChildManualControlTemplateSettings.Count - 1];
        }

        /// <summary>
        /// Internal overload that takes the button group chosen by the public overload below. It
        /// reads back the last entry of ChildSecuredAccessTemplateSettings in the same way the
        /// manual control methods do.
        /// </summary>
        internal SecuredAccessTemplateSetting AddNewSecuredAccessTemplateSetting(StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            AreaTemplate clone = (AreaTemplate)new AddNewSecuredAccessTemplateSettingCommand(this, standAloneQSTemplateButtonGroupInfo).Execute();
            return clone.ChildSecuredAccessTemplateSettings[clone.ChildSecuredAccessTemplateSettings.Count - 1];
        }

        /// <summary>
        /// Chooses the button group for a new secured access setting, then delegates to the
        /// internal overload. The scene select group is the default.
        /// </summary>
        public SecuredAccessTemplateSetting AddNewSecuredAccessTemplateSetting()
        {
            bool isQSProject = Project.Fetch().IsQuantumSelectProject;
            bool isQandAreaTemplate = QuantumFunctions != QuantumFunctionType.None;

            StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo =
                StandAloneQSTemplateButtonGroupInfo.Fetch(sceneSelectStandaloneQSTemplateButtonGroupInfoId);
            // The keypad enable/disable group replaces the default when the project is a
            // QuantumSelect project or when any QuantumFunctions flag is set. For example, a
            // non-QuantumSelect project with QuantumFunctions None keeps the scene select group,
            // while the same template with any quantum flag set gets the keypad group.
            if (isQSProject || isQandAreaTemplate)
            {
                standAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(keypadEnableDisableStandaloneQSTemplateButtonGroupInfoId);
            }
            return AddNewSecuredAccessTemplateSetting(standAloneQSTemplateButtonGroupInfo);
        }

        /// <summary>
        /// Applies one named property change and returns the previous value. Each case follows the
        /// same pattern: it stops early when the value is unchanged, removes the sub-settings of
        /// the old value, assigns the backing field, adds the sub-settings of the new value,
        /// validates the assigned areas for the item types it touched, and raises notifications.
        /// Names that no case matches go to the base class, whose return value becomes the old
        /// value.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation sees the proposed value before any case modifies fields or child
            // settings.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            // Collects item types whose dependent item types must be revalidated once the switch
            // has finished. A case that returns early adds nothing, so the loop after the switch
            // does no work for unchanged values.
            List<AreaItemType> affectedAreaItems = new List<AreaItemType>();

            switch (propertyName)
            {
                case "AutoOnTemplateType":
                    AreaTemplateType baseOnTemplateInNewValue = (AreaTemplateType)propertyValue;
                    oldValue = autoOnTemplateType;

                    if (autoOnTemplateType == baseOnTemplateInNewValue)
                        break;

                    // Tears down the settings that the outgoing auto-on type created. This runs
                    // before the field is overwritten, so the switch still reads the old type.
                    switch (autoOnTemplateType)
                    {
                        case AreaTemplateType.TimeClock:
                            RemoveTimeClockEventTemplate(TimeClockEventCommandType.SetLightsOnLevel);
                            break;
                        case AreaTemplateType.GuestPresenceDetection:
                            RemoveGuestPresenceDetectionTemplateSettings(GuestPresenceDetectionType.SetLightsLevel);
                            affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                            break;
                        // OccVac occupancy settings are shared with auto-off. They are removed
                        // only when auto-off does not also use OccVac. For example, changing
                        // auto-on from OccVac to TimeClock while auto-off is OccVac keeps the
                        // occupancy settings and skips the Occupancy revalidation.
                        case AreaTemplateType.OccVac:
                            if (AutoOffTemplateType != AreaTemplateType.OccVac)
                            {
                                RemoveTemplateSettings((AreaTemplateType)oldValue);
                                affectedAreaItems.Add(AreaItemType.Occupancy);
                            }
                            break;
                        default:
                            RemoveTemplateSettings((AreaTemplateType)oldValue);
                            break;
                    }
                    // The field is assigned before the paired auto-off type is reset below, so any
                    // read of AutoOnTemplateType during that reset already returns the new value
                    // rather than the one being replaced.
                    autoOnTemplateType = baseOnTemplateInNewValue;

                    // When auto-off was mirroring the old auto-on type and that type must stay
                    // paired, auto-off is cleared through its property, so its own teardown also
                    // runs.
                    if (AutoOffTemplateType.IsLightsAutoOffAndOnNeedInSync() && AutoOffTemplateType == (AreaTemplateType)oldValue)
                        AutoOffTemplateType = AreaTemplateType.None;

                    // Builds the settings for the incoming type. Types not listed here create
                    // nothing.
                    switch (autoOnTemplateType)
                    {
                        case AreaTemplateType.TimeClock:
                            AddNewTimeClockEventTemplate(TimeClockEventCommandType.SetLightsOnLevel);
                            break;
                        case AreaTemplateType.OccVac:
                            // Occupancy settings are created only when none exist, because
                            // auto-off OccVac may already own them.
                            if (OccupancyTemplateSettings == null)
                            {
                                AddNewOccupancyTemplateSettings();
                                affectedAreaItems.Add(AreaItemType.Occupancy);
                            }
                            break;
                        case AreaTemplateType.GuestPresenceDetection:
                            AddNewGuestPresenceDetectionTemplateSetting();
                            affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                            break;

                    }

                    // Pairs auto-off with the new auto-on type when that type requires both to
                    // match. This runs after the settings are added, so the auto-off setter sees
                    // the template in its new state.
                    if (AutoOnTemplateType.IsLightsAutoOffAndOnNeedInSync())
                        AutoOffTemplateType = AutoOnTemplateType;

                    // Brings the daylight harvesting level in line with the new auto-on type,
                    // using the lights-on time clock command.
                    UpdateLevelForDaylightHarvesting(AutoOnTemplateType, TimeClockEventCommandType.SetLightsOnLevel);

                    // Both directions are revalidated because the pairing above can change
                    // auto-off as well.
                    ValidateAssignedAreas(AreaItemType.LightsAutoOn);
                    ValidateAssignedAreas(AreaItemType.LightsAutoOff);

                    RaisePropertyChangeAndMarkDirty("AutoOnTemplateType");
                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                // Mirror of the auto-on case with the roles swapped. The differences are that
                // teardown uses the lights-off command and that AfterHours only exists on this
                // side.
                case "AutoOffTemplateType":
                    AreaTemplateType baseOffTemplateInNewValue = (AreaTemplateType)propertyValue;
                    oldValue = autoOffTemplateType;

                    if (autoOffTemplateType == baseOffTemplateInNewValue)
                        break;

                    switch (autoOffTemplateType)
                    {
                        case AreaTemplateType.TimeClock:
                            RemoveTimeClockEventTemplate(TimeClockEventCommandType.SetLightsOffLevel);
                            break;
                        // As with auto-on, the shared occupancy settings survive when the other
                        // direction still uses OccVac.
                        case AreaTemplateType.OccVac:
                             if (AutoOnTemplateType != AreaTemplateType.OccVac)
                             {
                                 RemoveTemplateSettings(autoOffTemplateType);
                                 affectedAreaItems.Add(AreaItemType.Occupancy);
                             }
                             break;
                        case AreaTemplateType.GuestPresenceDetection:
                             RemoveGuestPresenceDetectionTemplateSettings(GuestPresenceDetectionType.SetLightsLevel);
                             affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                             break;
                        default:
                             RemoveTemplateSettings(autoOffTemplateType);
                             break;
                    }
                    // Assigned before the auto-on reset below, so the pairing check in the auto-on
                    // setter compares against the new auto-off value.
                    autoOffTemplateType = baseOffTemplateInNewValue;

                    //Logic changed to Synchronize as per requirement
                    if (AutoOnTemplateType.IsLightsAutoOffAndOnNeedInSync() && AutoOnTemplateType == (AreaTemplateType)oldValue)
                        AutoOnTemplateType = AreaTemplateType.None;

                    switch (autoOffTemplateType)
                    {
                        case AreaTemplateType.TimeClock:
                            AddNewTimeClockEventTemplate(TimeClockEventCommandType.SetLightsOffLevel);
                            break;
                        case AreaTemplateType.OccVac:
                             if (OccupancyTemplateSettings == null)
                             {
                                 AddNewOccupancyTemplateSettings();
                                 affectedAreaItems.Add(AreaItemType.Occupancy);
                             }
                             break;
                        // AfterHours creates its own setting and immediately revalidates the
                        // OccVac advanced settings and secured access options that depend on it.
                        // Leaving AfterHours falls through to the default removal above.
                        case AreaTemplateType.AfterHours:
                            AddNewAfterHourTemplateSetting();
                            ValidateAssignedAreas(AreaItemType.OccVacAdvancedSettings);
                            ValidateAssignedAreas(AreaItemType.SecuredAccessOptions);
                            break;
                        case AreaTemplateType.GuestPresenceDetection:
                             AddNewGuestPresenceDetectionTemplateSetting();
                             affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                             break;
                    }

                    if (AutoOffTemplateType.IsLightsAutoOffAndOnNeedInSync())
                        AutoOnTemplateType = AutoOffTemplateType;

                    UpdateLevelForDaylightHarvesting(AutoOffTemplateType, TimeClockEventCommandType.SetLightsOffLevel);

                    ValidateAssignedAreas(AreaItemType.LightsAutoOff);
                    ValidateAssignedAreas(AreaItemType.LightsAutoOn);

                    RaisePropertyChangeAndMarkDirty("AutoOffTemplateType");
                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                // A Notes change touches no child settings. It only marks the template dirty and
                // refreshes IsUnappliedAndEmptyAreaTemplate, which depends on the notes.
                case "Notes":
                    string newNotes = (string)propertyValue;
                    oldValue = notes;

                    if ((string)oldValue == newNotes)
                        break;

                    notes = newNotes;

                    RaisePropertyChangeAndMarkDirty("Notes");
                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                // The LightsType flag value decides whether the lighting controls survive.
                case "LightsType":
                    LightsType newLightsType = (LightsType)propertyValue;
                    oldValue = lightsType;
                    if (lightsType == newLightsType)
                        break;
                    lightsType = newLightsType;

                    // None and exactly WhiteTune both clear auto-on, auto-off and daylight
                    // harvesting. The custom manual control settings that have the Lights function
                    // flag are also removed. The loop iterates a ToList snapshot so it can remove
                    // items from the live collection.
                    if (lightsType == LightsType.None || lightsType == LightsType.WhiteTune)
                    {
                        AutoOnTemplateType = AreaTemplateType.None;
                        AutoOffTemplateType = AreaTemplateType.None;
                        IsDaylightHarvestingEnabled = false;

                        // Removing Custom manual control template for area when getting changed to none
                        foreach (var manualCtrlTmpltSttng in ChildManualControlTemplateSettings.Where(manualCtrlTmpltSttng => (manualCtrlTmpltSttng.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction).ToList())
                        {
                            ChildManualControlTemplateSettings.Remove(manualCtrlTmpltSttng);
                        }

                        // Loads are marked as affected when lights are turned off or switched to
                        // WhiteTune.
                        affectedAreaItems.Add(AreaItemType.Loads);
                    }
                    else if ((LightsType)oldValue == LightsType.None)
                    {
                        // Loads are also affected when lights come back from None, since the
                        // dependent items of loads become relevant again.
                        affectedAreaItems.Add(AreaItemType.Loads);
                    }

                    // Color temperature settings are always discarded and then rebuilt only when
                    // the WhiteTune bit is present. For example, setting exactly WhiteTune clears
                    // auto-on and auto-off but still ends with a fresh color temperature time
                    // clock template.
                    RemoveTemplateSettings(AreaTemplateType.ColorTempertaureControls);

                    if ((lightsType & LightsType.WhiteTune) == LightsType.WhiteTune)
                        AddNewTimeClockEventTemplateForColorTemperature();

                    ValidateAssignedAreas(AreaItemType.Loads);

                    RaisePropertyChangeAndMarkDirty("LightsType");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                case "ShadesType":
                    ShadesType newShadesType = (ShadesType)propertyValue;
                    oldValue = shadesType;

                    if (shadesType == newShadesType)
                        break;

                    // The field is assigned before drapery is disabled below. That setter throws
                    // only when enabling drapery without shades, so disabling it with shades
                    // already None goes through.
                    shadesType = newShadesType;

                    // Turning shades off clears the dependent shade automation, drapery and the
                    // custom manual controls that have the Shades flag. Each property is reset
                    // only when it differs, which avoids extra change cycles.
                    if (newShadesType == ShadesType.None)
                    {
                        if (AutoControlShadeTemplateType != AreaTemplateType.None)
                            AutoControlShadeTemplateType = AreaTemplateType.None;

                        if (IsDraperyShadesEnabled)
                            IsDraperyShadesEnabled = false;

                        // Removing Custom manual control template for area when getting changed to none
                        foreach (var manualCtrlTmpltSttng in ChildManualControlTemplateSettings.Where(manualCtrlTmpltSttng => (manualCtrlTmpltSttng.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction).ToList())
                        {
                            ChildManualControlTemplateSettings.Remove(manualCtrlTmpltSttng);
                        }

                        affectedAreaItems.Add(AreaItemType.Shades);
                    }
                    else if ((ShadesType)oldValue == ShadesType.None)
                    {
                        affectedAreaItems.Add(AreaItemType.Shades);
                    }

                    ValidateAssignedAreas(AreaItemType.Shades);

                    RaisePropertyChangeAndMarkDirty("ShadesType");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                case "AdditionalFunctions":
                    AdditionalFunctionType newAdditionalFunctions = (AdditionalFunctionType)propertyValue;
                    oldValue = additionalFunctions;

                    if (((AdditionalFunctionType)propertyValue & AdditionalFunctionType.SecuredAccessOption) == AdditionalFunctionType.SecuredAccessOption &&
                        !IsTemplateAutoGenerated && ChildSecuredAccessTemplateSettings.Count == 0)
                    {
                        AddNewSecuredAccessTemplateSetting();
                    }
                    else if (((AdditionalFunctionType)propertyValue & AdditionalFunctionType.SecuredAccessOption) == AdditionalFunctionType.None &&
                            ChildSecuredAccessTemplateSettings.Count > 0)
                    {
                        ChildSecuredAccessTemplateSettings.Clear();
                    }

                    if ((AdditionalFunctionType)oldValue == newAdditionalFunctions)
                        break;

                    // Only bits that differ between the old and new flags trigger revalidation.
                    // XOR gives the changed bits, and each enum member that overlaps them maps to
                    // its item type. For example, old 0b0101 and new 0b0011 give 0b0110, so
                    // members containing bit 1 or 2 are validated. A zero member such as None
                    // never overlaps and is skipped.
                    additionalFunctions = newAdditionalFunctions;

                    // Only Valdiate the Area Item types that are different
                    foreach (AdditionalFunctionType actionFunction in Enum.GetValues(typeof(AdditionalFunctionType))) {
                        if ((((int)newAdditionalFunctions ^ (int)((AdditionalFunctionType)oldValue)) &
                                (int)actionFunction) != 0)
                        {
                            ValidateAssignedAreas(AreaItemTypeHelperMethods.GetAreaItemTypeForAdditionalFunctionType(actionFunction));
                        }
                    }

                    RaisePropertyChangeAndMarkDirty("AdditionalFunctions");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                // Same changed-bits revalidation as AdditionalFunctions. This value also decides
                // which button group AddNewSecuredAccessTemplateSetting picks for later secured
                // access settings.
                case "QuantumFunctions":

                    QuantumFunctionType newQuantumFunctions = (QuantumFunctionType)propertyValue;
                    oldValue = quantumFunctions;

                    if ((QuantumFunctionType)oldValue == newQuantumFunctions)
                        break;
                    quantumFunctions = newQuantumFunctions;

                    // Only Valdiate the Area Item types that are different
                    foreach (QuantumFunctionType actionFunction in Enum.GetValues(typeof(QuantumFunctionType)))
                    {
                        if ((((int)newQuantumFunctions ^ (int)((QuantumFunctionType)oldValue)) &
                                (int)actionFunction) != 0)
                        {
                            ValidateAssignedAreas(AreaItemTypeHelperMethods.GetAreaItemTypeForQuantumFunctionType(actionFunction));
                        }
                    }

                    RaisePropertyChangeAndMarkDirty("QuantumFunctions");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));

                    break;

                case "IsTemperatureEnabled":
                    bool newTemperatureEnabled = (bool)propertyValue;
                    oldValue = isTemperatureEnabled;

                    if (isTemperatureEnabled == newTemperatureEnabled)
                        break;

                    // The auto-control temperature type is cleared through its property, so its
                    // guest presence teardown runs too.
                    isTemperatureEnabled = newTemperatureEnabled;

                    //Clear selection of Associated Template for Temperature if 'Respond to Temperature is deselected'
                    if (!isTemperatureEnabled)
                        AutoControlTemperatureTemplateType = AreaTemplateType.None;

                    ValidateAssignedAreas(AreaItemType.Temperature);

                    RaisePropertyChangeAndMarkDirty("IsTemperatureEnabled");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;
                // Equipment room only flips the flag and marks the template dirty. It validates no
                // areas and does not refresh IsUnappliedAndEmptyAreaTemplate.
                case "IsEquipmentRoom":
                    bool newIsEquipmentRoom = (bool)propertyValue;
                    oldValue = isEquipmentRoom;

                    if (isEquipmentRoom == newIsEquipmentRoom)
                        break;

                    isEquipmentRoom = newIsEquipmentRoom;

                    RaisePropertyChangeAndMarkDirty("IsEquipmentRoom");

                    break;
                case "IsManualShadesEnabled":
                    bool newManualShadesEnabled = (bool)propertyValue;
                    oldValue = isManualShadesEnabled;

                    if (isManualShadesEnabled == newManualShadesEnabled)
                        break;

                    isManualShadesEnabled = newManualShadesEnabled;

                    ValidateAssignedAreas(AreaItemType.ManualShades);

                    RaisePropertyChangeAndMarkDirty("IsManualShadesEnabled");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                case "IsDraperyShadesEnabled":
                    bool newDraperyMotorEnabled = (bool)propertyValue;
                    oldValue = isDraperyShadesEnabled;

                    // The shades guard runs before the unchanged check, so asking to enable
                    // drapery while shades is None always throws, even if drapery is somehow
                    // already enabled.
                    if (newDraperyMotorEnabled && ShadesType == ShadesType.None)
                        throw new NotSupportedException("Cannot set drapery system as shades is not selected");

                    if (isDraperyShadesEnabled == newDraperyMotorEnabled)
                        break;

                    isDraperyShadesEnabled = newDraperyMotorEnabled;

                    ValidateAssignedAreas(AreaItemType.AlenaDrapery);

                    RaisePropertyChangeAndMarkDirty("IsDraperyShadesEnabled");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    // The drapery change also alters the sequence of operation summary, so that
                    // derived property is refreshed as well.
                    OnPropertyChanged(nameof(SequenceOfOperationSummary));
                    break;

                case "AutoControlShadeTemplateType":
                    AreaTemplateType newAutoControlShadeTemplate = (AreaTemplateType)propertyValue;
                    oldValue = autoControlShadeTemplateType;

                    if (autoControlShadeTemplateType == newAutoControlShadeTemplate)
                        break;

                    // Only Hyperion and NaturalLightOptimizer own sub-settings here. Leaving
                    // either one removes them before the new type is stored.
                    if (autoControlShadeTemplateType == AreaTemplateType.Hyperion)
                        RemoveTemplateSettings(AreaTemplateType.Hyperion);
                    if (autoControlShadeTemplateType == AreaTemplateType.NaturalLightOptimizer)
                        RemoveTemplateSettings(AreaTemplateType.NaturalLightOptimizer);

                    autoControlShadeTemplateType = newAutoControlShadeTemplate;

                    if (autoControlShadeTemplateType == AreaTemplateType.Hyperion)
                        AddNewHyperionTemplateSettings();
                    else if (autoControlShadeTemplateType == AreaTemplateType.NaturalLightOptimizer) {
                        // NaturalLightOptimizer settings are created through the single-child
                        // holder rather than an AddNew method.
                        NLOTemplateSettingsSingleChild.SetNew();
                    }

                    // All three shade-automation item types are validated on every change,
                    // whichever type was entered or left.
                    ValidateAssignedAreas(AreaItemType.AutoControlShade);
                    ValidateAssignedAreas(AreaItemType.HyperionOverride);
                    ValidateAssignedAreas(AreaItemType.NLOShade);

                    RaisePropertyChangeAndMarkDirty("AutoControlShadeTemplateType");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                case "AutoControlTemperatureTemplateType":
                    AreaTemplateType newAutoControlTemperatureTemplate = (AreaTemplateType)propertyValue;
                    oldValue = autoControlTemperatureTemplateType;

                    if (autoControlTemperatureTemplateType == newAutoControlTemperatureTemplate)
                        break;

                    // Guest presence detection settings are removed by purpose. Only the
                    // temperature-level entry is dropped, so any lights-level entry created by
                    // auto-on or auto-off stays.
                    if(autoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection)
                    {
                        RemoveGuestPresenceDetectionTemplateSettings(GuestPresenceDetectionType.SetTemperatureLevel);
                        affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                    }

                    autoControlTemperatureTemplateType = newAutoControlTemperatureTemplate;

                    if (autoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection)
                    {
                        AddNewGuestPresenceDetectionTemplateSetting();
                        affectedAreaItems.Add(AreaItemType.GuestPresenceDetection);
                    }

                    ValidateAssignedAreas(AreaItemType.AutoControlTemperature);

                    RaisePropertyChangeAndMarkDirty("AutoControlTemperatureTemplateType");

                    OnPropertyChanged(nameof(IsUnappliedAndEmptyAreaTemplate));
                    break;

                // Template color info is stored on RoomType, not on the template. This case
                // returns the previous value but raises no change notification itself.
                case nameof(TemplateColorInfo):
                    oldValue = TemplateColorInfo;
                    AreaTemplateColorInfo newTemplateColorInfo = propertyValue as AreaTemplateColorInfo;
                    if (oldValue.Equals(newTemplateColorInfo))
                        break;

                    this.RoomType.TemplateColorInfo = newTemplateColorInfo;
                    break;

                default:

                    // Properties not handled above are set by the base class, and its returned old
                    // value is passed through.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            // Revalidates the dependent item types of each affected item, not the affected item
            // itself. An item type added twice, or shared as a dependent, is validated more than
            // once.
            affectedAreaItems.ForEach(affectedItem => {
                affectedItem.GetDependentAreaItemTypes().ForEach(item => {
                    ValidateAssignedAreas(item);
                });
                });
            return oldValue;
        }

        internal void ValidateParentAreaForAreaTemplate() {
            if (!IsTemplateAutoGenerated && !IsTemplate) {
                ((Area)BelridorParent).ValidateAssignedTemplate();
            }
        }

        /// <summary>
        /// Regenerates the template's properties with no source area.
        /// GeneratePropertiesFromAssignedArea below passes the first assigned area instead.
        /// </summary>
        public void Generate()
        {
            AreaTemplateGenerator.Generate(this, null);
        }

        #region Implement IAssocaitionObject

        public ReadOnlyCollection<Area> GetAssignedAreas()
        {
            return AssociatedAreas.GetContents();
        }

        /// <summary>
        /// A live view of the assigned areas for binding, as opposed to the snapshot returned by
        /// GetAssignedAreas.
        /// </summary>
        public BelridorObservableReadOnlyCollection<Area> ObservableAssignedAreas => AssociatedAreas.GetObservableContents();

        void IAssociationObject<AreaTemplate, Area>.SetAssociationCallback(AssociationCallbackMethods<AreaTemplate, Area> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                GetAreaAutoGeneratedFrom,
                SetAreaAutoGeneratedFrom,
                (AutoGeneratedFrom == null) ? callbackMethods.NullUnassignDelegate : AutoGeneratedFrom.UnassignAreaTemplate,
                LoadAreaAutoGeneratedFrom);
        }

        //IAssociationObject Methods for AreaTemplate->SpaceType
        void IAssociationObject<AreaTemplate, SpaceType>.SetAssociationCallback(AssociationCallbackMethods<AreaTemplate, SpaceType> callbackMethods)
        {
            // Same registration for SpaceType, with the unassign delegate fixed by whether a space
            // type is loaded at registration time.
            callbackMethods.SetCallbackMethods(
                GetAssociatedSpaceType,
                SetAssociatedSpaceType,
                (LazyLoadedAssociatedSpaceType == null) ? callbackMethods.NullUnassignDelegate : LazyLoadedAssociatedSpaceType.UnassignAreaTemplate,
                LoadAssociatedSpaceType);
        }

        private Area GetAreaAutoGeneratedFrom()
        {
            return autoGeneratedFrom;
        }

        private void SetAreaAutoGeneratedFrom(Area area)
        {
            if (!ReferenceEquals(autoGeneratedFrom, area))
            {
                autoGeneratedFrom = area;
                RaisePropertyChangeAndMarkDirty("AutoGeneratedFrom");
                RaisePropertyChangeAndMarkDirty("IsTemplateAutoGenerated");
            }
        }

        /// <summary>
        /// Differs from the setter above only in raising no notifications and leaving the dirty
        /// state untouched.
        /// </summary>
        private void LoadAreaAutoGeneratedFrom(Area area)
        {
            if (!ReferenceEquals(autoGeneratedFrom, area))
            {
                autoGeneratedFrom = area;
            }
        }

        public SpaceType GetAssociatedSpaceType()
        {
            return LazyLoadedAssociatedSpaceType;
        }

        /// <summary>
        /// A different space type marks the template dirty. The Load variant below assigns
        /// silently.
        /// </summary>
        private void SetAssociatedSpaceType(SpaceType spaceType)
        {
            if (!ReferenceEquals(LazyLoadedAssociatedSpaceType, spaceType))
            {
                LazyLoadedAssociatedSpaceType = spaceType;
                RaisePropertyChangeAndMarkDirty("AssociatedSpaceType");
            }
        }

        private void GeneratePropertiesFromAssignedArea()
        {
            // Takes the first assigned area, or null when none is assigned, in which case
            // generation runs without a source, as in Generate.
            var belridorObjectsToGenerateFrom = GetAssignedAreas().FirstOrDefault();
            AreaTemplateGenerator.Generate(this, belridorObjectsToGenerateFrom);
        }

        private void LoadAssociatedSpaceType(SpaceType newSpaceType)
        {
            if (!ReferenceEquals(LazyLoadedAssociatedSpaceType, newSpaceType))
            {
                LazyLoadedAssociatedSpaceType = newSpaceType;
            }
        }

        #endregion IAssociation Object

        #region TimeClockEventTemplate
        public ReadOnlyCollection<TimeClockEventTemplate> GetTimeClockEventTemplates()
        {
            return ChildTimeClockEventTemplates.GetContents();
        }
        public BelridorObservableReadOnlyCollection<TimeClockEventTemplate> ObservableTimeClockEventTemplates => ChildTimeClockEventTemplates.GetObservableContents();

        #endregion TimeClockEventTemplate

        #region ManualControlTemplateSetting

        public ReadOnlyCollection<ManualControlTemplateSetting> GetChildManualControlTemplateSettings()
        {
            return ChildManualControlTemplateSettings.GetContents();
        }
        public BelridorObservableReadOnlyCollection<ManualControlTemplateSetting> ObservableManualControlTemplateSettings => ChildManualControlTemplateSettings.GetObservableContents();

        #endregion ManualControlTemplateSetting

        #region SecuredAccessTemplateSetting

        public ReadOnlyCollection<SecuredAccessTemplateSetting> GetChildSecuredAccessTemplateSettings()
        {
            return ChildSecuredAccessTemplateSettings.GetContents();
        }
        public BelridorObservableReadOnlyCollection<SecuredAccessTemplateSetting> ObservableSecuredAccessTemplateSettings => ChildSecuredAccessTemplateSettings.GetObservableContents();

        #endregion SecuredAccessTemplateSetting

        #region Move Methods for ObjectTransfer

        /// <summary>
        /// Time clock event templates are the only children this template accepts in moves. They
        /// are appended to the end here, and any other object type throws NotSupportedException.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TimeClockEventTemplate)
            {
                ChildTimeClockEventTemplates.Add((TimeClockEventTemplate)(object)child);
            }
            else
            {
                throw new NotSupportedException("This Object Type is not a supported Child of Area Template");
            }
        }

        /// <summary>
        /// Inserts a moved time clock event template at the given position.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.TimeClockEventTemplate)
            {
                ChildTimeClockEventTemplates.Insert(index, (TimeClockEventTemplate)(object)child);
            }
            else
            {
                throw new NotSupportedException("This Object Type is not a supported Child of Area");
            }
        }

        /// <summary>
        /// Places the moved time clock event template directly after refChild, which must also be a
        /// time clock event template for the cast to succeed.
        /// </summary>
        internal override void MoveAfterInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            if (child.ObjectType == ObjectType.TimeClockEventTemplate)
            {
                ChildTimeClockEventTemplates.InsertAfter((TimeClockEventTemplate)(object)child, (TimeClockEventTemplate)(object)refChild);
            }
            else
            {
                throw new NotSupportedException("This Object Type is not a supported Child of Area");
            }
        }

        /// <summary>
        /// Places the moved template directly before refChild, with the same type rule as the
        /// method above.
        /// </summary>
        internal override void MoveBeforeInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            if (child.ObjectType == ObjectType.TimeClockEventTemplate)
            {
                ChildTimeClockEventTemplates.InsertBefore((TimeClockEventTemplate)(object)child, (TimeClockEventTemplate)(object)refChild);
            }
            else
            {
                throw new NotSupportedException("This Object Type is not a supported Child of Area Template");
            }
        }

        #endregion Move Methods for ObjectTransfer
        /// <summary>
        /// Loads this template's fields from the sel_AreaTemplate stored procedure by id. Only the
        /// first row is read, and when no row comes back the object is left unchanged. The provider
        /// is disposed when the using block ends.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (var dbProvider = DataAccessManager.NewProjectProvider("sel_AreaTemplate"))
            {
                dbProvider.Add("@InpAreaTemplateID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Copies this template under a new parent. For an Area parent the copy replaces the Area's
        /// template content, and for a Project parent a new project-level template is created. Any
        /// other parent type gets null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            AreaTemplate areaTemplateCopy = null;
            if (parent is Area)
            {
                Area areaParent = (Area)parent;

                // An Area without its own child template first drops its link to the shared
                // template it was associated with. It then gets a new child template named after
                // this one, adjusted to the next name not already taken.
                if (areaParent.ChildAreaTemplate == null)
                {
                    if (areaParent.AssociatedAreaTemplate != null)
                    {
                        //Unassign area from Area Template
                        areaParent.AssociatedAreaTemplate.UnassignArea(areaParent);
                    }
                    areaTemplateCopy = areaParent.AddNewAreaTemplate(areaParent.GetNextAvailableNameInList(ObjectType.AreaTemplateCollection, Name));
                }
                else
                {
                    // An existing child template is reused and overwritten, so pasting onto an
                    // Area updates it in place.
                    areaTemplateCopy = areaParent.ChildAreaTemplate;
                }

                //copy single child properties
                CopySingleChildPropertyInternal(areaTemplateCopy);

                //copy multi child prperties
                if(!IsTemplateAutoGenerated)//Need to copy the values if we are updating area from Area Template paste
                {
                    //delete existing
                    areaTemplateCopy.ChildManualControlTemplateSettings.DeleteAll();
                    //copy new ones
                    ChildManualControlTemplateSettings.PasteAllIn(areaTemplateCopy);

                    //delete existing
                    areaTemplateCopy.ChildSecuredAccessTemplateSettings.DeleteAll();
                    //copy new ones
                    ChildSecuredAccessTemplateSettings.PasteAllIn(areaTemplateCopy);
                }

                // Saving clone instance to the Cache
                ClipboardContext.Instance.Cache.Add(this, areaTemplateCopy);
            }
            else if (parent is Project)
            {
                Project projectParent = (Project)parent;

                // A project-level copy receives only the single-child properties. Manual control
                // and secured access settings are not copied in this branch.
                areaTemplateCopy = projectParent.AddNewAreaTemplate();

                //copy single child properties
                CopySingleChildPropertyInternal(areaTemplateCopy);
            }

            return areaTemplateCopy;
        }
    }
}
