/*
 * Tracks the item selected on the programming screen and turns it into four region-visibility
 * flags, a button-type validity flag and a hint string for the view to bind to. A selection event
 * first records the item in ShowDevicePresetRegion. SetVisiblityForPresetAssignmentRegion then
 * refines the flags from the item's programming model, its parent device and its attached sensors.
 * Deselection clears the item and hides every region, while program-action and project-property
 * events rerun SetVisibilityOfRegions on the item already held. Turning the programming option on
 * for a load controller with no programming adds default presets to its buttons and refreshes
 * preset properties across all areas.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Every flag setter below raises a change notice only when the value differs, so a pass that
    /// sets a flag to the value it already holds sends the view nothing.
    /// </summary>
    public class DevicePresetViewModel : ViewModelBase
    {
        private bool isPresetAssignmentRegionVisible;
        /// <summary>
        /// Starts true, so programming stays available until a selection whose parent device is
        /// flagged as a load controller with no programming turns it off.
        /// </summary>
        private bool isProgrammingOptionAvailable = true;
        private bool isButtonPropertiesRegionVisible;
        private bool isButtonTypeRegionVisible;
        private bool isDevicePresetVisible;
        private ProgrammableItemModelViewBase programmableItemModelView;
        /// <summary>
        /// Starts true. It becomes false only when a remote-type device or an IR button has a
        /// programming type that does not support preset assignment, and that switches the hint
        /// text.
        /// </summary>
        private bool isButtonTypeValidForDevice = true;
        /// <summary>
        /// Holds None when nothing is selected. ShowDevicePresetRegion can set it without setting
        /// ProgrammableItemModelView, so it can name an item type that has no model view held.
        /// </summary>
        private ObjectType programmableItemObjectType = ObjectType.None;

        /// <summary>
        /// Selection, deselection and paste events are filtered to the Programming context.
        /// Program-action changes are not filtered, and the project-properties toggle is matched
        /// only in the ProjectProperties context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnObjectSelected, args => args.UIContext == UIContext.Programming);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnPasteProgrammingCompleted, QuantumResiUICommunicationType.PasteDeviceCompleted,
                args => args.UIContext == UIContext.Programming);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                HideDevicePresetRegion, args => args.UIContext == UIContext.Programming);
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnMyRoomSupportChanged,
                QuantumResiUICommunicationType.ToggleMyRoomPrimeTransfer , args => args.UIContext == QuantumResiUIContext.ProjectProperties);
        }

        public ProgrammableItemModelViewBase ProgrammableItemModelView
        {
            get => programmableItemModelView;
            private set
            {
                if (programmableItemModelView != value)
                {
                    programmableItemModelView = value;
                    // Keeps the object type in step with the held item. A null item yields None,
                    // so clearing the selection also resets the hint branch chosen in
                    // GetAlertTextWhenDevicePresetIsNotVisible.
                    ProgrammableItemObjectType = programmableItemModelView?.ObjectType ?? ObjectType.None;
                    // These properties are derived from the held item, so the view must be told to
                    // read them again whenever the item changes.
                    RaisePropertyChangedEvent(nameof(SelectedSensorConnectionModelView));
                    RaisePropertyChangedEvent(nameof(ProgrammableItemModelView));
                    RaisePropertyChangedEvent(nameof(IsSimpleConditionalProgramming));
                    RaisePropertyChangedEvent(nameof(KeyPadNotSelectedAlertText));
                }
            }
        }

        /// <summary>
        /// Null whenever the held item is not a contact-closure input connection, including when
        /// nothing is held.
        /// </summary>
        public ContactClosureInputSensorConnectionModelView SelectedSensorConnectionModelView =>
            programmableItemModelView as ContactClosureInputSensorConnectionModelView;

        public bool IsPresetAssignmentRegionVisible
        {
            get => isPresetAssignmentRegionVisible;
            private set
            {
                if (isPresetAssignmentRegionVisible != value)
                {
                    isPresetAssignmentRegionVisible = value;
                    RaisePropertyChangedEvent(nameof(IsPresetAssignmentRegionVisible));
                }
            }
        }

        public bool IsProgrammingOptionAvailable
        {
            get => isProgrammingOptionAvailable;
            // The setter is public, so a binding can switch programming on. That switch adds
            // presets only when the direct parent of the held item is a control station device
            // whose no-programming load-controller flag is true.
            set
            {
                if (isProgrammingOptionAvailable != value)
                {
                    isProgrammingOptionAvailable = value;
                    RaisePropertyChangedEvent(nameof(IsProgrammingOptionAvailable));

                    // When programming needs to be allowed for "No Programming" Sunnata Load Controller devices add presets to device buttons.
                    if (value && programmableItemModelView?.ParentModelView is ControlStationDeviceModelView sunnataLoadController &&
                        sunnataLoadController.IsSunnataLoadControllerWithNoProgramming)
                    {
                        AddPresetAssignmentsToSunnataLoadcontrollerButtons();
                    }
                }
            }
        }
        public bool IsButtonTypeValidForDevice
        {
            get => isButtonTypeValidForDevice;
            private set
            {
                if (isButtonTypeValidForDevice != value)
                {
                    isButtonTypeValidForDevice = value;
                    RaisePropertyChangedEvent(nameof(IsButtonTypeValidForDevice));
                }
            }
        }

        public bool IsButtonPropertiesRegionVisible
        {
            get => isButtonPropertiesRegionVisible;
            private set
            {
                if (isButtonPropertiesRegionVisible != value)
                {
                    isButtonPropertiesRegionVisible = value;
                    RaisePropertyChangedEvent(nameof(IsButtonPropertiesRegionVisible));
                }
            }
        }

        public bool IsButtonTypeRegionVisible
        {
            get => isButtonTypeRegionVisible;
            private set
            {
                if (isButtonTypeRegionVisible != value)
                {
                    isButtonTypeRegionVisible = value;
                    RaisePropertyChangedEvent(nameof(IsButtonTypeRegionVisible));
                }
            }
        }

        public bool IsDevicePresetVisible
        {
            get => isDevicePresetVisible;
            private set
            {
                if (isDevicePresetVisible != value)
                {
                    isDevicePresetVisible = value;
                    RaisePropertyChangedEvent(nameof(IsDevicePresetVisible));
                }
            }
        }

        public ObjectType ProgrammableItemObjectType
        {
            get => programmableItemObjectType;
            private set
            {
                if (programmableItemObjectType != value)
                {
                    programmableItemObjectType = value;
                    RaisePropertyChangedEvent(nameof(ProgrammableItemObjectType));
                }
            }
        }

        /// <summary>
        /// True only for a keypad button with IR turned off. Any other item, or no item, gives
        /// false.
        /// </summary>
        public bool ShowIRDisabled =>
            ProgrammableItemModelView is KeypadButtonModelView { IsIREnabled: false };

        /// <summary>
        /// Reads through the held item and its programming model, so the item must be set before
        /// this is read.
        /// </summary>
        public bool IsSimpleConditionalProgramming =>
            ProgrammableItemModelView.ProgrammingModelView.ObjectType == ObjectType.SimpleConditionalProgrammingModel;

        /// <summary>
        /// Recomputed on every read. Its change notice is raised from the ProgrammableItemModelView
        /// setter.
        /// </summary>
        public string KeyPadNotSelectedAlertText
        {
            get
            {
                // When the preset region is hidden, the hint explains where presets for this item
                // type can be set. When it is shown, the hint depends on whether the button type
                // is valid.
                if (!IsDevicePresetVisible)
                {
                    return GetAlertTextWhenDevicePresetIsNotVisible();
                }

                return GetAlertTextWhenDevicePresetIsVisible();
            }
        }

        private string GetAlertTextWhenDevicePresetIsNotVisible()
        {
            I18NStringKey messageKey;
            // The switch is on the recorded object type rather than the held model view, because
            // infrared, daylighting, third-party and integration-command selections record only
            // the type.
            switch (ProgrammableItemObjectType)
            {
                case ObjectType.ContactClosureInputSensorConnection:
                    // The read-only message wins only when a door sensor is assigned and the
                    // feature flag is on. With the flag off, the same assignment gives the
                    // ordinary door-sensor message.
                    if (SelectedSensorConnectionModelView.IsDoorSensorAssigned && FeatureFlagType.DoorSensorReadOnly.IsFeatureFlagEnabled())
                    {
                        messageKey = StringKeys.MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED_READONLY;
                    }
                    else if (SelectedSensorConnectionModelView.IsDoorSensorAssigned)
                    {
                        messageKey = StringKeys.MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED;
                    }
                    else if (ProgrammableItemModelView.ParentModelView.ObjectType == ObjectType.Sensor)
                    {
                        messageKey = StringKeys.MSG_PROGRAM_PRESETS_FOR_SENSORS_CAN_BE_ASSIGNED_FROM_SENSOR_DETAILS_VIEW;
                    }
                    else if (ProgrammableItemModelView.ParentModelView.ObjectType == ObjectType.ControlStationDevice)
                    {
                        messageKey = StringKeys.MSG_PROGRAM_SELECT_CONTACT_CLOSURE_INPUT_FOR_KEYPAD;
                    }
                    else
                    {
                        messageKey = ShowIRDisabled
                            ? StringKeys.MSG_PROGRAM_CONFIGURE_IR_BUTTON_OPTION_VIA_DEVICE_DETAILS
                            : StringKeys.MSG_PROGRAM_SELECT_LUTRONDEVICE_BUTTON_TO_APPLY_PRESET;
                    }

                    break;
                case ObjectType.IntegrationCommandModelView:
                    messageKey = StringKeys.MSG_PROGRAM_COMMAND_PARAMETER_PRESETS_CAN_BE_ASSIGNED_VIA_DEVICE_DETAILS;
                    break;
                case ObjectType.DaylightingSensorConnection:
                    messageKey = StringKeys.MSG_PROGRAM_DAYLIGHT_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS;
                    break;
                case ObjectType.InfraredSensorConnection:
                    messageKey = StringKeys.MSG_PROGRAM_INFRARED_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS;
                    break;
                default:
                    messageKey = ShowIRDisabled
                        ? StringKeys.MSG_PROGRAM_CONFIGURE_IR_BUTTON_OPTION_VIA_DEVICE_DETAILS
                        : StringKeys.MSG_PROGRAM_SELECT_LUTRONDEVICE_BUTTON_TO_APPLY_PRESET;
                    break;
            }

            // The chosen key is resolved through the shared localization reader at the moment of
            // reading, so the text follows the current language.
            return BelridorI18NReader.GetReader().GetInstance().GetString(messageKey);
        }

        private string GetAlertTextWhenDevicePresetIsVisible()
        {
            IBelridorI18NReaderInstance localizationReader = BelridorI18NReader.GetReader().GetInstance();

            // IsButtonTypeValidForDevice is set in SetVisiblityForPresetAssignmentRegion. False
            // means the programming type of the selected button does not allow presets here.
            if (IsButtonTypeValidForDevice)
            {
                return localizationReader.GetString(StringKeys.MSG_PROGRAM_CONFIGURE_PRESET_PROGRAMMING);
            }
            return localizationReader.GetString(StringKeys.MSG_PROGRAM_SELECT_BUTTON_CREATED_FOR_DEVICE);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Only a programming model selection refreshes IsSimpleConditionalProgramming. Other
            // selections refresh it through the ProgrammableItemModelView setter.
            if (args.Data is ProgrammingModelView)
            {
                OnProgrammingModelChanged(args);
            }

            // Must run first, because it stores the selected item in ProgrammableItemModelView.
            // The contact-closure branch of SetVisiblityForPresetAssignmentRegion reads that
            // property rather than the event data.
            ShowDevicePresetRegion(args);

            SetVisiblityForPresetAssignmentRegion(args);
        }

        /// <summary>
        /// Method to set the visibility for Presets and the Programming region
        /// for devices in devicedetail view.
        /// </summary>
        private void SetVisiblityForPresetAssignmentRegion(UIEventArgs args)
        {
            if (args.Data != null)
            {
                // Stays null when the selected item offers no programming to inspect, such as a
                // keypad button with IR off or an unmatched type. In that case none of the region
                // flags below are changed.
                ProgrammingModelView programmingModelView = null;

                if (args.Data is ProgrammingModelView convertedModel)
                {
                    programmingModelView = convertedModel;
                }
                else if (args.Data is KeypadButtonModelView keypadButtonModelView)
                {
                    //set the programming model view only if IR is enabled.
                    if (keypadButtonModelView.IsIREnabled)
                    {
                        programmingModelView = (args.Data as KeypadButtonModelView).ProgrammingModelView;
                    }
                }
                else if (args.Data is ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnectionModelView)
                {
                    //Let us use programmableItemModelView , since selected event args holds device object instead of connection object now.
                    ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnection = (ContactClosureInputSensorConnectionModelView)ProgrammableItemModelView;

                    //US45261: To set visibity to false for no program assignment to a contactclosureinput.
                    if (contactClosureInputSensorConnection.SensorModelViewCollection.Count == 0 ||
                        contactClosureInputSensorConnection.SensorModelViewCollection.Count(p => p.SensorInfo.SensorTypes == SensorTypes.ContactClosureOutput) > 0)
                    {
                        ProgrammingModelView programmingModel = contactClosureInputSensorConnectionModelView.ProgrammingModelView;
                        // For simple-conditional programming, the first conditional state's
                        // programming model is used, so ConditionalStateModelViewCollection must
                        // hold at least one entry.
                        if (programmingModel is SimpleConditionalProgrammingModelView simpleConditionalProg)
                        {
                            programmingModelView = simpleConditionalProg.ConditionalStateModelViewCollection[0].ProgrammingModelView;
                        }
                        else
                        {
                            programmingModelView = programmingModel;
                        }
                    }
                }

                // Null when there is no programming model or it has no control station device
                // ancestor. Both the remote-type check and IsProgrammingOptionAvailable below
                // depend on this value.
                ControlStationDeviceModelView parentControlStationDeviceModelView =
                    programmingModelView?.GetAncestorObject(ObjectType.ControlStationDevice)
                        as ControlStationDeviceModelView;

                // A simple-conditional model that reaches this point, selected directly or taken
                // from a keypad button, leaves every region flag as it was.
                if (programmingModelView != null &&
                    !(programmingModelView is SimpleConditionalProgrammingModelView))
                {
                    // Passes when the parent is not a contact-closure input, when that input has
                    // no sensors, or when one of its sensors supports programming. Otherwise no
                    // flag is changed.
                    if ((!(programmingModelView.ParentModelView is ContactClosureInputSensorConnectionModelView
                        contactClosureInputSensorConnection) || contactClosureInputSensorConnection.SensorModelViewCollection.Count == 0)
                    || IsSensorOnSensorConnectionSupportsProgramming(contactClosureInputSensorConnection))
                    {
                        // Reset to true before the narrowing below, so a flag left false by an
                        // earlier selection does not carry over.
                        IsButtonTypeValidForDevice = true;
                        // Having preset containers shows the assignment region. The two branches
                        // that follow can hide it again for remote-type devices and IR buttons.
                        if (programmingModelView.PresetContainerModelViewCollection.Count > 0)
                        {
                            IsPresetAssignmentRegionVisible = true;

                            //US46716 /04:Preset region should not be visible for 1,2,3 button pico
                            if (parentControlStationDeviceModelView != null && parentControlStationDeviceModelView.IsPICO)
                            {
                                if (programmingModelView.ProgrammingModelType ==
                                    ProgrammingModelType.SceneRaiseLower ||
                                    programmingModelView.ProgrammingModelType ==
                                    ProgrammingModelType.SingleZoneRaiseLower ||
                                    ProgrammingModelView.IsSingleSceneRaiseLower(programmingModelView.ProgrammingModelType) ||
                                    (programmingModelView.ProgrammingModelType == ProgrammingModelType.SimpleBinary &&
                                     parentControlStationDeviceModelView.DeviceClassType == DeviceClass.Class2Routing))
                                {
                                    IsPresetAssignmentRegionVisible = true;
                                }
                                else
                                {
                                    IsPresetAssignmentRegionVisible = false;
                                    IsButtonTypeValidForDevice = false;
                                }
                            }
                            //For IR buttons, we do want to expose preset region only for scene based programming
                            else if (programmingModelView.GetAncestorObject(ObjectType.Button) != null)
                            {
                                if ((programmingModelView.GetAncestorObject(ObjectType.Button) as KeypadButtonModelView)
                                    .IsIRButton == true)
                                {
                                    // An IR button keeps presets only for SceneRaiseLower or
                                    // SingleZoneRaiseLower. Any other type hides the region and
                                    // switches the hint to ask for a button created for the
                                    // device.
                                    if (programmingModelView.ProgrammingModelType == ProgrammingModelType.SceneRaiseLower ||
                                    programmingModelView.ProgrammingModelType == ProgrammingModelType.SingleZoneRaiseLower)
                                    {
                                        IsPresetAssignmentRegionVisible = true;
                                    }
                                    else
                                    {
                                        IsPresetAssignmentRegionVisible = false;
                                        IsButtonTypeValidForDevice = false;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Without preset containers, only a Qhceg programming model keeps the
                            // assignment region shown.
                            if (programmingModelView.ObjectType == ObjectType.QhcegProgrammingModelView)
                            {
                                IsPresetAssignmentRegionVisible = true;
                            }
                            else
                            {
                                IsPresetAssignmentRegionVisible = false;
                            }
                        }

                        // The properties and type regions are shown whenever the sensor check
                        // passes, whether or not presets exist.
                        IsButtonPropertiesRegionVisible = true;
                        IsButtonTypeRegionVisible = true;
                    }
                }

                // Recomputed only for programmable item selections. A null ancestor or a false
                // flag gives true, and true can trigger the default-preset logic in the setter.
                if (args.Data is ProgrammableItemModelViewBase)
                {
                    IsProgrammingOptionAvailable = parentControlStationDeviceModelView?.IsSunnataLoadControllerWithNoProgramming != true;
                }
            }
        }

        /// <summary>
        /// After a paste, availability is recomputed from the ancestor of the item already held,
        /// because the pasted data may change whether programming applies.
        /// </summary>
        private void OnPasteProgrammingCompleted(UIEventArgs args)
        {
            // A null held item gives a null ancestor, which makes programming available.
            ControlStationDeviceModelView parentControlStationDeviceModelView =
                    programmableItemModelView?.GetAncestorObject(ObjectType.ControlStationDevice)
                        as ControlStationDeviceModelView;

            if (args.Data is ProgrammableItemModelViewBase)
            {
                IsProgrammingOptionAvailable = parentControlStationDeviceModelView?.IsSunnataLoadControllerWithNoProgramming != true;
            }
        }
        /// <summary>
        /// Only the device programming action counts as this view being active.
        /// </summary>
        private bool IsCurrentViewActive(ProgramAction selectedProgramAction) =>
            selectedProgramAction == ProgramAction.ProgramDevices;

        protected void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArguments)
        {
            //Check if Current View Is active .So that we can remind property to refresh
            if (IsCurrentViewActive(eventArguments.Data))
            {
                SetVisibilityOfRegions();
            }
        }

        /// <summary>
        /// A project-property toggle can change what the held item supports, so the regions are
        /// recomputed for the item already selected.
        /// </summary>
        private void OnMyRoomSupportChanged(UIEventArgs args)
        {
            SetVisibilityOfRegions();
        }

        private void ShowDevicePresetRegion(UIEventArgs args)
        {
            if (args.Data != null)
            {
                // Keypad buttons and contact-closure inputs are held in full and drive region
                // visibility at once.
                if (args.Data is KeypadButtonModelView || args.Data is ContactClosureInputSensorConnectionModelView)
                {
                    ProgrammableItemModelView = (ProgrammableItemModelViewBase)args.Data;

                    SetVisibilityOfRegions();
                }
                else if (args.Data is InfraredSensorConnectionModelView || args.Data is DaylightingSensorConnectionModelView)
                {
                    // Only the object type is recorded here, so the hint text switches to the
                    // sensor-details message while the held item and the region flags keep their
                    // earlier values.
                    ProgrammableItemObjectType = ((ProgrammableItemModelViewBase)args.Data).ObjectType;
                }
                else if (args.Data is IntegrationCommandArgumentModelView)
                {
                    ProgrammableItemModelView = (ProgrammableItemModelViewBase)args.Data;
                    // Integration command arguments show the device preset and button type
                    // regions, but leave the assignment and properties flags unchanged.
                    IsDevicePresetVisible = true;
                    IsButtonTypeRegionVisible = true;
                }
                else if (args.Data is ThirdPartyDeviceModelView)
                {
                    ProgrammableItemObjectType = ObjectType.ThirdPartyDeviceModelView;
                }
                else if (args.Data is IntegrationCommandModelView)
                {
                    ProgrammableItemObjectType = ObjectType.IntegrationCommandModelView;
                }
            }
        }

        private void SetVisibilityOfRegions()
        {
            // A keypad button with IR on shows three regions and leaves
            // IsPresetAssignmentRegionVisible to SetVisiblityForPresetAssignmentRegion. With IR
            // off, all four regions are hidden.
            if (ProgrammableItemModelView is KeypadButtonModelView keypadButtonModelView)
            {
                if (keypadButtonModelView.IsIREnabled)
                {
                    IsDevicePresetVisible = true;
                    IsButtonPropertiesRegionVisible = true;
                    IsButtonTypeRegionVisible = true;
                }
                else
                {
                    SetVisibilityOfRegions(false);
                }
            }
            else if (SelectedSensorConnectionModelView != null)
            {
                // A contact-closure input is hidden only when it has sensors and none of them
                // supports programming. An input with no sensors shows all four regions.
                if (SelectedSensorConnectionModelView.SensorModelViewCollection.Count > 0 &&
                    !IsSensorOnSensorConnectionSupportsProgramming(SelectedSensorConnectionModelView))
                {
                    SetVisibilityOfRegions(false);
                }
                else
                {
                    SetVisibilityOfRegions(true);
                }
            }

            // Raised on every pass, including when the held item is neither a button nor a sensor
            // connection, because IR state can change without the item changing.
            RaisePropertyChangedEvent(nameof(ShowIRDisabled));
        }

        private static bool IsSensorOnSensorConnectionSupportsProgramming(ContactClosureInputSensorConnectionModelView sensorConnection)
        {
            // True when any sensor is a contact-closure output or belongs to the door-sensor
            // family category. Only the first entry of FamilyCategoryInfoList is checked, so that
            // list must not be empty.
            return sensorConnection.SensorModelViewCollection.Any(
                p => p.SensorInfo.SensorTypes == SensorTypes.ContactClosureOutput ||
                     p.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.QuarteverDoorSensor);
        }

        private void SetVisibilityOfRegions(bool visible)
        {
            // All four region flags move together, and each one raises its own notice only if it
            // changed.
            IsDevicePresetVisible = visible;
            IsPresetAssignmentRegionVisible = visible;
            IsButtonPropertiesRegionVisible = visible;
            IsButtonTypeRegionVisible = visible;
        }

        private void HideDevicePresetRegion(UIEventArgs args)
        {
            if (args.Data != null)
            {
                // Deselecting a held item type clears the item, which also resets the object type
                // to None through the setter, and hides every region.
                if (args.Data is KeypadButtonModelView ||
                    args.Data is ContactClosureInputSensorConnectionModelView ||
                    args.Data is InfraredSensorConnectionModelView ||
                    args.Data is DaylightingSensorConnectionModelView ||
                    args.Data is IntegrationCommandArgumentModelView)
                {
                    ProgrammableItemModelView = null;
                    IsDevicePresetVisible = false;
                    IsPresetAssignmentRegionVisible = false;
                    IsButtonPropertiesRegionVisible = false;
                    IsButtonTypeRegionVisible = false;
                }
                else if (args.Data is ThirdPartyDeviceModelView)
                {
                    ProgrammableItemObjectType = ObjectType.None;
                }
            }
        }

        private void OnProgrammingModelChanged(UIEventArgs args)
        {
            if(args.Data != null && args.Data is ProgrammingModelView)
            RaisePropertyChangedEvent(nameof(IsSimpleConditionalProgramming));
        }

        /// <summary>
        /// Called from the IsProgrammingOptionAvailable setter once programming is switched on for
        /// a load controller that had none.
        /// </summary>
        private void AddPresetAssignmentsToSunnataLoadcontrollerButtons()
        {
            // Returns without changes when the direct parent of the held item is not a control
            // station device.
            if (!(ProgrammableItemModelView.ParentModelView is ControlStationDeviceModelView sunnataLoadController))
            {
                return;
            }

            // Presets are tied to the first locally assigned zone. A controller with no such zone
            // gets no default presets.
            ZoneModelView parentZone = sunnataLoadController.LocallyAssignedZones.FirstOrDefault();
            if(parentZone == null)
            {
                return;
            }
                
            // Defaults must be added before the next line, which reads the first preset container
            // that this call is expected to create.
            sunnataLoadController.AddDefaultPresetAssignmentsToSunnataLoadControllerButtons(parentZone);

            // Links the zone to the first preset assignment of the first preset container. Null is
            // stored when either collection is empty.
            parentZone.AssociatedPresetAssignmentModelView = ProgrammableItemModelView.ProgrammingModelView.PresetContainerModelViewCollection.FirstOrDefault()?.Preset.PresetAssignmentModelViewCollection.FirstOrDefault();
            // Every area refreshes its preset-related properties, so views outside this panel show
            // the new assignments.
            ProjectModelView.Instance.RootAreaModelView.UpdateAllPropertiesForAllAreas(AssignObjectType.Preset);
        }
    }
}
