/*
 * Backs the override tab of the sun-tracking programming screen. It builds a list of areas that
 * have tracked shade groups, selects a leaf area and its first qualifying shade group, and exposes
 * that group's dark, bright and hold-visor settings to the view. Shared tab state comes from the
 * ProgrammingHyperionCommonData singleton. Program-action, tab-change and popup-closing events all
 * lead into RefreshOverrideHyperionView, which rebuilds the area list and reselects. Each ramp
 * slope property reads one field of the selected group's RampSlopeParameter and writes by
 * replacing the whole parameter set, so every binding depends on SelectedShadeGroup being set
 * first.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for the override tab; it holds no copy of the settings and reads and writes
    /// straight through the currently selected ShadeGroup.
    /// </summary>
    public class HyperionOverrideViewModel : ViewModelBase
    {
        /// <summary>
        /// Only ever holds a leaf area that is not a root area under a subsystem; the SelectedArea
        /// setter refuses anything else.
        /// </summary>
        private AreaModelView selectedArea;
        /// <summary>
        /// The shade group whose settings every override property and collection reads; null until
        /// an area with a qualifying group has been selected.
        /// </summary>
        private ShadeGroup selectedShadeGroup;
        /// <summary>
        /// Snapshot list of the selected area's shade groups that are affected by the tracker and
        /// have at least one sensor association.
        /// </summary>
        private IEnumerable<ShadeGroup> selectedAreaShadeGroups;
        /// <summary>
        /// Areas shown in the tree; replaced wholesale by RefreshOverrideHyperionView rather than
        /// edited in place.
        /// </summary>
        private IEnumerable<AreaModelView> areasCollectionView;
        /// <summary>
        /// Backs IsCustomRampSlopeProperties; this class only stores it and raises change
        /// notifications, so whatever sets it lives outside this class.
        /// </summary>
        private bool isCustomRampSlopeProperties;
        /// <summary>
        /// Backs IsCustomHoldVisorRampSlopeProperties and, like the dark flag, is only stored and
        /// notified here.
        /// </summary>
        private bool isCustomHoldVisorRampSlopeProperties;

        /// <summary>
        /// Empty on purpose of this class's lifecycle: setup happens in the Initialize,
        /// ConfigureCommands and ConfigureEventSubscriptions overrides below.
        /// </summary>
        public HyperionOverrideViewModel()
        {

        }

        /// <summary>
        /// The commands are assigned only in ConfigureCommands, so they stay null until the base
        /// class has run that step.
        /// </summary>
        public ICommand SelectedItemChangedCommand { get; private set; }
        public ICommand OpenHyperionProjectSettingsLinkCommand { get; private set; }
        public ICommand UpdateDarkRampSlopeCommand { get; private set; }
        public ICommand UpdateHoldVisorRampSlopeCommand { get; private set; }
        public ICommand HyperionSensorOverrideCheckBoxValueChangedCommand { get; private set; }

        /// <summary>
        /// Shared state for all tabs; the event handlers read its SelectedTab, so it must be
        /// assigned by Initialize before any event arrives.
        /// </summary>
        public ProgrammingHyperionCommonData ProgrammingHyperionCommonData { get; set; }

        /// <summary>
        /// Returns a new three-item list on every read, always in the order Direction, Sensor,
        /// Hybrid.
        /// </summary>
        public IEnumerable<SensorGroupingMethod> ShadeAlignmentTypes
        {
            get { return new List<SensorGroupingMethod> {SensorGroupingMethod.Direction, SensorGroupingMethod.Sensor, SensorGroupingMethod.Hybrid }; }
        }

        /// <summary>
        /// Shortcut to the selected group's dark settings container; reading it while
        /// SelectedShadeGroup is null throws NullReferenceException.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionShadowSettings> HyperionShadowSetting => SelectedShadeGroup.HyperionShadowSettingsContainer;

        /// <summary>
        /// Shortcut to the selected group's hold-visor container, with the same null precondition
        /// on SelectedShadeGroup.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> HyperionHoldVisorSettings => SelectedShadeGroup.HyperionHoldVisorOverrideSettingsContainer;

        /// <summary>
        /// The six Dark* properties each read one field of the dark container's RampSlopeParameter,
        /// and each setter routes through UpdateDarkRampSlopeProperty, which rebuilds the whole
        /// parameter set with that one field replaced.
        /// </summary>
        public double? DarkSunriseDarkRampStart
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunriseDarkRampStart;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunriseDarkRampStart), value);
        }

        public double? DarkSunriseDarkLowAngleCutOff
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunriseDarkLowAngleCutOff;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunriseDarkLowAngleCutOff), value);
        }

        public double? DarkSunriseDarkRampEnd
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunriseDarkRampEnd;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunriseDarkRampEnd), value);
        }

        public double? DarkSunsetDarkRampStart
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunsetDarkRampStart;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunsetDarkRampStart), value);
        }

        public double? DarkSunsetDarkLowAngleCutOff
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunsetDarkLowAngleCutOff;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunsetDarkLowAngleCutOff), value);
        }

        public double? DarkSunsetDarkRampEnd
        {
            get => HyperionShadowSetting.RampSlopeParameter.sunsetDarkRampEnd;
            set => UpdateDarkRampSlopeProperty(nameof(DarkSunsetDarkRampEnd), value);
        }

        /// <summary>
        /// The six HoldVisor* properties mirror the Dark* ones, but read from and write to the
        /// hold-visor container via UpdateHoldVisorRampSlopeProperty.
        /// </summary>
        public double? HoldVisorSunriseDarkRampStart
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunriseDarkRampStart;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunriseDarkRampStart), value);
        }

        public double? HoldVisorSunriseDarkLowAngleCutOff
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunriseDarkLowAngleCutOff;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunriseDarkLowAngleCutOff), value);
        }

        public double? HoldVisorSunriseDarkRampEnd
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunriseDarkRampEnd;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunriseDarkRampEnd), value);
        }

        public double? HoldVisorSunsetDarkRampStart
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunsetDarkRampStart;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunsetDarkRampStart), value);
        }

        public double? HoldVisorSunsetDarkLowAngleCutOff
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunsetDarkLowAngleCutOff;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunsetDarkLowAngleCutOff), value);
        }

        public double? HoldVisorSunsetDarkRampEnd
        {
            get => HyperionHoldVisorSettings.RampSlopeParameter.sunsetDarkRampEnd;
            set => UpdateHoldVisorRampSlopeProperty(nameof(HoldVisorSunsetDarkRampEnd), value);
        }

        /// <summary>
        /// Plain notifying property; a null value here would make the Count() calls in the popup
        /// and refresh handlers throw.
        /// </summary>
        public IEnumerable<AreaModelView> AreasCollectionView
        {
            get { return areasCollectionView; }
            set
            {
                areasCollectionView = value;
                OnPropertyChanged(nameof(AreasCollectionView));
            }
        }

        /// <summary>
        /// Setting this list also picks its first group as SelectedShadeGroup, which in turn
        /// refreshes the override collections.
        /// </summary>
        public IEnumerable<ShadeGroup> SelectedAreaShadeGroups
        {
            get { return selectedAreaShadeGroups; }
            set
            {
                selectedAreaShadeGroups = value;

                // Null and empty lists are both skipped, so in those cases SelectedShadeGroup is
                // left as it was.
                if (value != null && value.Count() > 0)
                {
                    // The selection change happens before this property's own notification, so
                    // views see the new group before the new list.
                    SelectedShadeGroup = value.First();
                }

                OnPropertyChanged(nameof(SelectedAreaShadeGroups));
            }
        }

        /// <summary>
        /// Selection is filtered: only leaf areas that are not root areas under a subsystem are
        /// accepted; other values leave the previous area in place.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            set
            {
                // A null value skips the assignment entirely but still falls through to the
                // notification below.
                if (value != null)
                {
                    // Areas failing the leaf check are ignored without error, so a click on a
                    // parent node does not change the selected area.
                    if (value.IsLeaf && value.IsRootAreaUnderSubsystem == false)
                    {
                        selectedArea = value;
                        // ToList takes a snapshot, so later changes to ObservableShadeGroups do
                        // not reach SelectedAreaShadeGroups until an area is selected again.
                        SelectedAreaShadeGroups = selectedArea.Area.ObservableShadeGroups.Where(shade => shade.IsAffectedbyHyperion &&
                               shade.ObservableChildShadeGroupSensorAssociations.Count > 0).ToList();
                    }
                }

                // Raised even when the value was rejected, so a bound view re-reads the area that
                // is still selected.
                OnPropertyChanged(nameof(SelectedArea));

                // Re-marks the kept or new area as selected for this view's UIContext; when a
                // parent node is clicked, this puts the highlight back on the previous leaf.
                if (SelectedArea != null)
                {
                    SelectedArea.IsSelected[this.UIContext] = true;
                }
            }
        }

        /// <summary>
        /// Changing the group invalidates all three override collections, since each item in them
        /// is built against this group.
        /// </summary>
        public ShadeGroup SelectedShadeGroup
        {
            get { return selectedShadeGroup; }
            set
            {
                selectedShadeGroup = value;
                OnPropertyChanged(nameof(SelectedShadeGroup));
                // Called after the notification so the collection getters run with the new group
                // already stored.
                RefreshOverrideProperties();
            }
        }

        /// <summary>
        /// Notifies on every set, even when the value does not change.
        /// </summary>
        public bool IsCustomRampSlopeProperties
        {
            get => isCustomRampSlopeProperties;
            set
            {
                isCustomRampSlopeProperties = value;
                OnPropertyChanged(nameof(IsCustomRampSlopeProperties));
            }
        }

        /// <summary>
        /// Same pattern as IsCustomRampSlopeProperties, for the hold-visor ramp slope section.
        /// </summary>
        public bool IsCustomHoldVisorRampSlopeProperties
        {
            get => isCustomHoldVisorRampSlopeProperties;
            set
            {
                isCustomHoldVisorRampSlopeProperties = value;
                OnPropertyChanged(nameof(IsCustomHoldVisorRampSlopeProperties));
            }
        }

        /// <summary>
        /// Builds a new list on each read, each item tied to the current SelectedShadeGroup;
        /// raising this property's change is what makes a binding pick up a newly selected group.
        /// Items are listed in the order they are built.
        /// </summary>
        public List<ShadeGroupHyperionShadowSettingsPropertyData> DarkOverridePropertiesCollection
        {
            get
            {
                return new List<ShadeGroupHyperionShadowSettingsPropertyData>
                {
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.ElevationAngleAdjustOffSiteMinutes, SelectedShadeGroup),
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.MinToMaxPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.MaxToMinPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.ShadeGroupingMethod, SelectedShadeGroup),
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.LowMedThreshold, SelectedShadeGroup),
                    new ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty.MedHighThreshold, SelectedShadeGroup)
                };
            }
        }

        /// <summary>
        /// Same fresh-list pattern for the bright settings, seven items in a fixed order.
        /// </summary>
        public List<ShadeGroupHyperionBrightSettingsPropertyData> BrightOverridePropertiesCollection
        {
            get
            {
                return new List<ShadeGroupHyperionBrightSettingsPropertyData>
                {
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.ElevationAngleAdjustOffSiteMinutes, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.MinToMaxPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.ShadowMapNarrowNarrowType, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.MaxToMinPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.VeryHighMaxPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.ShadeGroupingMethod, SelectedShadeGroup),
                    new ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty.LowMedThreshold, SelectedShadeGroup)
                };
            }
        }

        /// <summary>
        /// Fresh list of hold-visor override entries; it always contains the Override entry that
        /// HyperionSensorOverrideValueChanged looks up.
        /// </summary>
        public List<ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData> HoldVisorOverridePropertiesCollection
        {
            get
            {
                return new List<ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData>
                {
                    new ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty.Override, SelectedShadeGroup),
                    new ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty.CutOffPercentage, SelectedShadeGroup),
                    new ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty.ScalingFactor, SelectedShadeGroup),
                    new ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty.MinHoldVisorBlockageFactor, SelectedShadeGroup),
                    new ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty.RampSlope, SelectedShadeGroup)
                };
            }
        }

        #region Initialize commands and event subscriptions

        /// <summary>
        /// Base initialization runs first, then the shared data is taken from the singleton, so
        /// every view model of this kind sees the same SelectedTab.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ProgrammingHyperionCommonData = Singleton<ProgrammingHyperionCommonData>.Instance;
        }

        /// <summary>
        /// Each command passes its raw parameter to a private handler; the handlers do their own
        /// type checks or casts.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Tree selection changes arrive here with the clicked item as the parameter.
            SelectedItemChangedCommand = new DelegateCommand<object>(SelectedItemChanged);
            OpenHyperionProjectSettingsLinkCommand = new DelegateCommand<object>(OpenHyperionProjectSettings);
            UpdateDarkRampSlopeCommand = new DelegateCommand<object>(ChangeDarkRampSlopeSettings);
            UpdateHoldVisorRampSlopeCommand = new DelegateCommand<object>(ChangeHoldVisorRampSlopeSettings);
            HyperionSensorOverrideCheckBoxValueChangedCommand = new DelegateCommand<object>(HyperionSensorOverrideValueChanged);
        }

        /// <summary>
        /// Three subscriptions, all of which end in RefreshOverrideHyperionView when the override
        /// tab is the active one.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Fires when the program action selector changes; the handler acts only for the
            // sun-tracking action.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            // The filter limits tab-change messages to those raised in the application UI context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionTabChanged, QuantumResiUICommunicationType.SelectProgramHyperionTab, args => args.UIContext == UIContext.Application);
            // No filter here, so closing the settings popup from any context triggers a refresh.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionSettingsPopupClosing, QuantumResiUICommunicationType.CloseHyperionSettingsPopup);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Each branch builds a new RampSlopeParameters from the current six getter values with
        /// only the named slot replaced. For example, setting DarkSunsetDarkRampStart to 5 keeps
        /// the other five values and puts 5 in the fourth argument.
        /// </summary>
        private void UpdateDarkRampSlopeProperty(string propertyName, double? value)
        {
            switch (propertyName)
            {
                case nameof(DarkSunriseDarkRampStart):
                    // Assigning a new object, rather than changing one field, is the only write
                    // path used here, so the container always receives a complete six-value set.
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                              (
                                                                   value,
                                                                   DarkSunriseDarkLowAngleCutOff,
                                                                   DarkSunriseDarkRampEnd,
                                                                   DarkSunsetDarkRampStart,
                                                                   DarkSunsetDarkLowAngleCutOff,
                                                                   DarkSunsetDarkRampEnd
                                                              );
                    break;
                case nameof(DarkSunriseDarkLowAngleCutOff):
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                               (
                                                                    DarkSunriseDarkRampStart,
                                                                    value,
                                                                    DarkSunriseDarkRampEnd,
                                                                    DarkSunsetDarkRampStart,
                                                                    DarkSunsetDarkLowAngleCutOff,
                                                                    DarkSunsetDarkRampEnd
                                                               );
                    break;
                case nameof(DarkSunriseDarkRampEnd):
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                               (
                                                                    DarkSunriseDarkRampStart,
                                                                    DarkSunriseDarkLowAngleCutOff,
                                                                    value,
                                                                    DarkSunsetDarkRampStart,
                                                                    DarkSunsetDarkLowAngleCutOff,
                                                                    DarkSunsetDarkRampEnd
                                                               );
                    break;
                case nameof(DarkSunsetDarkRampStart):
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                               (
                                                                    DarkSunriseDarkRampStart,
                                                                    DarkSunriseDarkLowAngleCutOff,
                                                                    DarkSunriseDarkRampEnd,
                                                                    value,
                                                                    DarkSunsetDarkLowAngleCutOff,
                                                                    DarkSunsetDarkRampEnd
                                                               );
                    break;
                case nameof(DarkSunsetDarkLowAngleCutOff):
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                               (
                                                                    DarkSunriseDarkRampStart,
                                                                    DarkSunriseDarkLowAngleCutOff,
                                                                    DarkSunriseDarkRampEnd,
                                                                    DarkSunsetDarkRampStart,
                                                                    value,
                                                                    DarkSunsetDarkRampEnd
                                                               );
                    break;
                case nameof(DarkSunsetDarkRampEnd):
                    HyperionShadowSetting.RampSlopeParameter = new RampSlopeParameters
                                                               (
                                                                    DarkSunriseDarkRampStart,
                                                                    DarkSunriseDarkLowAngleCutOff,
                                                                    DarkSunriseDarkRampEnd,
                                                                    DarkSunsetDarkRampStart,
                                                                    DarkSunsetDarkLowAngleCutOff,
                                                                    value
                                                               );
                    break;
            }

            // Raised for whatever name was passed, even one that matched no case and changed
            // nothing.
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Same replace-one-slot rebuild as UpdateDarkRampSlopeProperty, applied to the hold-visor
        /// container's RampSlopeParameter.
        /// </summary>
        private void UpdateHoldVisorRampSlopeProperty(string propertyName, double? value)
        {
            switch (propertyName)
            {
                case nameof(HoldVisorSunriseDarkRampStart):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                  (
                                                                       value,
                                                                       HoldVisorSunriseDarkLowAngleCutOff,
                                                                       HoldVisorSunriseDarkRampEnd,
                                                                       HoldVisorSunsetDarkRampStart,
                                                                       HoldVisorSunsetDarkLowAngleCutOff,
                                                                       HoldVisorSunsetDarkRampEnd
                                                                  );
                    break;
                case nameof(HoldVisorSunriseDarkLowAngleCutOff):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                   (
                                                                        HoldVisorSunriseDarkRampStart,
                                                                        value,
                                                                        HoldVisorSunriseDarkRampEnd,
                                                                        HoldVisorSunsetDarkRampStart,
                                                                        HoldVisorSunsetDarkLowAngleCutOff,
                                                                        HoldVisorSunsetDarkRampEnd
                                                                   );
                    break;
                case nameof(HoldVisorSunriseDarkRampEnd):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                   (
                                                                        HoldVisorSunriseDarkRampStart,
                                                                        HoldVisorSunriseDarkLowAngleCutOff,
                                                                        value,
                                                                        HoldVisorSunsetDarkRampStart,
                                                                        HoldVisorSunsetDarkLowAngleCutOff,
                                                                        HoldVisorSunsetDarkRampEnd
                                                                   );
                    break;
                case nameof(HoldVisorSunsetDarkRampStart):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                   (
                                                                        HoldVisorSunriseDarkRampStart,
                                                                        HoldVisorSunriseDarkLowAngleCutOff,
                                                                        HoldVisorSunriseDarkRampEnd,
                                                                        value,
                                                                        HoldVisorSunsetDarkLowAngleCutOff,
                                                                        HoldVisorSunsetDarkRampEnd
                                                                   );
                    break;
                case nameof(HoldVisorSunsetDarkLowAngleCutOff):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                   (
                                                                        HoldVisorSunriseDarkRampStart,
                                                                        HoldVisorSunriseDarkLowAngleCutOff,
                                                                        HoldVisorSunriseDarkRampEnd,
                                                                        HoldVisorSunsetDarkRampStart,
                                                                        value,
                                                                        HoldVisorSunsetDarkRampEnd
                                                                   );
                    break;
                case nameof(HoldVisorSunsetDarkRampEnd):
                    HyperionHoldVisorSettings.RampSlopeParameter = new RampSlopeParameters
                                                                   (
                                                                        HoldVisorSunriseDarkRampStart,
                                                                        HoldVisorSunriseDarkLowAngleCutOff,
                                                                        HoldVisorSunriseDarkRampEnd,
                                                                        HoldVisorSunsetDarkRampStart,
                                                                        HoldVisorSunsetDarkLowAngleCutOff,
                                                                        value
                                                                   );
                    break;
            }

            // Only the changed property is notified; the other five are unchanged because their
            // values were copied from the getters.
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Null parameters are ignored; a non-area parameter becomes null through the as cast, and
        /// the SelectedArea setter then keeps the current area.
        /// </summary>
        private void SelectedItemChanged(object parameter)
        {
            if (parameter != null)
            {
                // Goes through the filtering setter, so clicking a non-leaf node does not change
                // the selection.
                SelectedArea = parameter as AreaModelView;
            }
        }

        /// <summary>
        /// Opens the project settings wizard as a modal dialog titled from the language manager.
        /// </summary>
        private void OpenHyperionProjectSettings(object parameter)
        {
            DialogHandle hyperionSettingsViewDialogInstance = PrepareDialog("HyperionSettingsWizardView");
            // The SelectWizardPage message is published before the dialog is shown, so its
            // listener gets it while the dialog is being set up.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectWizardPage, 0);
            EventMessenger.PublishUICommunicationEvent(args);
            // The title string is looked up by key through languageManager, so it follows the
            // current language.
            ShowViewAsModalDialog(hyperionSettingsViewDialogInstance, languageManager.GetString(QuantumResiStringKey.hyperionDialogTitle));
        }

        /// <summary>
        /// Applies a preset through the six public Dark* setters, so each assignment rebuilds the
        /// parameter set and raises its own notification.
        /// </summary>
        private void ChangeDarkRampSlopeSettings(object parameter)
        {
            // Any parameter other than the two preset names falls through both cases and changes
            // nothing.
            switch (parameter as string)
            {
                case "DefaultProperties":
                    // Assignments run in order and each setter copies the current values, so
                    // earlier preset fields are kept when later ones are written: six rebuilds end
                    // with all six preset values in place.
                    DarkSunriseDarkRampStart = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart;
                    DarkSunriseDarkLowAngleCutOff = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff;
                    DarkSunriseDarkRampEnd = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd;
                    DarkSunsetDarkRampStart = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart;
                    DarkSunsetDarkLowAngleCutOff = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff;
                    DarkSunsetDarkRampEnd = HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd;
                    break;
                // Same six-step sequence, using the conservative preset instead of the default
                // one.
                case "ConservativeProperties":
                    DarkSunriseDarkRampStart = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart;
                    DarkSunriseDarkLowAngleCutOff = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff;
                    DarkSunriseDarkRampEnd = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd;
                    DarkSunsetDarkRampStart = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart;
                    DarkSunsetDarkLowAngleCutOff = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff;
                    DarkSunsetDarkRampEnd = HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd;
                    break;
            }
        }

        /// <summary>
        /// Hold-visor counterpart of ChangeDarkRampSlopeSettings, taking presets from
        /// HyperionHoldVisorOverrideSettings.Defaults through the HoldVisor* setters.
        /// </summary>
        private void ChangeHoldVisorRampSlopeSettings(object parameter)
        {
            switch (parameter as string)
            {
                case "DefaultProperties":
                    HoldVisorSunriseDarkRampStart = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart;
                    HoldVisorSunriseDarkLowAngleCutOff = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff;
                    HoldVisorSunriseDarkRampEnd = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd;
                    HoldVisorSunsetDarkRampStart = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart;
                    HoldVisorSunsetDarkLowAngleCutOff = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff;
                    HoldVisorSunsetDarkRampEnd = HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd;
                    break;
                case "ConservativeProperties":
                    HoldVisorSunriseDarkRampStart = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart;
                    HoldVisorSunriseDarkLowAngleCutOff = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff;
                    HoldVisorSunriseDarkRampEnd = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd;
                    HoldVisorSunsetDarkRampStart = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart;
                    HoldVisorSunsetDarkLowAngleCutOff = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff;
                    HoldVisorSunsetDarkRampEnd = HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd;
                    break;
            }
        }

        /// <summary>
        /// Refreshes only when the sun-tracking program action is chosen and the override tab is
        /// already the shared selected tab.
        /// </summary>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Both conditions must hold; choosing the action while another tab is active leaves
            // this view alone.
            if (eventArgs.Data == ProgramAction.ProgramHyperion && ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Override)
            {
                RefreshOverrideHyperionView();
            }
        }

        /// <summary>
        /// The message carries no tab value; the shared SelectedTab decides whether this view
        /// refreshes.
        /// </summary>
        protected virtual void OnHyperionTabChanged(UICommunicationEventArgs args)
        {
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Override)
            {
                RefreshOverrideHyperionView();
            }
        }

        /// <summary>
        /// Besides rebuilding the area list, this re-reads the three override collections so they
        /// show values changed while the settings dialog was open.
        /// </summary>
        private void OnHyperionSettingsPopupClosing(UIEventArgs args)
        {
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Override)
            {
                RefreshOverrideHyperionView();

                // The collections are re-read only when at least one area qualifies; with none,
                // RefreshOverrideHyperionView has already switched the shared tab to Basic.
                if (AreasCollectionView.Count() > 0)
                {
                    RefreshOverrideProperties();
                }
            }
        }

        /// <summary>
        /// The parameter is cast straight to bool, so the command must be bound with a checked
        /// state; null would throw here.
        /// </summary>
        private void HyperionSensorOverrideValueChanged(object isChecked)
        {
            // Only unchecking does extra work; checking falls straight through to the refresh.
            if ((bool)isChecked == false)
            {
                // Builds a fresh hold-visor list and sets the Value of its Override entry to
                // false; First cannot fail because that entry is always in the list.
                HoldVisorOverridePropertiesCollection.First(h => h.HyperionOverrideProperty == HyperionOverrideHoldVisorSettingsProperty.Override).Value = false;
            }
            // Runs in both cases so all three collections are rebuilt against the current group.
            RefreshOverrideProperties();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the area tree from the currently selected root area, then either selects an
        /// area or sends the user back to the basic tab.
        /// </summary>
        private void RefreshOverrideHyperionView()
        {
            // The list is built from the application-wide selected root area, so switching root
            // areas elsewhere changes what this tab shows on the next refresh.
            AreasCollectionView = AreaModelView.ListOfAreaWithShadeGroupAndAssociatedSensor(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);

            if (AreasCollectionView.Count() > 0)
            {
                SelectFirstLeafAreaIfCurrentViewInitialised();
            }
            else
            {
                // With no qualifying areas, the override tab has nothing to edit, so the shared
                // tab is changed to Basic.
                ProgrammingHyperionCommonData.SelectedTab = HyperionTab.Basic;
            }
        }

        /// <summary>
        /// Raising change notifications for the three collection names makes bindings call the
        /// getters again, and each getter builds new items for the current SelectedShadeGroup.
        /// </summary>
        private void RefreshOverrideProperties()
        {
            OnPropertyChanged("DarkOverridePropertiesCollection");
            OnPropertyChanged("BrightOverridePropertiesCollection");
            OnPropertyChanged("HoldVisorOverridePropertiesCollection");
        }

        /// <summary>
        /// Selection is skipped until the base Initialized flag is set, so early events rebuild the
        /// area list but select nothing.
        /// </summary>
        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            if(Initialized)
            {
                SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// Picks the first leaf, under the first listed area, that has a tracked shade group with
        /// sensors, selects it, and expands its ancestors so it is visible.
        /// </summary>
        protected virtual void SelectFirstLeafArea()
        { 
            var selectedRootAreaModel = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            if (AreasCollectionView != null && AreasCollectionView.Count() > 0)
            {
                var rootArea = AreasCollectionView.First();
                // Gathers the leaf areas under the first area; the false argument is passed
                // through unchanged.
                List<AreaModelView> areasList = rootArea.GetAllLeafAreas(false);
                // A root that is itself a leaf is added last, so it is chosen only if none of the
                // other leaves qualify.
                if (rootArea.IsLeaf)
                {
                    areasList.Add(rootArea);
                }

                // Uses the same test as the SelectedArea setter, so the chosen area always yields
                // at least one shade group and therefore sets SelectedShadeGroup.
                AreaModelView areaModelViewToBeSelected = areasList.FirstOrDefault(a => a.Area.GetShadeGroups().Any(s => s.IsAffectedbyHyperion && s.ObservableChildShadeGroupSensorAssociations.Count > 0));

                if (areaModelViewToBeSelected != null)
                {
                    // Goes through the filtering setter; if that setter rejects the area,
                    // SelectedArea keeps its previous value and the expansion starts from there.
                    SelectedArea = areaModelViewToBeSelected;

                    AreaModelView tempArea = SelectedArea;
                    // Walks up the parent chain and expands each ancestor up to and including
                    // rootArea. Example: for leaf C under B under root A, the loop expands B, then
                    // A, then stops.
                    while (tempArea != null && tempArea != rootArea)
                    {
                        tempArea = tempArea.ParentAreaModelView;
                        if (tempArea != null)
                        {
                            tempArea.IsExpanded[this.UIContext] = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
