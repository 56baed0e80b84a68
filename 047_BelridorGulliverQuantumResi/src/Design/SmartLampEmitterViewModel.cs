/*
 * Adapts one EmitterModelView for the lamp-output screen. It exposes power-on, fixture and zone
 * data read through the emitter's parent SmartLampModelView, and turns grid edits into model
 * changes through HandlePropertyChange. Initialize must run before use: it subscribes to the
 * parent and device-property change events and builds the intensity list. Edits that would remove
 * programming, deactivate lamps or change the lamp kind go through DevicePropertiesChangeHandler
 * and dialog confirmations before the model is touched. Validation failures come back as
 * PreValidationException and are shown as dialogs, not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Exposes the emitter through ILoadViewModel: Id and LoadModelView both read from
    /// EmitterModelView, which stays null after disposal.
    /// </summary>
    public class SmartLampEmitterViewModel : ViewModelBase, ILoadViewModel
    {
        #region Class Members

        /// <summary>
        /// Stays null until Initialize fills it.
        /// </summary>
        private ICollection intensityLevelValueCollection;

        public uint Id => this.EmitterModelView.Id;

        public IZonableModelView ZonableModelView
        {
            get { return this.EmitterModelView; }
        }

        public bool IsPowerOnLevelSupported
        {
            // False when the parent is not a SmartLampModelView or has no device properties.
            get { return this.DeviceEmitterPropertiesModelView != null; }
        }

        public bool IsCCTOnly
        {
            get { return this.EmitterModelView.ControlType.IsWhiteTuneSmartLamp(); }
        }

        public bool SupportsVibrancyProgramming => this.EmitterModelView.ControlType.SupportsVibrancyProgramming();

        public FixtureModelView AssignedFixtureModelView => this.EmitterModelView.AssignedFixtureModelView;

        public DeviceEmitterPropertiesModelView DeviceEmitterPropertiesModelView
        {
            get
            {
                // The "as" cast gives null for any other parent type, so callers get null rather
                // than an exception.
                var smartLampModelView = this.EmitterModelView.ParentModelView as SmartLampModelView;
                return (smartLampModelView == null) ? null : smartLampModelView.DeviceEmitterPropertiesModelView;
            }
        }

        /// <summary>
        /// Gets intensity level values.
        /// </summary>
        public ICollection IntensityLevelValueCollection
        {
            get
            {
                return this.intensityLevelValueCollection;
            }
        }

        public DomainObjectModelViewBase LoadModelView => EmitterModelView;

        public EmitterModelView EmitterModelView { get; private set; }

        public bool IsHighEndEditable
        {
            // Gives false when no fixture is assigned, rather than throwing.
            get { return this.AssignedFixtureModelView?.IsHighEndEditable ?? false; }
        }

        public EmitterControllerModelView EmitterControllerModelView
        {
            get
            {
                if (EmitterModelView.SmartLampModelView == null)
                {
                    return null;
                }

                return EmitterModelView.SmartLampModelView.EmitterControllerModelView;
            }
        }

        public bool IsMixingFixturesInLoadSupported
        {
            // Always true for this view model, whatever the fixture or zone.
            get { return true; }
        }

        /// <summary>
        /// Check if the assigned fixture type itself should be editable
        /// </summary>
        public bool IsLoadTypeSupportedOnEditFixture
        {
            get
            {
                // The answer also depends on the global product type, so the same fixture can give
                // different results in different configurations. Reads AssignedFixtureModelView
                // without a null check.
                return this.AssignedFixtureModelView.LoadType.IsLoadTypeSupportedOnEditFixture(
                    GulliverConfiguration.Instance.ProductType);
            }
        }

        /// <summary>
        /// Gets a human-readable representation of the Power On value
        /// </summary>
        public String PowerOnLevelText
        {
            get
            {
                String powerOnLevelFriendlyName = string.Empty;
                // Reads DeviceEmitterPropertiesModelView without a null check, so the text is
                // meaningful only while IsPowerOnLevelSupported is true. LastLevel gets a fixed
                // localized label. Any other state is rendered from the stored level, and the
                // vibrancy flag changes how it is shown.
                if (this.DeviceEmitterPropertiesModelView.PowerOnStateType == PowerOnStateLevel.LastLevel)
                {
                    powerOnLevelFriendlyName = ViewModelBase.languageManager.GetString(I18NStringKey.PowerOnLastStateLabel);
                }
                else
                {
                    bool isVibrancySupported = this.EmitterModelView.ControlType.SupportsVibrancyProgramming();

                    var powerOnLevel = this.DeviceEmitterPropertiesModelView.PowerOnLevel;
                    powerOnLevelFriendlyName = ChromaZoneDisplayStringCalculator.GetDisplayString(powerOnLevel, isVibrancySupported);
                }

                return powerOnLevelFriendlyName;
            }
        }

        public IEnumerable<DimCurve> AvailableDimCurves
        {
            get
            {
                // Precondition: the associated zone must be a ChromaZoneModelView, or the cast
                // throws InvalidCastException.
                return DimCurve.FilterOutWarmDimCurve(((ChromaZoneModelView)AssociatedZoneModelView).AvailableWarmDimCurves);
            }
        }

        public ZoneModelView AssociatedZoneModelView => this.EmitterModelView.AssociatedZone;

        public ICommand ToggleAutoVibrancyCommand { get; private set; }

        public ICommand ChangeWarmDimCurveCommand { get; private set; }
        #endregion

        #region Class Methods

        public SmartLampEmitterViewModel(EmitterModelView emitterModelView)
        {
            EmitterModelView = emitterModelView;
        }

        public override void Initialize()
        {
            // Both listeners are registered before base.Initialize. The cast of
            // DeviceEmitterPropertiesModelView passes null through when the parent has no device
            // properties.
            AddPropertyChangeListener((INotifyPropertyChanged)this.EmitterModelView.ParentModelView, SmartLampModelView_PropertyChanged);
            AddPropertyChangeListener((INotifyPropertyChanged)DeviceEmitterPropertiesModelView, DeviceEmitterProperties_PropertyChanged);

            base.Initialize();

            // Default levels for a smart lamp control type, leaving out the
            // unaffected-level entry.
            this.intensityLevelValueCollection = AssignableObjectModelViewBase.GetDefaultListOfParametersWithOutUnaffectedLevelValue(ControlType.WhiteTuneSmartLamp);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.ToggleAutoVibrancyCommand = new DelegateCommand<object>(this.ToggleAutoVibrancy);
            this.ChangeWarmDimCurveCommand = new DelegateCommand<object>(this.ChangeWarmDimCurveID);
        }

        private void SmartLampModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Re-raises every property name from the parent under the same name, so bindings to
            // same-named properties on this view model refresh.
            this.RaisePropertyChangedEvent(e.Value.PropertyName);
        }

        private void DeviceEmitterProperties_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only properties that feed PowerOnLevelText cause a refresh; all other names are
            // ignored.
            switch (e.Value.PropertyName)
            {
                case "CIE1931X":
                case "CIE1931Y":
                case "Vibrancy":
                case "ColorTemperature":
                case "IsAutoVibrancyOn":
                case "WarmDimCurveID":
                case "IntensityLevel":
                {
                    this.RaisePropertyChangedEvent("PowerOnLevelText");
                    break;
                }
            }
        }

        private void ToggleAutoVibrancy(object param)
        {
            // The command parameter is compared by reference with the emergency state's
            // ColorModel. A match toggles the emergency flag and returns, so only one of the two
            // flags ever flips per call.
            if (this.EmitterModelView.EmergencyPowerOnState != null && (object)this.EmitterModelView.EmergencyPowerOnState.ColorModel == param)
            {
                this.EmitterModelView.EmergencyPowerOnState.IsAutoVibrancy = !this.EmitterModelView.EmergencyPowerOnState.IsAutoVibrancy;
                return;
            }
            // Any other parameter, including null, toggles the normal power-on level.
            this.DeviceEmitterPropertiesModelView.PowerOnLevel.IsAutoVibrancyOn = !this.DeviceEmitterPropertiesModelView.PowerOnLevel.IsAutoVibrancyOn;
        }

        private void ChangeWarmDimCurveID(object parameters)
        {
            // Parameters that are not a boxed uint are ignored.
            if (parameters is uint)
            {
                var curveID = (uint)parameters;
                // Whenever an emergency power-on state exists, it takes the curve and the normal
                // power-on level is left unchanged.
                if (this.EmitterModelView.EmergencyPowerOnState != null)
                {
                    // The uint-to-int cast runs unchecked by default, so ids above int.MaxValue
                    // become negative.
                    this.EmitterModelView.EmergencyPowerOnState.WarmDimCurveID = (int)curveID;
                    return;
                }
                this.DeviceEmitterPropertiesModelView.PowerOnLevel.WarmDimCurveID = (int)curveID;
            }
        }

        protected override void OnDispose()
        {
            // Members that read EmitterModelView throw NullReferenceException after this.
            this.EmitterModelView = null;
        }

        public void HandlePropertyChange(string propertyPath, object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // Any exception thrown by the handlers below is shown as an error dialog and not
            // rethrown. Unknown property paths fall through and do nothing.
            try
            {
                // Null when the emitter has no SmartLampModelView; the handlers that receive it
                // assume it is set.
                var smartLamp = EmitterModelView.SmartLampModelView;

                switch (propertyPath)
                {
                    case "OutputName":
                        {
                            this.EditName(newValue, isLoadCreatedThroughEmptyRow);
                            break;
                        }
                    case "FixtureType":
                        {
                            this.EditFixture(newValue, isLoadCreatedThroughEmptyRow);
                            break;
                        }
                    case "LoadType":
                        {
                            this.EditLoadType(newValue, smartLamp);
                            break;
                        }
                    case "FixtureProductType":
                        {
                            this.EditFixtureProductType(newValue, smartLamp);
                            break;
                        }
                    case "ChicagoSetting":
                        {
                            byte absoluteMinimumLevel;
                            // Accepts only text that parses to 0–255. For example, "40" sets 40,
                            // while "256", "-1" or "abc" shows the out-of-limits error and leaves
                            // the level unchanged.
                            if (byte.TryParse(newValue.ToString(), out absoluteMinimumLevel))
                            {
                                EmitterModelView.AbsoluteMinimumLevel = absoluteMinimumLevel;
                            }
                            else
                            {
                                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.EmitterEditorValueOutOfLimits));
                            }

                            break;
                        }
                    case "Voltage":
                        {
                            // The string is used as a key into the project's voltage list. A value
                            // of another type makes the cast throw, and the outer catch reports
                            // it.
                            this.AssignedFixtureModelView.Voltage = ProjectModelView.GetInstance.AvailableVoltagesSortedList[(string)newValue];
                            break;
                        }
                    case "PhaseControl":
                        {
                            // Expects a KeyValuePair<string, PhaseControl>; only the Value is
                            // applied. It is written only when it differs, so choosing the current
                            // option again does nothing.
                            var phaseControl = ((KeyValuePair<string, PhaseControl>)newValue).Value;
                            if (this.AssignedFixtureModelView.PhaseControl != phaseControl)
                            {
                                this.AssignedFixtureModelView.PhaseControl = phaseControl;
                            }

                            break;
                        }
                    case "VoltageCompensation":
                        {
                            // Here the on/off state is the pair's Key, a bool; the string Value is
                            // not used.
                            var voltageCompensationAlgorithmStatus = ((KeyValuePair<bool, String>)newValue).Key;
                            if (this.AssignedFixtureModelView.VoltageCompensationAlgorithm != voltageCompensationAlgorithmStatus)
                            {
                                this.AssignedFixtureModelView.VoltageCompensationAlgorithm = voltageCompensationAlgorithmStatus;
                            }

                            break;
                        }
                    case "Trim":
                        {
                            // A direct cast, so a value of another type throws and is reported by
                            // the outer catch.
                            var trim = (OblaniaLightBarTrim)newValue;
                            if (this.AssignedFixtureModelView.OblaniaLightBarTrim != trim)
                            {
                                this.AssignedFixtureModelView.OblaniaLightBarTrim = trim;
                            }

                            break;
                        }
                    case "FixtureProductSize":
                        {
                            var smartLampFixtureSize = (SmartLampFormFactor)newValue;
                            if (this.AssignedFixtureModelView.FormFactor != smartLampFixtureSize)
                            {
                                this.AssignedFixtureModelView.FormFactor = smartLampFixtureSize;
                            }

                            break;
                        }
                    case "HighEnd":
                        EmitterModelView.EditHighEnd(newValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void EditName(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // Read before the try so the catch can delete the parent when needed.
            var parentModelView = this.EmitterModelView.ParentModelView;
            try
            {
                var name = newValue as string;
                // Null, empty or non-string values are ignored and the name stays as it was.
                if (string.IsNullOrEmpty(name) == false)
                {
                    parentModelView.Name = name;
                }
            }
            catch (Exception ex)
            {
                // When the load was created from the empty row, a failed rename removes that new
                // parent before the error is shown.
                if (isLoadCreatedThroughEmptyRow)
                {
                    parentModelView.Delete();
                }

                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Updates the fixture type
        /// </summary>
        /// <param name="newValue"></param>
        protected void EditFixture(object newValue, bool isLoadCreatedThroughEmptyRow)
        {
            // The value can be one fixture, a fixture group or null, and each case has its own
            // branch. Picking the fixture already assigned, or a group that matches no branch,
            // does nothing.
            FixtureModelView fixture = newValue as FixtureModelView;
            FixtureGroupModelView fixtureGroup = newValue as FixtureGroupModelView;

            var smartLamp = this.EmitterModelView.SmartLampModelView;

            try
            {
                if (fixture != null && AssignedFixtureModelView != fixture)
                {
                    // Moving to a load type that cannot be a smart lamp changes the lamp kind. The
                    // user must first confirm deleting programming. If the lamp is activated, the
                    // user must also choose Continue on the dimmer warning.
                    if (!fixture.LoadType.SupportsSmartLamp())
                    {
                        if (DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(EmitterModelView))
                        {
                            if (!smartLamp.IsActivated ||
                                MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.DimmerWarning), null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                smartLamp.ChangeLampType(fixture);
                            }
                        }
                    }
                    else
                    {
                        // A lazy sequence over every emitter's smart lamp in the zone. It is only
                        // enumerated by whichever handler below receives it.
                        var deviceEmitters = this.AssociatedZoneModelView.AssociatedZonableModelViewCollection.OfType<EmitterModelView>().Select(emitterMV => emitterMV.SmartLampModelView);
                        bool shouldWeAssignFixture = true;
                        // A different load type needs confirmation to delete programming and
                        // deactivate all lamps in the zone. A different product type with the same
                        // load type only deactivates where required. If both match, the fixture is
                        // assigned with no prompt.
                        if (this.AssignedFixtureModelView.LoadType != fixture.LoadType)
                        {
                            shouldWeAssignFixture = DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgrammingAndDeactivateSmartLamps(deviceEmitters);
                        }
                        else if (this.AssignedFixtureModelView.FixtureProductType != fixture.FixtureProductType)
                        {
                            shouldWeAssignFixture = DevicePropertiesChangeHandler.DeactivateSmartLampIfRequired(deviceEmitters);
                        }

                        if (shouldWeAssignFixture)
                        {
                            smartLamp.AssignFixture(fixture);
                        }
                    }
                }
                else if (fixtureGroup != null && fixtureGroup.AssociatedFixtureModelViewCollection.Contains(this.AssignedFixtureModelView) == false &&
                         fixtureGroup.AssociatedFixtureModelViewCollection[0].LoadType.SupportsSmartLamp() == false)
                {
                    if (!fixtureGroup.IsWhiteTunableFixtureGroup)
                    {
                        // A lamp inside a daylight gain group first needs the daylight load-type
                        // message to return true.
                        if (smartLamp.EmitterModelView.GainGroupAssignedTo == null || DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
                        {
                            if (!smartLamp.IsActivated ||
                                MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.DimmerWarning), null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                smartLamp.ChangeLampType(fixtureGroup);
                            }
                        }
                    }
                    else
                    {
                        // White-tune groups are refused, and the message names the current load
                        // type.
                        this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.CannotAssignWhiteTuneFixtureGroupToDataEntryDevices, smartLamp.AssignedFixtureModelView.LoadType.GetValueString()));
                    }
                }
                else if (fixture == null && this.AssignedFixtureModelView.IsUserDefined)
                {
                    smartLamp.AssignFixture(fixture);
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Only a load-constraint violation on a single fixture offers a Yes/No recovery. A
                // smart-load fixture is then assigned to the whole zone, while any other fixture
                // changes the zone's lamp type. Exception types other than PreValidationException
                // go on to HandlePropertyChange's catch.
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceEmitterLoadConstraintViolation && fixture != null)
                {
                    if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.DeviceEmitterLoadConstraintViolation, fixture.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                    {
                        if (fixture.IsBelridorSmartLoadFixture)
                        {
                            AssociatedZoneModelView.AssignedFixtureModelView = fixture;
                        }
                        else
                        {
                            smartLamp.EmitterModelView.AssociatedZone.ChangeLampType(fixture);
                        }
                    }
                }
                else
                {
                    // Any other validation failure removes a lamp just created from the empty row,
                    // then shows the error.
                    if (isLoadCreatedThroughEmptyRow)
                    {
                        smartLamp.Delete();
                    }

                    MessageDialogService.ShowError(preValidationException.Message);
                }
            }
        }

        protected void EditLoadType(object newValue, SmartLampModelView smartLamp)
        {
            // Expects a KeyValuePair<string, LoadType>; any other value throws on the cast and is
            // reported by HandlePropertyChange.
            var loadType = ((KeyValuePair<string, LoadType>)newValue).Value;
            var oldLoadType = this.AssignedFixtureModelView.LoadType;
            if (oldLoadType != loadType)
            {
                // Non-smart-lamp targets use the same two confirmations as EditFixture, then
                // change the fixture's zone type.
                if (!loadType.SupportsSmartLamp())
                {
                    try
                    {
                        if (DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(EmitterModelView))
                        {
                            if (!smartLamp.IsActivated ||
                                MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.DimmerWarning), null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                this.AssignedFixtureModelView.ChangeZoneType(loadType);
                            }
                        }
                    }
                    catch (PreValidationException exception)
                    {
                        // A group-level constraint violation offers to change the lamp type of the
                        // whole associated zone instead; other validation errors are only shown.
                        if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceEmitterLoadConstraintViolationOnGroup)
                        {
                            var loadTypeName = ModelInfoController.GetController().GetEnumValueDescription(loadType);
                            if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.DeviceEmitterLoadConstraintViolationOnGroup, loadTypeName), CustomDialogIcons.Question))
                            {
                                EmitterModelView.AssociatedZone.ChangeLampType(loadType);
                            }
                        }
                        else
                        {
                            MessageDialogService.ShowError(exception.Message);
                        }
                    }
                }
                else
                {
                    // Smart-lamp-capable targets set the zone's load type, prompting only when the
                    // zone has preset assignments.
                    this.HandleLoadTypeChangeWithYesNoConfirmation(loadType);
                }
            }
        }

        protected void EditFixtureProductType(object newValue, SmartLampModelView smartLamp)
        {
            // Values of any other type are ignored silently.
            if (newValue is KeyValuePair<string, SmartLampFixtureType> == false)
            {
                return;
            }

            var newFixtureType = ((KeyValuePair<string, SmartLampFixtureType>)newValue).Value;

            if (this.AssignedFixtureModelView.FixtureProductType == newFixtureType)
            {
                return;
            }

            // A single-element array, so only this lamp is checked for deactivation, unlike
            // EditFixture, which checks the whole zone.
            var deviceEmitters = new[] { smartLamp };
            // Switching between smart-lamp and non-smart-lamp product types is refused with an
            // error.
            if (this.AssignedFixtureModelView.FixtureProductType.IsSmartLamp() == newFixtureType.IsSmartLamp())
            {
                if (DevicePropertiesChangeHandler.DeactivateSmartLampIfRequired(deviceEmitters))
                {
                    // Programming is removed only when NeedsReprogram is true and the load type is
                    // not SmartModeLoad; otherwise the type is set directly.
                    if (NeedsReprogram(this.AssignedFixtureModelView.FixtureProductType, newFixtureType) && this.AssignedFixtureModelView.LoadType != LoadType.SmartModeLoad)
                    {
                        this.HandleFixtureProductTypeChangeWithProgrammingRemoval(newFixtureType);
                    }
                    else
                    {
                        this.AssignedFixtureModelView.FixtureProductType = newFixtureType;
                    }
                }
            }
            else
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EditableNonSmartLampConversionError));
            }
        }

        public void AddFixtureType(string parameter)
        {
            // Caps a zone at 99 emitters: with 98 the add goes ahead and makes 99, while with 99
            // the user is told and nothing is added.
            if (this.ZonableModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count + 1 > 99)
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.MaxEmittersPerZoneErrorString, I18NManager.CurrentCulture));
                return;
            }

            // Assumes the emitter has an AreaModelView ancestor; the cast result is used without a
            // check.
            var areaModelView = (AreaModelView)this.EmitterModelView.GetAncestorObject(ObjectType.Area);

            // A user-defined fixture is passed itself with an empty name. Otherwise the new lamp
            // is built from the current product type and load type, so it matches this one.
            if (this.AssignedFixtureModelView.IsUserDefined)
            {
                areaModelView.AddNewSmartLampModelView(String.Empty, this.AssignedFixtureModelView, this.EmitterModelView.AssociatedZone);
            }
            else
            {
                if (this.AssignedFixtureModelView.LoadType.IsLumarisWhiteTune())
                {
                    areaModelView.AddNewSmartLampModelView(this.AssignedFixtureModelView.FixtureProductType, this.EmitterModelView.AssociatedZone, this.AssignedFixtureModelView.LoadType);
                }
                else
                {
                    areaModelView.AddNewSmartLampModelView(this.AssignedFixtureModelView.FixtureProductType, this.EmitterModelView.AssociatedZone, this.AssignedFixtureModelView.LoadType);
                }
            }
        }

        private bool HandleLoadTypeChangeWithYesNoConfirmation(LoadType loadType)
        {
            // A zone with no preset assignments changes without a prompt; otherwise the user must
            // confirm deleting programming. The return value reports whether the load type was
            // changed.
            var isFirtureChanged = this.EmitterModelView.AssociatedZone.AssociatedPresetAssignments.Count == 0 || DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(this.EmitterModelView);
            if (isFirtureChanged)
            {
                this.EmitterModelView.AssociatedZone.LoadType = loadType;
            }

            return isFirtureChanged;
        }

        private void HandleFixtureProductTypeChangeWithProgrammingRemoval(SmartLampFixtureType newSmartLampFixtureType)
        {
            // A zone holding more than one zonable rejects the change with a
            // PreValidationException, which HandlePropertyChange shows as an error.
            if (this.AssociatedZoneModelView.AssociatedZonableModelViewCollection.Count() > 1)
            {
                throw new PreValidationException(I18NStringKey.LumarisFixtureProductTypeChangeFromZoningCapableToNonCapableOnExistingMixedLoad, BusinessRulesErrorCodeEnum.SmartLampFixtureProductTypeOnMixedLoad);
            }

            if (DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(null))
            {
                this.AssignedFixtureModelView.FixtureProductType = newSmartLampFixtureType;
            }
        }

        public static bool NeedsReprogram(SmartLampFixtureType existingValue, SmartLampFixtureType newValue)
        {
            // True only when both properties differ between the two types. For example, going from
            // a type where IsLumarisLamp and SupportsZoningWithLumaris are both true to one where
            // both are false gives true. If only IsLumarisLamp differs, it gives false.
            return (existingValue.IsLumarisLamp() != newValue.IsLumarisLamp()) &&
                   (existingValue.SupportsZoningWithLumaris() != newValue.SupportsZoningWithLumaris());
        }
        #endregion
    }
}
