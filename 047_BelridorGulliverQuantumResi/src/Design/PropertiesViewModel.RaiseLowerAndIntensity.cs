/*
 * Exposes the selected control station device's editable settings to the WPF view, reading and
 * writing through SelectedCSD or its PropertiesModelView. Setters that switch the underlying model
 * (raise/lower, nightlight, IR button, column raise/lower) first check whether programming would
 * be lost and ask the user. If the user declines, they re-raise change notification
 * asynchronously, so the bound control re-reads the unchanged value and snaps back. Accepted
 * switches are wrapped in matching Retain and Restore calls for the available option, backlight
 * brightness and colour, and then a RaisePropertyChangesFor helper refreshes the dependent
 * bindings. Intensity setters update SelectedCSD or shared backing fields and then re-evaluate
 * CanExecute on the matching apply-to-all commands.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Practices.Composite.Events;
using Unity;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance has raise lower.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasRaiseLower
        {
            // This getter has no null guard, so it assumes SelectedCSD is set, unlike the
            // intensity properties further down, which check for null.
            get { return SelectedCSD.PropertiesModelView.HasRaiseLower; }
            set
            {
                // Assigning the current value again does nothing: no prompt, no model change and
                // no notifications.
                if (SelectedCSD.PropertiesModelView.HasRaiseLower != value)
                {
                    // Confirmation applies to every KeypadFilterInfo, but to a PicoFilterInfo only
                    // when IsShowWarningForDevice returns true. Any other model type goes straight
                    // to the update below without prompting.
                    if (SelectedModel is KeypadFilterInfo ||
                        (SelectedModel is PicoFilterInfo && IsShowWarningForDevice()))
                    {
                        // Turning raise/lower off always asks. Turning it on asks only when
                        // IsPicoProgrammingLost reports a loss. For example, a keypad going from
                        // false to true fails both conditions (not false, not a Pico), so it skips
                        // this prompt but still meets the partition-sensor check below.
                        if (!value || IsPicoProgrammingLost(value))
                        {
                            if (!AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.Partial), I18NStringKey.Yes))
                            {
                                // Declining leaves the model untouched. The asynchronous event
                                // makes the binding read the getter again after the current update
                                // has finished, which puts the control back to the stored value.
                                this.RaisePropertyChangedEventAsync("HasRaiseLower");
                                return;
                            }

                        }
                        // This is a second, independent gate. Both the programming prompt and this
                        // warning must be accepted before the value is written.
                        if (!WarnAboutUnAssignmentOfPartitionSensor())
                        {
                            this.RaisePropertyChangedEventAsync("HasRaiseLower");
                            return;
                        }
                    }

                    // The Retain calls run before the assignment and the matching Restore calls
                    // run after it. Moving the assignment outside this bracket would retain values
                    // that the assignment had already touched.
                    RetainAvailableOption();
                    RetainBacklightBrightness();
                    RetainBacklightColor();

                    SelectedCSD.PropertiesModelView.HasRaiseLower = value;

                    RestoreRetainedAvailableOption();
                    RestoreRetainedBacklightBrightness();
                    RestoreRetainedBacklightColor();

                    // The refresh depends on the model type. A model that is neither a keypad nor
                    // a Pico still gets the new value but no batch notification.
                    if (SelectedModel is KeypadFilterInfo)
                    {
                        RaisePropertyChangesForKeypad(true);
                    }
                    else if (SelectedModel is PicoFilterInfo)
                    {
                        RaisePropertyChangesForPico();
                    }
                }
            }
        }

        /// <summary>
        /// Method to retrieve whether the operator changes the synchronous state (true -> false, false -> true)
        /// </summary>
        /// <param name="value">New value of the property</param>
        /// <returns>Whether the programming has to be lost (primary mode to simple mode)</returns>
        private bool IsPicoProgrammingLost(bool value)
        {
            // Gives false for any non-Pico selection. For a Pico, it looks up the model matching
            // the requested raise/lower value and asks SelectedCSD about switching to that model's
            // Id. Any result other than ProgrammingLostType.None counts as lost.
            bool isProgrammingLost = false;

            if (SelectedModel is PicoFilterInfo)
            {
                PicoFilterInfo picoModel = SelectedCSD.PropertiesModelView.GetPicoModelByRaiseLower(value);
                if (SelectedCSD.IsProgrammingLost(picoModel.Id) != ProgrammingLostType.None)
                {
                    isProgrammingLost = true;
                }
            }

            return isProgrammingLost;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is nightlight pico.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is nightlight pico; otherwise, <c>false</c>.
        /// </value>
        public bool IsNightlightPico
        {
            get { return SelectedCSD.PropertiesModelView.IsNightlightPico; }
            set
            {
                // Only a Pico selection is handled. For any other model this setter silently
                // ignores the assignment.
                if (SelectedModel is PicoFilterInfo &&
                    SelectedCSD.PropertiesModelView.IsNightlightPico != value)
                {
                    // The replacement model is resolved first because both checks below compare it
                    // with the current state.
                    PicoFilterInfo newPicoModel = SelectedCSD.PropertiesModelView.GetPicoModelByNightlight(value);
                    // If the replacement cannot carry the station's current colour, the user is
                    // warned. A false answer from WarnUserOnPropertyChange aborts and reverts the
                    // control.
                    if (!newPicoModel.ModelInfo.DoesSupportColor(ControlStation.ColorInfo.Id))
                    {
                        bool isColorDesignationInvalid = !WarnUserOnPropertyChange(I18NStringKey.Version_Invalid, I18NStringKey.Yes);
                        if (isColorDesignationInvalid)
                        {
                            this.RaisePropertyChangedEventAsync("IsNightlightPico");
                            return;
                        }
                    }

                    if (IsShowWarningForDevice())
                    {
                        // The outer check has already established that SelectedModel is a
                        // PicoFilterInfo, so this cast yields the current model.
                        PicoFilterInfo oldPicoModel = SelectedModel as PicoFilterInfo;
                        // Ask user to accept the button index change if number of buttons or raise lower status are going to change
                        if (newPicoModel.NumberOfButtons < oldPicoModel.NumberOfButtons || (!newPicoModel.HasRaiseLower && oldPicoModel.HasRaiseLower))
                        {
                            // Example: going from a model with raise/lower to one without it, at
                            // the same button count, meets the second condition and prompts. A
                            // change that only adds buttons, or keeps raise/lower, prompts nowhere
                            // in this branch.
                            if (!AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.Partial), I18NStringKey.Yes))
                            {
                                this.RaisePropertyChangedEventAsync("IsNightlightPico");
                                return;
                            }
                        }
                    }

                    // Unlike the raise/lower setters, this switch is not wrapped in Retain and
                    // Restore calls.
                    SelectedCSD.PropertiesModelView.IsNightlightPico = value;

                    RaisePropertyChangesForPico();
                }
            }
        }


        /// <summary>
        /// Gets or sets the conduct type.
        /// </summary>
        /// <value>
        /// The type of the conduct.
        /// </value>
        public FamilyGroupType SelectedFamilyGroupType
        {
            get
            {
                return SelectedCSD.PropertiesModelView.FamilyGroupType;
            }
            set
            {
                // No confirmation is asked for here. Any real change writes through and refreshes
                // the Pico bindings whatever the selected model type is.
                if (SelectedCSD.PropertiesModelView.FamilyGroupType != value)
                {
                    SelectedCSD.PropertiesModelView.FamilyGroupType = value;

                    RaisePropertyChangesForPico();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has top raise lower.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has top raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasTopRaiseLower
        {
            get { return SelectedCSD.PropertiesModelView.HasTopRaiseLower; }
            set
            {
                if (SelectedCSD.PropertiesModelView.HasTopRaiseLower != value)
                {
                    // Picks the first dual keypad model with top raise/lower, whatever the
                    // requested value, and passes it to HasToUpdateSynchronously. Cast and First
                    // throw unless every entry is a KeypadFilterInfo and at least one matches.
                    ModelInfoObjectBase model = (SelectedCSD.PropertiesModelView.ModelCollection as IEnumerable<ModelInfoObjectBase>)
                        .Cast<KeypadFilterInfo>()
                        .First(p => p.IsDual == true &&
                            p.HasTopRaiseLower == true);
                    {
                        // When HasToUpdateSynchronously returns false, nothing is written, and
                        // only the asynchronous notification in the else branch runs, so the
                        // control reverts.
                        if (HasToUpdateSynchronously(value, model))
                        {
                            RetainAvailableOption();
                            RetainBacklightBrightness();
                            RetainBacklightColor();

                            SelectedCSD.PropertiesModelView.HasTopRaiseLower = value;

                            RestoreRetainedAvailableOption();
                            RestoreRetainedBacklightBrightness();
                            RestoreRetainedBacklightColor();

                            RaisePropertyChangesForKeypad(true);
                        }
                        else
                        {
                            this.RaisePropertyChangedEventAsync("HasTopRaiseLower");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has first column raise lower.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has first column raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasFirstColumnRaiseLower
        {
            get { return SelectedCSD.PropertiesModelView.HasFirstColumnRaiseLower; }
            set
            {
                if (SelectedCSD.PropertiesModelView.HasFirstColumnRaiseLower != value)
                {
                    ModelInfoObjectBase model = null;
                    // The candidate model is chosen by the requested first-column value and is
                    // then judged by HasToUpdateSynchronously like the other model switches.
                    model = SelectedCSD.PropertiesModelView.GetPalladiomByFirstCLRaiseLower(value);
                    if (HasToUpdateSynchronously(value, model))
                    {
                        RetainAvailableOption();
                        RetainBacklightBrightness();
                        RetainBacklightColor();
                        // The model view setter can refuse the change by throwing
                        // PreValidationException.
                        try
                        {
                            SelectedCSD.PropertiesModelView.HasFirstColumnRaiseLower = value;
                        }
                        // Defect : 17539 - Adding Prevalidation handling for User defined control addition.
                        catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                        {
                            // Only the user-defined-column error is shown to the user. A
                            // PreValidationException with any other code is caught silently and
                            // execution continues; other exception types escape and skip the
                            // Restore calls.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.HasUserDefinedColumnFalseWithExistingUserControls)
                            {
                                this.MessageDialogService.ShowError(ex.Message);
                                this.RaisePropertyChangedEventAsync("HasFirstColumnRaiseLower");
                            }
                        }
                        // Restore and refresh run whether or not the assignment succeeded, so the
                        // retained values are written back in both cases.
                        RestoreRetainedAvailableOption();
                        RestoreRetainedBacklightBrightness();
                        RestoreRetainedBacklightColor();

                        RaisePropertyChangesForPalladiom();
                        // Notifying once more here makes the control show the stored value also
                        // when the assignment was refused above.
                        this.RaisePropertyChangedEventAsync("HasFirstColumnRaiseLower");
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("HasFirstColumnRaiseLower");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has second column raise lower.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has second column raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasSecondColumnRaiseLower
        {
            get { return SelectedCSD.PropertiesModelView.HasSecondColumnRaiseLower; }
            set
            {
                if (SelectedCSD.PropertiesModelView.HasSecondColumnRaiseLower != value)
                {
                    ModelInfoObjectBase model = null;
                    // Mirrors HasFirstColumnRaiseLower for the second column: same candidate
                    // lookup, retain/restore bracket and refusal handling.
                    model = SelectedCSD.PropertiesModelView.GetPalladiomBySecondCLRaiseLower(value);
                    if (HasToUpdateSynchronously(value, model))
                    { 
                        RetainAvailableOption();
                        RetainBacklightBrightness();
                        RetainBacklightColor();
                        try
                        {
                            SelectedCSD.PropertiesModelView.HasSecondColumnRaiseLower = value;
                        }
                        // Defect : 17539 - Adding Prevalidation handling for User defined control addition.
                        catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                        {
                            // As for the first column, only this error code is shown. Other
                            // PreValidationException codes are swallowed and the restore and
                            // refresh still run.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.HasUserDefinedColumnFalseWithExistingUserControls)
                            {
                                this.MessageDialogService.ShowError(ex.Message);
                                this.RaisePropertyChangedEventAsync("HasSecondColumnRaiseLower");
                            }
                        }
                        RestoreRetainedAvailableOption();
                        RestoreRetainedBacklightBrightness();
                        RestoreRetainedBacklightColor();

                        RaisePropertyChangesForPalladiom();
                        this.RaisePropertyChangedEventAsync("HasSecondColumnRaiseLower");
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("HasSecondColumnRaiseLower");
                    }
                }
            }
        }

        public bool AutoSetIntensityValues
        {
            get
            {
                // With no selection this reads as false, and the setter then does nothing.
                var autoSetIntensityValues = false;
                if (SelectedCSD != null)
                {
                    autoSetIntensityValues = SelectedCSD.AutoSetIntensityValues;
                }
                return autoSetIntensityValues;
            }

            set
            {
                if (AutoSetIntensityValues != value && SelectedCSD != null)
                {
                    var valuesAreValid = true;
                    // Only enabling can prompt, and only when the product type is not CastleOnPrem
                    // and the device is not a GrafikT hybrid keypad. Turning it off never asks.
                    if (value && GulliverConfiguration.Instance.ProductType != ProductType.CastleOnPrem && !SelectedCSD.IsGrafikTHybridKeypad)
                        valuesAreValid = MessageDialogService.ShowYesNo(
                                                    languageManager.GetString(I18NStringKey.AutoSetIntensityWarningMessage), Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Question) == Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Yes;

                    // If the user declines, SelectedCSD is not written and the apply commands keep
                    // their state.
                    if (valuesAreValid)
                    {
                        SelectedCSD.AutoSetIntensityValues = value;
                        ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
                        ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();
                    }
                    // This is raised even when the user declined, so the toggle re-reads the
                    // unchanged value and reverts.
                    OnPropertyChanged("AutoSetIntensityValues");
                }
            }
        }

        /// <summary>
        /// IntensityContrast Level
        /// </summary>
        public PalladiomIntensityContrastLevel IntensityContrast
        {
            get
            {
                // Lowest is reported when there is no selection or no ALD sensor model view. In
                // that case the setter ignores assignments.
                PalladiomIntensityContrastLevel intensityContrast = PalladiomIntensityContrastLevel.Lowest;
                if (SelectedCSD != null && SelectedCSD.ALDSensorModelView != null)
                {
                    intensityContrast = SelectedCSD.ALDSensorModelView.IntensityContrast;
                }
                return intensityContrast;
            }
            set
            {
                if (SelectedCSD != null && SelectedCSD.ALDSensorModelView != null)
                {
                    if (SelectedCSD.ALDSensorModelView.IntensityContrast != value)
                    {
                        SelectedCSD.ALDSensorModelView.IntensityContrast = value;
                        OnPropertyChanged("IntensityContrast");
                        // Only the Palladiom apply command depends on contrast, so the GrafikT
                        // command is not re-evaluated here.
                        ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has bottom raise lower.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has bottom raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasBottomRaiseLower
        {
            get { return SelectedCSD.PropertiesModelView.HasBottomRaiseLower; }
            set
            {
                if (SelectedCSD.PropertiesModelView.HasBottomRaiseLower != value)
                {
                    // The candidate must also match the current top setting. For example, with top
                    // raise/lower on, this finds the first dual keypad that has both top and
                    // bottom raise/lower. Cast and First throw as in HasTopRaiseLower.
                    ModelInfoObjectBase model = (SelectedCSD.PropertiesModelView.ModelCollection as IEnumerable<ModelInfoObjectBase>)
                        .Cast<KeypadFilterInfo>()
                        .First(p => p.IsDual == true &&
                           p.HasBottomRaiseLower == true &&
                           p.HasTopRaiseLower ==
                            HasTopRaiseLower);
                    if (HasToUpdateSynchronously(value, model))
                    {
                        RetainAvailableOption();
                        RetainBacklightBrightness();
                        RetainBacklightColor();

                        SelectedCSD.PropertiesModelView.HasBottomRaiseLower = value;

                        RestoreRetainedAvailableOption();
                        RestoreRetainedBacklightBrightness();
                        RestoreRetainedBacklightColor();

                        RaisePropertyChangesForKeypad(true);
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("HasBottomRaiseLower");
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has IR button.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has IR button; otherwise, <c>false</c>.
        /// </value>
        public bool HasIRButton
        {
            get { return SelectedCSD.PropertiesModelView.HasIRButton; }
            set
            {
                if (SelectedCSD.PropertiesModelView.HasIRButton != value)
                {
                    bool setValue = true;
                    // Enabling and disabling use different confirmations. Enabling warns about
                    // partition sensor unassignment and a faceplate change, while disabling asks
                    // about lost programming.
                    if (value) //User is trying to enable IR button
                    {
                        setValue = WarnAboutUnAssignmentOfPartitionSensorAndChangeOfFaceplate();
                    }
                    else
                    {
                        setValue = AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.Partial), I18NStringKey.Yes);

                    }
                    if (setValue)
                    {
                        // Unlike the raise/lower setters, backlight colour is not retained around
                        // this switch; only the available option and brightness are.
                        RetainAvailableOption();
                        RetainBacklightBrightness();

                        SelectedCSD.PropertiesModelView.HasIRButton = value;

                        RestoreRetainedAvailableOption();
                        RestoreRetainedBacklightBrightness();

                        RaisePropertyChangesForKeypad(true);
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("HasIRButton");
                    }
                }

            }
        }

        /// <summary>
        /// Gets or sets the number of positions.
        /// </summary>
        /// <value>
        /// The number of positions.
        /// </value>
        public int NumberOfPositions
        {
            get { return SelectedCSD.PropertiesModelView.NumberOfPositions; }
            set
            {
                // No range check is made here; any integer is passed on to the model view,
                // followed by a key switch refresh.
                if (SelectedCSD.PropertiesModelView.NumberOfPositions != value)
                {
                    SelectedCSD.PropertiesModelView.NumberOfPositions = value;

                    RaisePropertyChangesForKeySwitch(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the key removal position type.
        /// </summary>
        /// <value>
        /// The key removal position type.
        /// </value>
        public KeyRemovalPositionType KeyRemovalPosition
        {
            get
            {
                return SelectedCSD.PropertiesModelView.KeyRemovalPosition;
            }
            set
            {
                // Same pattern as NumberOfPositions: write on change, then refresh the key switch
                // bindings with no confirmation.
                if (SelectedCSD.PropertiesModelView.KeyRemovalPosition != value)
                {
                    SelectedCSD.PropertiesModelView.KeyRemovalPosition = value;

                    RaisePropertyChangesForKeySwitch(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the contact.
        /// </summary>
        /// <value>
        /// The type of the contact.
        /// </value>
        public ContactType ContactType
        {
            get
            {
                return SelectedCSD.PropertiesModelView.ContactType;
            }
            set
            {
                // Contact type changes are not confirmed either; they only trigger the key switch
                // refresh.
                if (SelectedCSD.PropertiesModelView.ContactType != value)
                {
                    SelectedCSD.PropertiesModelView.ContactType = value;

                    RaisePropertyChangesForKeySwitch(true);
                }
            }
        }

        /// <summary>
        /// Current selection CSD for its property of HasAvailableOption.
        /// </summary>
        public bool HasAvailableOption
        {
            get
            {
                return SelectedCSD.HasAvailableOption;
            }
            set
            {
                // Writes straight through with no equality check and no change notification, so
                // the view learns of changes only through some other refresh.
                SelectedCSD.HasAvailableOption = value;
            }
        }

        /// <summary>
        /// Gets or sets the back light level.
        /// </summary>
        /// <value>
        /// The back light level.
        /// </value>
        public LevelValuesForKeypadBacklightBrightness BacklightLevel
        {
            get
            {
                // Custom is reported when nothing is selected, and the setter then ignores
                // assignments.
                LevelValuesForKeypadBacklightBrightness brightness = LevelValuesForKeypadBacklightBrightness.Custom;
                if (SelectedCSD != null)
                {
                    brightness = SelectedCSD.BacklightLevel;
                }
                return brightness;
            }
            set
            {
                if (SelectedCSD != null)
                {
                    // There is no old-value comparison, so every assignment raises both
                    // notifications and re-evaluates the Palladiom apply command, even if the
                    // value is unchanged.
                    SelectedCSD.BacklightLevel = value;
                    this.RaisePropertyChangedEvent("BacklightLevel");
                    this.RaisePropertyChangedEvent("EnableApplyBacklightLevelToAllKeypads");
                    ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the back light level for GrafikT Devices.(GroupT-Flex keypad)
        /// </summary>
        /// <value>
        /// The back light level.
        /// </value>
        public LevelValuesForGrafikTBacklightBrightness GrafikTBacklightLevel
        {
            get
            {
                // Level_128 is reported when nothing is selected, and the setter then ignores
                // assignments.
                LevelValuesForGrafikTBacklightBrightness brightness = LevelValuesForGrafikTBacklightBrightness.Level_128;
                if (SelectedCSD != null)
                {
                    brightness = SelectedCSD.GrafikTBacklightLevel;
                }
                return brightness;
            }
            set
            {
                if (SelectedCSD != null)
                {
                    // As with BacklightLevel, every assignment notifies, including the enable flag
                    // for applying the level to GrafikT devices.
                    SelectedCSD.GrafikTBacklightLevel = value;
                    this.RaisePropertyChangedEvent("GrafikTBacklightLevel");
                    this.RaisePropertyChangedEvent("EnableApplyBacklightLevelToGrafikTDevices");
                    ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();
                }
            }
        }


        /// <summary>
        /// Get the list of ring active intensity levels
        /// </summary>
        public IEnumerable<RingActiveIntensityLevel> RingActiveIntensityLevels => IntensityHelperMethods.GetIntensityEnumValues<RingActiveIntensityLevel>();

        /// <summary>
        /// Get the list of ring active intensity levels for Darter
        /// </summary>
        public IEnumerable<RingActiveIntensityLevel> DarterRingActiveIntensityLevels => IntensityHelperMethods.GetIntensityEnumValuesForDarter();

        /// <summary>
        /// Get the list of ring inactive intensity levels
        /// </summary>
        public IEnumerable<RingInactiveIntensityLevel> RingInactiveIntensityLevels => IntensityHelperMethods.GetIntensityEnumValues<RingInactiveIntensityLevel>();

        /// <summary>
        /// Gets or sets the ring intensity.
        /// </summary>
        /// <value>
        /// The ring intensity.
        /// </value>
        public RingActiveIntensityLevel ActiveRingIntensity
        {
            get
            {
                // Reads the activeRingIntensity field rather than SelectedCSD.
                // CCXDeviceActiveRingIntensity shares this field, so setting either property
                // changes what both getters return.
                return activeRingIntensity;
            }
            set
            {
                if (SelectedCSD != null)
                {
                    // For a non-custom level, the custom text is set to the enum's underlying
                    // integer as a string; for example, 50 would become "50". A custom level
                    // leaves the typed text as it is.
                    if (!IntensityHelperMethods.IsCustomIntensity(value))
                        CustomStatusIntensity = ((int)value).ToString();
                    activeRingIntensity = value;

                    this.RaisePropertyChangedEvent("ActiveRingIntensity");
                    this.RaisePropertyChangedEvent("CustomStatusIntensity");
                    ApplyRingIntensityPropertiesToAlisseKeypadCommand.RaiseCanExecuteChanged();
                }
            }

        }

        #endregion

        /// <summary>
        /// Gets or sets the Active ring intensity level that has been enumerated for devices with new firmware in Darter family
        /// Using the HashTable to get the name of enum element before writing to database.
        /// </summary>
        /// <value>
        /// The ring intensity.
        /// </value>
        public RingActiveIntensityLevel CCXDeviceActiveRingIntensity
        {
            get { return this.activeRingIntensity; }
            set
            {
                if (SelectedCSD != null)
                {
                    // CCX devices take the custom text from the level's
                    // CCXDeviceRingIntensityLevelAttribute IntensityValue instead of the enum's
                    // underlying integer.
                    if (!IntensityHelperMethods.IsCustomIntensity(value))
                        CustomStatusIntensityForCCXKeypad = value.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue.ToString();
                    activeRingIntensity = value;
                    RingInactiveIntensityLevel inactiveIntensity;
                    // The inactive level is matched by member name. If RingInactiveIntensityLevel
                    // has no member with that name, TryParse leaves
                    // default(RingInactiveIntensityLevel), and that value is still assigned. The
                    // assignment runs the full CCXDeviceInactiveRingIntensity setter, with its own
                    // notifications and command re-evaluation.
                    RingInactiveIntensityLevel.TryParse(value.ToString(), out inactiveIntensity);
                    CCXDeviceInactiveRingIntensity = inactiveIntensity;
                    this.RaisePropertyChangedEvent("CCXDeviceActiveRingIntensity");
                    this.RaisePropertyChangedEvent("CustomStatusIntensityForCCXKeypad");

                    // Every CCX-family apply command is re-evaluated, because the shared intensity
                    // field affects all of them.
                    ApplyIntensityPropertiesToDarterKeypadCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToDarterSwitchCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToDarterDimmerCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToSunnataFanControlCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToViertiKeypadCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ring intensity.
        /// </summary>
        /// <value>
        /// The ring intensity.
        /// </value>
        public RingInactiveIntensityLevel InactiveRingIntensity
        {
            get
            {
                // Backed by inactiveRingIntensity, which CCXDeviceInactiveRingIntensity also reads
                // and writes.
                return inactiveRingIntensity;
            }
            set
            {
                if (SelectedCSD != null)
                {
                    // A non-custom level writes its bare integer string, such as "40", into
                    // CustomInactiveRingIntensity. That runs the setter there, which updates
                    // SelectedCSD.KeypadBackLightLevel.
                    if (!IntensityHelperMethods.IsCustomIntensity(value))
                        CustomInactiveRingIntensity = ((int)value).ToString();
                    inactiveRingIntensity = value;

                    this.RaisePropertyChangedEvent("InactiveRingIntensity");
                    this.RaisePropertyChangedEvent("CustomInactiveRingIntensity");
                    ApplyRingIntensityPropertiesToAlisseKeypadCommand.RaiseCanExecuteChanged();

                }
            }
        }

        /// <summary>
        /// Gets or sets the Inactive ring intensity level that has been enumerated for devices with new firmware in Darter family
        /// </summary>
        /// <value>
        /// The inactive ring intensity.
        /// </value>
        public RingInactiveIntensityLevel CCXDeviceInactiveRingIntensity
        {
            get { return this.inactiveRingIntensity; }
            set
            {
                if (SelectedCSD != null)
                {
                    // Uses the attribute IntensityValue, the same rule as the active CCX level, so
                    // the CCX custom text can differ from the enum's underlying integer.
                    if (!IntensityHelperMethods.IsCustomIntensity(value))
                        CustomInactiveRingIntensityForCCXKeypad = value.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue.ToString();
                    inactiveRingIntensity = value;

                    this.RaisePropertyChangedEvent("CCXDeviceInactiveRingIntensity");
                    this.RaisePropertyChangedEvent("CustomInactiveRingIntensityForCCXKeypad");

                    ApplyIntensityPropertiesToDarterKeypadCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToDarterSwitchCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToDarterDimmerCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToSunnataFanControlCommand.RaiseCanExecuteChanged();
                    ApplyIntensityPropertiesToViertiKeypadCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Fake property for ModelView SelectedCSD still using int type for BacklightLevel 
        /// so CustomInactiveRingIntensity is only used as a fake property, for View binding reference of custom intensity level
        /// </summary>
        public string CustomInactiveRingIntensity
        {
            get
            {
                // Displays SelectedCSD.KeypadBackLightLevel with the percentage unit appended, not
                // the inactiveRingIntensity field, so the text follows the device value.
                return SelectedCSD.KeypadBackLightLevel + DevicePropertiesHelper.PercentageUnit;
            }
            set
            {
                // Receives either text the user typed or the bare integer string written by
                // InactiveRingIntensity. The parsed integer is compared with the stored level.
                var intValue = I18NUtilities.GetIntegerValueFromPercentString(value, I18NStringKey.InvalidIntensity);
                // If the parsed value equals the stored level, nothing happens. For example, "40%"
                // with a stored 40 raises no notification and leaves the command state as it is.
                if (intValue != SelectedCSD.KeypadBackLightLevel)
                {
                    SelectedCSD.KeypadBackLightLevel = intValue;
                    this.RaisePropertyChangedEvent("CustomInactiveRingIntensity");
                    ApplyRingIntensityPropertiesToAlisseKeypadCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
