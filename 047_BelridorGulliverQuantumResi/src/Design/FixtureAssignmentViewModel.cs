/*
 * Mediates between one fixture-assignment model view and the design grid, turning each edited cell
 * into a change on the assigned fixture, its switch leg or its zone. HandlePropertyChange
 * dispatches on the edited property's key to one Edit method, which parses the value, writes it
 * and shows a dialog when parsing or prevalidation fails. For a load just created through the
 * grid's empty row, a failed edit deletes that new load so no half-built entry remains.
 * AddFixtureType adds fixtures, switch legs or switch-leg groups, and checks that no zone grows
 * past 99 zonables. Initialize must run before model-view change notifications are forwarded, and
 * OnDispose undoes that subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ZonableModelViewBaseCollection = System.Collections.Generic.ICollection<Belridor.Gulliver.ModelViews.IZonableModelView>;
using SwitchLegModelViewBaseCollection = System.Collections.Generic.ICollection<Belridor.Gulliver.ModelViews.SwitchLegModelView>;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Windows.Controls;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Also exposes the load through ILoadViewModel, so callers that only know the interface can
    /// reach the underlying model view.
    /// </summary>
    public class FixtureAssignmentViewModel : ViewModelBase, ILoadViewModel
    {
        #region Protected/Override Methods

        /// <summary>
        /// The base commands are configured first, and then the sensor-settings command is added on
        /// top of them.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.EditSensorSettingsCommand = new DelegateCommand<object>(EditSensorSettings);
        }

        #endregion

        #region Public Properties

        public virtual UInt32 Id
        {
            get
            {
                return FixtureAssignmentModelView.Id;
            }
        }

        /// <summary>
        /// This is null when the parent model view is not an IZonableModelView. Many members below
        /// dereference it without a check, so they assume the assignment sits under a zonable
        /// parent.
        /// </summary>
        public IZonableModelView ZonableModelView
        {
            get
            {
                return FixtureAssignmentModelView.ParentModelView as IZonableModelView;
            }
        }

        /// <summary>
        /// This is true only when the feature flag is on and the controller is an enclosure device
        /// that has emitter properties. Reading DeviceEmitterPropertiesModelView here also attaches
        /// the change listener that keeps PowerOnLevelText current.
        /// </summary>
        public bool IsPowerOnLevelSupported => FeatureFlagType.FR_XPUI_PowerOnLevel.IsFeatureFlagEnabled() && (DeviceEmitterPropertiesModelView != null);

        public FixtureModelView AssignedFixtureModelView
        {
            get
            {
                return FixtureAssignmentModelView.AssignedFixtureModelView;
            }
        }

        /// <summary>
        /// This falls back to false when no fixture is assigned, so the binding never sees a null.
        /// </summary>
        public bool IsHighEndEditable => this.AssignedFixtureModelView?.IsHighEndEditable ?? false;

        /// <summary>
        /// The getter has a side effect: each read re-subscribes
        /// DeviceEmitterProperties_PropertyChanged on the emitter properties. It returns null when
        /// the auto-associated controller is not an EnclosureDeviceModelView.
        /// </summary>
        public DeviceEmitterPropertiesModelView DeviceEmitterPropertiesModelView
        {
            get
            {
                DeviceEmitterPropertiesModelView deviceEmitterPropertiesModelView = null;
                var enclosureDeviceModelView = FixtureAssignmentModelView.AutoAssociatedControllerDevice as EnclosureDeviceModelView;
                if (enclosureDeviceModelView != null)
                {
                    deviceEmitterPropertiesModelView = enclosureDeviceModelView.DeviceEmitterPropertiesModelView;
                    // Removing before adding keeps exactly one subscription, even though bindings
                    // may read this getter many times.
                    RemovePropertyChangeListener(deviceEmitterPropertiesModelView, DeviceEmitterProperties_PropertyChanged);
                    AddPropertyChangeListener(deviceEmitterPropertiesModelView, DeviceEmitterProperties_PropertyChanged);
                    return deviceEmitterPropertiesModelView;
                }
                return null;
            }
        }

        /// <summary>
        /// This returns the localized fixture-default text only when the power-on state is
        /// FixtureDefault, and an empty string in every other state.
        /// </summary>
        public virtual string PowerOnLevelText
        {
            get
            {
                var powerOnLevelType = string.Empty;
                if (DeviceEmitterPropertiesModelView.PowerOnStateType == PowerOnStateLevel.FixtureDefault)
                {
                    powerOnLevelType = languageManager.GetString(I18NStringKey.Design_PowerOnLevel_FixtureDefault);
                }

                return powerOnLevelType;
            }
        }
        /// <summary>
        /// This is reached through the listener attached in the DeviceEmitterPropertiesModelView
        /// getter. Only colour-temperature and intensity changes refresh the power-on text; every
        /// other property name is ignored.
        /// </summary>
        private void DeviceEmitterProperties_PropertyChanged(PropertyChangeEventArgs e)
        {
            var eventArgs = e.Value as PropertyChangedEventArgs;
            if (eventArgs.PropertyName == nameof(PowerOnLevel.ColorTemperature) ||
                eventArgs.PropertyName == nameof(PowerOnLevel.IntensityLevel))
            {
                RaisePropertyChangedEvent(nameof(PowerOnLevelText));
            }
        }
        /// <summary>
        /// The list comes from the base helper and is built for the control type of the zone this
        /// load belongs to. The helper's name says it omits the unaffected-level entry.
        /// </summary>
        public ICollection IntensityLevelValueCollection
        {
            get
            {
                return AssignableObjectModelViewBase.GetDefaultListOfParametersWithOutUnaffectedLevelValue(
                    this.ZonableModelView.AssociatedZone.ControlType);
            }
        }

        #endregion

        #region ILoadViewModel Members

        public DomainObjectModelViewBase LoadModelView
        {
            get
            {
                // The cast assumes the assignment model view derives from
                // DomainObjectModelViewBase. HandleInvalidFixtureQty deletes through this
                // property.
                return (DomainObjectModelViewBase)FixtureAssignmentModelView;
            }
        }

        #endregion

        #region Dependency Binding Properties

        /// <summary>
        /// The setter is private. The constructor sets it, and OnDispose clears it to null, after
        /// which the members that read it can no longer be used.
        /// </summary>
        public FixtureAssignmentModelView FixtureAssignmentModelView { get; private set; }

        public bool IsMixingFixturesInLoadSupported => FixtureAssignmentModelView.IsMixingFixturesInLoadSupported;

        public bool IsLoadTypeSupportedOnEditFixture
        {
            get
            {
                // Whether the load type supports fixture editing depends on the configured product
                // type, so the same load type can give different results in different products.
                return (FixtureAssignmentModelView.AssignedFixtureModelView.LoadType.IsLoadTypeSupportedOnEditFixture(GulliverConfiguration.Instance.ProductType));
            }
        }

        public bool IsLoadTypeSupportedOnEditMultiFixture
        {
            get
            {
                // The single-fixture check is tried first. The group check runs only when that one
                // fails.
                return this.IsLoadTypeSupportedOnEditFixture || this.CheckLoadTypeSupportedOnEditMultiFixture(this.FixtureAssignmentModelView.AssignedFixtureModelView.AssociatedFixtureGroup);
            }
        }

        public bool ShouldShowInFixtureSensorSettings
        {
            get
            {
                // When this feature flag is on, the entry is hidden here whatever the controller
                // is.
                if (FeatureFlagType.HWQS_XPUI_DeviceSensorContextMenu.IsFeatureFlagEnabled()) return false;

                // The controller comes from the domain zonable, not from the model view, and it
                // must support local occupancy for the entry to show.
                var autoAssociatedControllerDevice = (ZonableModelView.Zonable as IZonable).GetAutoAssociatedControllerDevice();
                if (autoAssociatedControllerDevice == null) return false;

                return DeviceClassTypeExtensionMethods.IsLocalOccupancySupported(autoAssociatedControllerDevice.DeviceClassType);
            }
        }

        #endregion

        #region Commands
        public System.Windows.Input.ICommand EditSensorSettingsCommand { get; private set; }

        /// <summary>
        /// This repeats the visibility checks and also requires the controller to be an
        /// EnclosureDevice, because that object is what the sensor-settings context receives.
        /// </summary>
        private void EditSensorSettings(object parameter)
        {
            var autoAssociatedControllerDevice = (ZonableModelView.Zonable as IZonable).GetAutoAssociatedControllerDevice();
            var enclosureDevice = autoAssociatedControllerDevice as EnclosureDevice;
            if (enclosureDevice != null && DeviceClassTypeExtensionMethods.IsLocalOccupancySupported(autoAssociatedControllerDevice.DeviceClassType))
            {
                // The dialog is prepared and the selection event is published before the modal is
                // shown, so subscribers receive the enclosure device before the view appears.
                var dialog = PrepareDialog("SensorSettingsPopupView");
                var uiEventArgs = new UIEventArgs(QuantumResiUIContext.EditSensorSettings, enclosureDevice);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Design_SensorSettings_Header));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Only the reference is stored here. Change forwarding starts when Initialize is called.
        /// </summary>
        public FixtureAssignmentViewModel(FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            FixtureAssignmentModelView = fixtureAssignmentModelView;
        }
        #endregion

        #region Public Methods

        public override void Initialize()
        {
            // This subscription lets the view model re-raise model-view changes under the property
            // names the view binds to.
            FixtureAssignmentModelView.PropertyChanged += new PropertyChangedEventHandler(FixtureAssignmentModelView_PropertyChanged);

            base.Initialize();
        }

        /// <summary>
        /// Names that are not listed below are not forwarded.
        /// </summary>
        private void FixtureAssignmentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AssignedFixtureModelView":
                case "IsMixingFixturesInLoadSupported":
                    RaisePropertyChangedEvent(e.PropertyName);
                    break;

                // ZonableModelView is derived from ParentModelView, so a parent change has to
                // refresh it.
                case "ParentModelView":
                    this.RaisePropertyChangedEvent("ZonableModelView");
                    break;

                // These three properties all depend on the auto-associated controller, so all of
                // them are refreshed when it changes.
                case "AutoAssociatedControllerDevice":
                    this.RaisePropertyChangedEvent("ShouldShowInFixtureSensorSettings");
                    this.RaisePropertyChangedEvent(nameof(this.IsPowerOnLevelSupported));
                    this.RaisePropertyChangedEvent(nameof(this.PowerOnLevelText));
                    break;
            }
        }

        /// <summary>
        /// This returns false when the group or its fixture collection is null. Otherwise it
        /// applies the product-type load-type check to the element at index 0 of the collection.
        /// </summary>
        private bool CheckLoadTypeSupportedOnEditMultiFixture(FixtureGroupModelView fixtureGroupModelView)
        {
            return fixtureGroupModelView?.AssociatedFixtureModelViewCollection?[0].LoadType.IsLoadTypeSupportedOnEditFixture(GulliverConfiguration.Instance.ProductType) ?? false;
        }

        protected override void OnDispose()
        {
            // A new delegate instance still removes the earlier subscription, because delegate
            // equality compares the target and the method.
            FixtureAssignmentModelView.PropertyChanged -= new PropertyChangedEventHandler(FixtureAssignmentModelView_PropertyChanged);
            FixtureAssignmentModelView = null;
        }


        /// <summary>
        /// The property path selects the edit. An unknown path does nothing.
        /// isLoadCreatedThroughEmptyRow tells the edit methods whether a failure should remove a
        /// load that was just created.
        /// </summary>
        public virtual void HandlePropertyChange(string propertyPath, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            byte byteValue;
            switch (propertyPath)
            {
                // Quantity edits are skipped entirely for load types flagged by the IsOblaniaLinear
                // check.
                case "FixtureQty":
                    if (FixtureAssignmentModelView.AssignedFixtureModelView.LoadType.IsOblaniaLinear()) return;
                    EditFixtureQuantity(this.FixtureAssignmentModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "LampQty":
                    if (FixtureAssignmentModelView.AssignedFixtureModelView.LoadType.IsOblaniaLinear()) return;
                    EditLampQuantity(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                // Byte.TryParse limits the value to 0–255. Anything else, such as "300" or "-1",
                // leaves AbsoluteMinimumLevel unchanged and shows an error.
                case "ChicagoSetting":
                    if (Byte.TryParse(newValue.ToString(), out byteValue))
                    {
                        FixtureAssignmentModelView.SwitchLegModelView.AbsoluteMinimumLevel = byteValue;
                    }
                    else
                    {
                        base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_SetFixtureQty));
                    }
                    break;
                case "Voltage":
                    // The display string is used as a key into the project's sorted voltage list,
                    // and the value found there is assigned.
                    FixtureAssignmentModelView.SwitchLegModelView.Voltage = ProjectModelView.GetInstance.AvailableVoltagesSortedList[(String)newValue];
                    break;
                case "Feed":
                    EditFeed(this.FixtureAssignmentModelView.SwitchLegModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "AFCI":
                    EditAFCI(this.FixtureAssignmentModelView.SwitchLegModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                // The CCT variants share the same handler as the plain high and low ends.
                case "HighEndCCT":
                case "HighEnd":
                    EditHighEnd(this.FixtureAssignmentModelView.SwitchLegModelView, newValue);
                    break;
                case "LowEndCCT":
                case "LowEnd":
                    EditLowEnd(this.FixtureAssignmentModelView.SwitchLegModelView, newValue);
                    break;
                case "OutputNumber":
                    EditControllableOutputNumber(this.FixtureAssignmentModelView.SwitchLegModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "Interface":
                    EditInterface(newValue);
                    break;
                case "ManualOverrideLevel":
                    EditManualOverrideLevel(this.FixtureAssignmentModelView.SwitchLegModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "ElectronicBypassLevel":
                    EditElectronicBypassLevel(this.FixtureAssignmentModelView.SwitchLegModelView, newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "PhaseControl":
                    EditPhaseControl(newValue);
                    break;
                case "VoltageCompensation":
                    EditVoltageComp(newValue);
                    break;
                case "JogTime":
                    EditJogTime(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "TimeToOff":
                    EditTimeToOff(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "Interlock":
                    EditInterlock(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "JogToLatchTime":
                    EditJogToLatchTime(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "SoftStart":
                    EditSoftStart(newValue);
                    break;
                case "Slushing":
                    EditSlushing(newValue);
                    break;
                case "SoftwarePll":
                    EditSoftwarePll(newValue);
                    break;
            }
        }

        /// <summary>
        /// A string value clears the output's load interface, passing null model info and a chain
        /// count of 0. A ModelInfo value applies that interface. Values of any other type are
        /// ignored.
        /// </summary>
        private void EditInterface(object newValue)
        {
            var switchLegController = FixtureAssignmentModelView.SwitchLegModelView.SwitchLegControllerAssignedTo;
            if (newValue is string)
            {
                ((ControlStationDeviceModelView)switchLegController.DeviceModelView).UpdateLoadInterfaceForDevice((uint)switchLegController.OutputNumber, switchLegController.DeviceModelView.GetDeviceForLoadInterfaceSolution(null), null, 0);
            }
            else if (newValue is ModelInfo)
            {
                // If no power booster model info is set, the chain count defaults to 1. Otherwise
                // the output's configured chain count is used.
                var powerBoosterChainCount = switchLegController.PowerBoosterModelInfo == null ? 1 : switchLegController.PowerBoosterChainCount;
                ((ControlStationDeviceModelView)switchLegController.DeviceModelView).UpdateLoadInterfaceForDevice((uint)switchLegController.OutputNumber, switchLegController.DeviceModelView.GetDeviceForLoadInterfaceSolution(newValue as ModelInfo), newValue as ModelInfo, powerBoosterChainCount);
            }
        }

        /// <summary>
        /// uint.TryParse rejects negative, non-numeric and overflowing text, and all of those go to
        /// HandleInvalidFixtureQty. Valid quantities follow one of two paths, depending on whether
        /// the switch leg allows only a single fixture.
        /// </summary>
        private void EditFixtureQuantity(FixtureAssignmentModelView fixtureAssignmentModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            uint fixtureQty;
            var isFixtureQuantityValid = uint.TryParse(newValue.ToString(), out fixtureQty);
            if (isFixtureQuantityValid)
            {
                var switchLegModelView = fixtureAssignmentModelView.SwitchLegModelView; 
                // On this path each fixture is its own switch leg in the zone, so the quantity is
                // applied at zone level and is limited by the zone's zonable count.
                if (switchLegModelView.CanAllowSingleFixtureOnly)
                {
                    var zone = switchLegModelView.AssociatedZone;
                    // Zero on a load that was just created deletes that load and reports an error.
                    // Zero on an existing zone that has an assigned fixture asks for confirmation
                    // and, on Yes, deletes the whole zone with its zonables. When the zone has no
                    // assigned fixture, zero falls through to the limit check and the update.
                    if(isLoadCreatedThroughEmptyRow && fixtureQty == 0) HandleInvalidFixtureQty(isLoadCreatedThroughEmptyRow);
                    else if (fixtureQty == 0 && zone.AssignedFixtureModelView != null)
                    {
                        var result = base.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.PopupMessage_Design_ZoneDeleteConfirmationMessage), 
                                                                                CustomDialogIcons.Exclamation);
                        if (result == CustomDialogResults.Yes)
                        {
                            switchLegModelView.AssociatedZone.DeleteZoneAndAssociatedZonables();
                        }
                    }
                    else if (CheckMaximumSwitchLegsInAZone(fixtureQty))
                    {
                        // Only the two listed business-rule codes are turned into an error dialog.
                        // Any other prevalidation failure is rethrown to the caller.
                        try
                        {
                            UpdateFixtureQuantity(fixtureQty, switchLegModelView);
                        }
                        catch(PreValidationException exp)
                        {
                            if(exp.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.RequiredSemanticPolicyViolation
                                || exp.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.AvoidSwitchLegReplicationWarning)
                                base.MessageDialogService.ShowError(exp.Message);
                            else
                                throw;
                        }
                        
                    }
                }
                else
                {
                    // On the multi-fixture path the quantity is simply the fixture count on this
                    // assignment, and the model view validates it.
                    try
                    {
                        fixtureAssignmentModelView.NumberOfFixtures = fixtureQty;
                    }
                    catch (PreValidationException preValidationException)
                    {
                        base.MessageDialogService.ShowError(preValidationException.Message); 
                        // In test mode the exception also propagates after the dialog, so tests
                        // can see the failure.
                        if (UtilityFunctions.IsInTestMode) throw;
                    }
                }
            }
            else
            {
                HandleInvalidFixtureQty(isLoadCreatedThroughEmptyRow);
            }
        }

        /// <summary>
        /// A fixture that belongs to a fixture group is updated as a group, so the zone adds or
        /// removes whole groups rather than single fixtures.
        /// </summary>
        private void UpdateFixtureQuantity(uint totalFixtureQuantity, SwitchLegModelView switchLegModelView)
        {
            if (AssignedFixtureModelView.AssociatedFixtureGroup == null)
            {
                switchLegModelView
                .AssociatedZone.UpdateFixtureQuantity(AssignedFixtureModelView, totalFixtureQuantity);
            }
            else
            {
                switchLegModelView
                .AssociatedZone.UpdateFixtureQuantity(AssignedFixtureModelView.AssociatedFixtureGroup, totalFixtureQuantity);
            }
        }

        /// <summary>
        /// Example: a zone holding 95 zonables, where the quantity rises from 2 to 7, adds 5, and
        /// 100 &gt; 99 shows the limit message and returns false.
        /// </summary>
        private bool CheckMaximumSwitchLegsInAZone(uint totalFixtureQuantity)
        {
            uint totalSwitchlegCountChanged = CalculateNumberOfSwitchlegsChanged(totalFixtureQuantity);

            if ((ZonableModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count + totalSwitchlegCountChanged) > 99) // Maximum allowed count is 99
            {
                base.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Information_MaxItemsInAZone));
                return false;
            }
            return true;
        }

        /// <summary>
        /// This counts only additions. Lowering the quantity returns 0, so reductions always pass
        /// the limit check.
        /// </summary>
        private uint CalculateNumberOfSwitchlegsChanged(uint totalFixtureQuantity)
        {
            uint totalSwitchlegCountChanged = 0;
            if (AssignedFixtureModelView.AssociatedFixtureGroup == null)
            {
                uint currentAssignedSwitchlegCountInZone = 0;
                // Fixtures that are not user-defined are matched by load type among the other
                // fixtures that are not user-defined. User-defined fixtures are matched by
                // reference to this exact fixture.
                if (!AssignedFixtureModelView.IsUserDefined)
                {
                    currentAssignedSwitchlegCountInZone = (uint)ZonableModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Count(switchLeg =>
                                                            !switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined &&
                                                            AssignedFixtureModelView.LoadType.Equals(switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType));
                }
                else
                {
                    currentAssignedSwitchlegCountInZone = (uint)ZonableModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Count(switchLeg =>
                                                            switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView == this.AssignedFixtureModelView);
                }

                // Making the subtraction conditional keeps the unsigned difference from wrapping
                // around when the new quantity is below the current count.
                if(totalFixtureQuantity > currentAssignedSwitchlegCountInZone)
                    totalSwitchlegCountChanged = totalFixtureQuantity - currentAssignedSwitchlegCountInZone;
            }
            else
            {
                // For grouped fixtures the quantity counts switch-leg groups built from the same
                // fixture group.
                var currentAssignedSwitchlegCountInZone = ZonableModelView.AssociatedZone.AssociatedSwitchLegGroupModelViews.Count(swlg => swlg.AssociatedFixtureGroup == AssignedFixtureModelView.AssociatedFixtureGroup);
                if (totalFixtureQuantity > currentAssignedSwitchlegCountInZone)
                {
                    uint fixtureModelViewCountInSwitchLegGroup = (uint)AssignedFixtureModelView.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Count;
                    // Each added group adds one switch leg per fixture in the group. Example: 2
                    // existing groups, a requested 4 and 3 fixtures per group give (4 − 2) × 3 =
                    // 6.
                    totalSwitchlegCountChanged = (totalFixtureQuantity - (uint)currentAssignedSwitchlegCountInZone) * fixtureModelViewCountInSwitchLegGroup;
                }
            }
            return totalSwitchlegCountChanged;
        }

        /// <summary>
        /// The error dialog is shown in both cases. The load is removed only when it came from the
        /// empty row.
        /// </summary>
        private void HandleInvalidFixtureQty(bool isLoadCreatedThroughEmptyRow)
        {
            if (isLoadCreatedThroughEmptyRow)
            {
                LoadModelView.Delete();
            }

            base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_SetFixtureQty));
        }

        /// <summary>
        /// A null switch leg makes this return without a dialog. The outcome is one of three: an
        /// error for a disallowed empty feed, a direct assignment, or a prompt that decides the
        /// scope of the change.
        /// </summary>
        private void EditFeed(SwitchLegModelView switchLegModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            if (switchLegModelView == null) return;
            try
            {
                string newValueAsString = newValue as string;
                if (String.IsNullOrWhiteSpace(newValueAsString) && !switchLegModelView.CanSetEmptyFeed())
                {
                    base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PopupView_AutoGenObjName_MsgText_SetEmptyFeedNotSupported));
                }
                else if (!DeviceUtils.IsValidationRequiredForFeedValue(switchLegModelView.Feed, newValueAsString) || !switchLegModelView.IsFeedUpdationRequired())
                {
                    // This is reached when the change needs no validation or the switch leg
                    // reports that no feed update is required.
                    switchLegModelView.Feed = newValueAsString;
                }
                else
                {
                    // The primary button updates every switch leg assigned to the same device, the
                    // secondary button updates only this one, and Cancel leaves the feed
                    // unchanged.
                    var result = base.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(VisualIdManager.GetManager().GetString(I18NStringKey.PopupView_UpdateFeedMessage),
                                                    VisualIdManager.GetManager().GetString(I18NStringKey.PopupView_UpdateFeedCaption),
                                                    VisualIdManager.GetManager().GetString(I18NStringKey.PopupView_UpdateAll),
                                                    VisualIdManager.GetManager().GetString(I18NStringKey.PopupView_UpdateSelected),
                                                    VisualIdManager.GetManager().GetString(I18NStringKey.UIFramework_General_Button_Cancel),
                                                    CustomDialogIcons.Exclamation);
                    if(result == TriStateDialogResult.Button1)
                    {
                        switchLegModelView.UpdateFeedForAllSWLCAssignedToDevice(newValueAsString);
                    }
                    else if( result == TriStateDialogResult.Button2)
                    {
                        switchLegModelView.Feed = newValueAsString;
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // A rejected feed on a row that was just created removes that switch leg before
                // the error is shown.
                if (isLoadCreatedThroughEmptyRow)
                {
                    switchLegModelView.Delete();
                }
                base.MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void EditAFCI(SwitchLegModelView switchLegModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // The grid passes a key/value pair, and only its Boolean key is the AFCI state. A
            // value of any other type throws an InvalidCastException here, outside the try block.
            var afciValue = ((KeyValuePair<bool, string>)newValue).Key;
            try
            {
                // The value is written only when it differs, so reselecting the current value runs
                // no validation.
                if (switchLegModelView.AFCI != afciValue)
                {
                    switchLegModelView.AFCI = afciValue;
                }
            }
            catch (PreValidationException preValidationException)
            {
                if (isLoadCreatedThroughEmptyRow)
                {
                    switchLegModelView.Delete();
                }
                base.MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void EditHighEnd(SwitchLegModelView switchLegModelView, object newValue)
        {
            // The load type decides whether the ends are editable. If not, the error is shown and
            // nothing is parsed.
            if (!LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(switchLegModelView.LoadType))
            {
                base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.Design_LoadType_NotEditableHighLowEnds));
                return;
            }
            ushort highEndValue;
            // UInt16.TryParse allows 0–65535. Any further range checking is left to the HighEnd
            // setter.
            if (UInt16.TryParse(newValue.ToString(), out highEndValue))
            {
                switchLegModelView.HighEnd = highEndValue;
                // When the switch leg belongs to a gain group, an extra notice names the switch
                // leg and its area after the value changes.
                if (switchLegModelView.GainGroupAssignedTo != null)
                {
                    base.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PopupMessage_HighOrLowEnd_Updated, 
                        switchLegModelView.Name, switchLegModelView.AreaModelView.DisplayName));
                }
            }
            else
            {
                base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_SetFixtureQty));
            }
        }

        /// <summary>
        /// This mirrors EditHighEnd, but does not show the gain-group notice.
        /// </summary>
        private void EditLowEnd(SwitchLegModelView switchLegModelView, object newValue)
        {
            if (!LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(switchLegModelView.LoadType))
            {
                base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.Design_LoadType_NotEditableHighLowEnds));
                return;
            }
            ushort lowEndValue;
            if (UInt16.TryParse(newValue.ToString(), out lowEndValue))
            {
                switchLegModelView.LowEnd = lowEndValue;
            }
            else
            {
                base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_SetFixtureQty));
            }
        }

        private void EditControllableOutputNumber(SwitchLegModelView switchLegModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            String newValueasString = newValue as String;
            try
            {
                // A null or empty value, or a value that is not a string, leaves the output number
                // unchanged and shows no message.
                if (!String.IsNullOrEmpty(newValueasString))
                {
                    switchLegModelView.ControllableOutputNumber = newValueasString;
                }
            }
            catch (PreValidationException builtInValidationException)
            {
                if (isLoadCreatedThroughEmptyRow)
                {
                    switchLegModelView.Delete();
                }
                base.MessageDialogService.ShowError(builtInValidationException.Message);
            }
        }

        private void EditManualOverrideLevel(SwitchLegModelView switchLegModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // These levels are set only for loads created through the empty row. For existing
            // loads the edit is silently ignored.
            if (isLoadCreatedThroughEmptyRow)
            {
                byte byteValue;
                // byte.TryParse limits the level to 0–255. Text outside that range, or text that
                // is not numeric, shows the operating-level range error.
                if (byte.TryParse(newValue.ToString(), out byteValue))
                {
                    switchLegModelView.ManualOverrideLevel = byteValue;
                }
                else
                {
                    base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_OperatingLevelRangeDialog));
                }
            }
        }

        /// <summary>
        /// This follows the same empty-row-only rule and the same 0–255 parse as
        /// EditManualOverrideLevel.
        /// </summary>
        private void EditElectronicBypassLevel(SwitchLegModelView switchLegModelView, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            if (isLoadCreatedThroughEmptyRow)
            {
                byte byteValue;
                if (byte.TryParse(newValue.ToString(), out byteValue))
                {
                    switchLegModelView.ElectronicBypassLevel = byteValue;
                }
                else
                {
                    base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorDialog_OperatingLevelRangeDialog));
                }
            }
        }

        private void EditJogTime(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // The unboxing cast needs a boxed float. A double or a string would throw an
            // InvalidCastException.
            float jogTime = (float)newValue;
            // For a load that was just created, the fixture's load type is first forced to
            // FluorescentAbsolute, and only then is the timing written.
            if (isLoadCreatedThroughEmptyRow)
            {
                AssignedFixtureModelView.LoadType = LoadType.FluorescentAbsolute;
            }
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.JogTime != jogTime)
            {
                switchLegModelView.JogTime = jogTime;
            }
        }

        /// <summary>
        /// This has the same structure as EditJogTime: a float unbox, the load type forced for
        /// empty-row loads, and a write only on change.
        /// </summary>
        private void EditTimeToOff(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            float timeToOff = (float)newValue;
            if (isLoadCreatedThroughEmptyRow)
            {
                AssignedFixtureModelView.LoadType = LoadType.FluorescentAbsolute;
            }
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.TimeToOff != timeToOff)
            {
                switchLegModelView.TimeToOff = timeToOff;
            }
        }

        /// <summary>
        /// The value must be a boxed InterlockDelay. Empty-row loads are switched to
        /// FluorescentAbsolute before the comparison.
        /// </summary>
        private void EditInterlock(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            InterlockDelay interlockDelay = (InterlockDelay)newValue;
            if (isLoadCreatedThroughEmptyRow)
            {
                AssignedFixtureModelView.LoadType = LoadType.FluorescentAbsolute;
            }

            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.InterlockDelay != interlockDelay)
            {
                switchLegModelView.InterlockDelay = interlockDelay;
            }
        }

        private void EditJogToLatchTime(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // The grid supplies a display-text/value pair, and only the JogToLatchTime value is
            // stored.
            JogToLatchTime jogToLatch = ((KeyValuePair<String, JogToLatchTime>)newValue).Value;
            if (isLoadCreatedThroughEmptyRow)
            {
                AssignedFixtureModelView.LoadType = LoadType.FluorescentAbsolute;
            }

            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.JogToLatchTime != jogToLatch)
            {
                switchLegModelView.JogToLatchTime = jogToLatch;
            }
        }

        /// <summary>
        /// Only the enum part of the display pair is used, and the switch leg is written only when
        /// the value differs.
        /// </summary>
        private void EditPhaseControl(object newValue)
        {
            var phaseControl = ((KeyValuePair<String, PhaseControl>)newValue).Value;
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.PhaseControl != phaseControl)
            {
                switchLegModelView.PhaseControl = phaseControl;
            }
        }

        private void EditVoltageComp(object newValue)
        {
            // The Boolean key of the pair is the setting, and its string value is ignored.
            bool voltageComp = ((KeyValuePair<bool, String>)newValue).Key;
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.VoltageCompensationAlgorithm != voltageComp)
            {
                switchLegModelView.VoltageCompensationAlgorithm = voltageComp;
            }
        }

        /// <summary>
        /// This has the same key/value unpacking and write-on-change pattern as EditVoltageComp.
        /// </summary>
        private void EditSoftStart(object newValue)
        {
            bool softstart = ((KeyValuePair<bool, String>)newValue).Key;
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.SoftStart != softstart)
            {
                switchLegModelView.SoftStart = softstart;
            }
        }

        /// <summary>
        /// The value arrives as a boxed Slushing and is assigned only when it differs from the
        /// current setting.
        /// </summary>
        private void EditSlushing(object newValue)
        {
            var slushing = (Slushing)newValue;
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.Slushing != slushing)
            {
                switchLegModelView.Slushing = slushing;
            }
        }

        /// <summary>
        /// The value arrives as a boxed SoftwarePll and is assigned only when it differs from the
        /// current setting.
        /// </summary>
        private void EditSoftwarePll(object newValue)
        {
            var softwarePll = (SoftwarePll)newValue;
            var switchLegModelView = FixtureAssignmentModelView.SwitchLegModelView;
            if (switchLegModelView.SoftwarePll != softwarePll)
            {
                switchLegModelView.SoftwarePll = softwarePll;
            }
        }

        /// <summary>
        /// The flag collects every failure path, so the finally block can remove a load from the
        /// empty row whatever went wrong.
        /// </summary>
        protected void EditLampQuantity(object parameter, bool isLoadCreatedThroughEmptyRow)
        {
            uint lampQuantity;
            bool isFixtureQuantityInValid = false;

            try
            {
                // A value that is not a string becomes null, and uint.Parse then throws
                // ArgumentNullException, which is caught below. Text above uint's range throws
                // OverflowException and gets the lamp-maximum message.
                lampQuantity = uint.Parse(parameter as string);
                // Without an assigned fixture the quantity counts as invalid, but no dialog is
                // shown.
                if (AssignedFixtureModelView != null)
                {
                    AssignedFixtureModelView.LampQuantity = lampQuantity;
                }
                else
                {
                    isFixtureQuantityInValid = true;
                }
            }
            catch (PreValidationException preValidationException)
            {
                // The setter's own validation message is shown as it stands.
                isFixtureQuantityInValid = true;
                base.MessageDialogService.ShowError(preValidationException.Message);
            }
            catch (ArgumentNullException)
            {
                // A null or non-string parameter shows the operating-level range error.
                isFixtureQuantityInValid = true;
                base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.ErrorDialog_OperatingLevelRangeDialog));
            }
            catch (FormatException)
            {
                // Non-numeric or negative text shows the same range error.
                isFixtureQuantityInValid = true;
                base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.ErrorDialog_OperatingLevelRangeDialog));
            }
            catch (OverflowException)
            {
                // Overflow is the one case with a different message, the maximum lamp range error.
                isFixtureQuantityInValid = true;
                base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.ErrorDialog_MaximumLampRangeDialog));
            }
            finally
            {
                // This runs after both success and failure. Exceptions that are not caught above
                // still propagate, but with the flag false, so no deletion happens on that path.
                if (isFixtureQuantityInValid && isLoadCreatedThroughEmptyRow)
                {
                    DeleteZonableWithoutConfirmation();
                }
            }
        }

        /// <summary>
        /// When other zonables remain in the zone, only this one is deleted. When it is the last
        /// one, the zone itself is deleted too. Example: a zone holding exactly 1 zonable removes
        /// both the zone and the zonable.
        /// </summary>
        protected void DeleteZonableWithoutConfirmation()
        {
            if (ZonableModelView.AssociatedZone == null || ZonableModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count > 1)
            {
                //Allow deleting the loads from same zone and different zones within the area
                ZonableModelView.Zonable.DeleteZonable();
            }
            else
            {
                // The zone is deleted before its last zonable, so no empty zone is left behind.
                ZonableModelView.AssociatedZone.Delete();
                ZonableModelView.Zonable.DeleteZonable();
            }
        }

        /// <summary>
        /// "FixtureType" adds a fixture, either on the same switch leg or as a new single-fixture
        /// switch leg. "Load" adds a whole new load or switch-leg group. Other parameters do
        /// nothing.
        /// </summary>
        public virtual void AddFixtureType(String parameter)
        {
            try
            {
                var zoneModelView = ZonableModelView.AssociatedZone;
                switch (parameter)
                {
                    case "FixtureType":
                        // When the fixture allows several per switch leg, the new fixture joins
                        // the current switch leg and the zone count does not change.
                        if (!AssignedFixtureModelView.CanHaveSingleFixtureOnly)
                        {
                            FixtureAssignmentModelView.SwitchLegModelView.AddNewFixtureAssignment();
                        }
                        else if (zoneModelView.AssociatedZonableModelViewCollection.Count >= 99)
                        {
                            // The check uses Count >= 99, which for one new switch leg is the same
                            // as the count + 1 > 99 rule used elsewhere.
                            base.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Information_MaxItemsInAZone, I18NManager.CurrentCulture));
                        }
                        else
                        {
                            // The new switch leg takes the same load type as the current one.
                            zoneModelView.AddNewSwitchLegAndAssign(FixtureAssignmentModelView.SwitchLegModelView.LoadType);
                        }
                        break;
                    case "Load":
                        uint totalSwitchlegCountChanged = 0;
                        bool isWithinMaxLimit = true;
                        var fixtureModelViewAssignedToSwitchLeg = FixtureAssignmentModelView.SwitchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView;
                        // For a controllable load in an area that is excluded by the area's
                        // exclusion check, the user is asked. Declining ends the add with no
                        // change.
                        if (((AreaModelView)((DomainObjectModelViewBase)FixtureAssignmentModelView).GetAncestorObject(ObjectType.Area)).IsAreaExcludedFromVue() &&
                            ExcludedAreaFromVueHelper.IsLoadTypeControllable(FixtureAssignmentModelView.SwitchLegModelView.LoadType) &&
                            !ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }
                        // An ungrouped fixture adds exactly one switch leg to the zone.
                        if (fixtureModelViewAssignedToSwitchLeg.AssociatedFixtureGroup == null)
                        {
                            totalSwitchlegCountChanged = 1;
                            isWithinMaxLimit = ShowMessageIfTotalSWLCCountGreaterThanMaxValue(totalSwitchlegCountChanged, zoneModelView);
                        }
                        else
                        {
                            // Switch legs are collected across all groups, with duplicates
                            // removed, to check whether the group spans more than one zone.
                            var switchLegModelViewsInSwitchLegGroup = FixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews
                                .SelectMany(switchLegGroupModelView => switchLegGroupModelView.AssociatedSwitchLegModelViews)
                                .Distinct()
                                .ToList();
                            if (switchLegModelViewsInSwitchLegGroup.Any(swl => swl.AssociatedZone != switchLegModelViewsInSwitchLegGroup[0].AssociatedZone))
                            {
                                // When the group spans zones, each switch leg that allows several
                                // fixtures is checked against its own zone, using its total
                                // fixture quantity. The first failure stops the loop.
                                foreach (var switchLeg in switchLegModelViewsInSwitchLegGroup.Where(swl => !swl.CanAllowSingleFixtureOnly))
                                {
                                    totalSwitchlegCountChanged = switchLeg.TotalFixtureQuantity;
                                    if (!ShowMessageIfTotalSWLCCountGreaterThanMaxValue(totalSwitchlegCountChanged, switchLeg.AssociatedZone))
                                    {
                                        isWithinMaxLimit = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // When the group stays within one zone, the addition equals the
                                // number of fixtures in the fixture group.
                                totalSwitchlegCountChanged = Convert.ToUInt32(fixtureModelViewAssignedToSwitchLeg.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Count);
                                isWithinMaxLimit = ShowMessageIfTotalSWLCCountGreaterThanMaxValue(totalSwitchlegCountChanged, zoneModelView);
                            }
                        }

                        if (isWithinMaxLimit)
                        {
                            // For grouped loads the area creates a new switch-leg group modelled
                            // on the first existing group.
                            if (FixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews.Any())
                            {
                                var newSwitchLegGroup = FixtureAssignmentModelView.AssociatedZone.AreaModelView.AddNewSwitchLegGroupChild(
                                    FixtureAssignmentModelView.AssignedFixtureModelView.AssociatedFixtureGroup,
                                    FixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews.First());
                                foreach (var switchLeg in newSwitchLegGroup.AssociatedSwitchLegModelViews)
                                {
                                    // High and low ends are set only on switch legs that belong to
                                    // exactly one group, which leaves shared switch legs
                                    // unchanged.
                                    if (switchLeg.AssociatedSwitchLegGroupModelViews.Count == 1)
                                    {
                                        SetHighEndAndLowEndValues(switchLeg);
                                    }
                                }
                            }
                            else
                            {
                                // An ungrouped load gets a new switch leg in the same zone with
                                // the same load type.
                                var newSwitchLegModelView = zoneModelView.AddNewSwitchLegAndAssign(FixtureAssignmentModelView.SwitchLegModelView.LoadType);
                                // A user-defined fixture is shared by reference and its ends are
                                // applied. A fixture that is not user-defined is left as created,
                                // apart from its copied lamp properties.
                                if (fixtureModelViewAssignedToSwitchLeg.IsUserDefined)
                                {
                                    newSwitchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView = fixtureModelViewAssignedToSwitchLeg;
                                    SetHighEndAndLowEndValues(newSwitchLegModelView);
                                }
                                else
                                {
                                    CopyFixturePropertiesToNewFixture(fixtureModelViewAssignedToSwitchLeg, newSwitchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView);
                                }
                            }
                        }

                        break;
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Business-rule rejections from either branch end up here as an error dialog, and
                // the add is abandoned.
                base.MessageDialogService.ShowError(preValidationException.Message); 
            }
        }

        /// <summary>
        /// This returns true when the zone can take swlcCount more zonables. Example: 97 + 3 = 100
        /// &gt; 99, so the limit message is shown and it returns false.
        /// </summary>
        private bool ShowMessageIfTotalSWLCCountGreaterThanMaxValue(uint swlcCount, ZoneModelView zoneModelView)
        {
            var canIncrementSWLC = true;
            if ((zoneModelView.AssociatedZonableModelViewCollection.Count + swlcCount) > 99)
            {
                base.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Information_MaxItemsInAZone, I18NManager.CurrentCulture));
                canIncrementSWLC = false;
            }
            return canIncrementSWLC;
        }

        /// <summary>
        /// Lamp quantity, wattage and ballast info are copied only when the new fixture's current
        /// load-type properties are lighting. Otherwise the new fixture keeps its defaults.
        /// </summary>
        private static void CopyFixturePropertiesToNewFixture(FixtureModelView lastFixtureModelView, FixtureModelView newFixtureModelView)
        {
            if (newFixtureModelView.CurrentLoadTypePropertiesType.IsLighting())
            {
                newFixtureModelView.LampQuantity = lastFixtureModelView.LampQuantity;
                newFixtureModelView.LampWattage = lastFixtureModelView.LampWattage;
                newFixtureModelView.BallastInfo = lastFixtureModelView.BallastInfo;
            }
        }

        private static void SetHighEndAndLowEndValues(SwitchLegModelView switchLegModelView)
        {
            // Ends are applied only when the switch leg allows editing them, the fixture is
            // user-defined and its properties are lighting. Otherwise the switch leg keeps its
            // current values.
            if (switchLegModelView.IsLowEndHighEndEditable && switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined && (switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.CurrentLoadTypePropertiesType.IsLighting()))
            {
                // Bi-colour control takes the fixture's physical high and low ends, and every
                // other control type takes its HighEnd and LowEnd.
                if (switchLegModelView.ControlType == ControlType.Bi_Color)
                {
                    switchLegModelView.SetHighEndAndLowEndValues(switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.PhysicalHighEnd,
                                                                 switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.PhysicalLowEnd);
                }
                else
                {
                    switchLegModelView.SetHighEndAndLowEndValues(switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.HighEnd,
                                                                 switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.LowEnd);
                }
            }
        }
        #endregion

        /// <summary>
        /// This decides whether the fixture can be assigned without breaking the current controller
        /// association, and asks the user when it cannot.
        /// </summary>
        internal bool AskConfirmationForAssociatedController(FixtureModelView fixtureModelView)
        {
            // Association is allowed when there is no fixture controller model, the controller is
            // not activated, or the candidate fixture matches both switch-leg support and
            // controller model. A null candidate only passes through the first two conditions.
            var isAssociationPossible = AssignedFixtureModelView.FixtureControllerModelInfo == null 
                || !FixtureAssignmentModelView.AutoAssociatedControllerDevice.IsActivated 
                || (fixtureModelView != null && AssignedFixtureModelView.LoadType.SupportsSwitchLeg() == fixtureModelView.LoadType.SupportsSwitchLeg()
                   && AssignedFixtureModelView.FixtureControllerModelInfo == fixtureModelView.FixtureControllerModelInfo);
            
            if (!isAssociationPossible)
            {
                if (base.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.PopupView_FixtureControllerAltWarningMessage),
                                                            dialogIcon: CustomDialogIcons.HighlightError) == CustomDialogResults.Continue)
                {
                    // Continuing deactivates the auto-associated controller and then allows the
                    // association. Cancelling returns false and leaves the device unchanged.
                    this.FixtureAssignmentModelView.AutoAssociatedControllerDevice.DeactivateDevice();
                    isAssociationPossible = true;
                }
            }
            return isAssociationPossible;
        }
    }
}
