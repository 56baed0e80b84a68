using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using static Belridor.Gulliver.InfoObjects.ReferenceInfo.IntensityHelperMethods;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Row-level properties such as FadeValue, CurrentTrimValue and the HVAC values dereference the
    /// selected row directly, so they may only be read or written while a row is selected. Members
    /// that test SelectedPresetAssignmentModelView for null first return null or a default instead.
    /// Subclasses plug in through virtual hooks such as IsCurrentViewActive,
    /// IsValidPresetAvailable, IsDoubleTapAction and CanDeletePresetAssignment, whose base versions
    /// all return false.
    /// </summary>
    public abstract class PresetAssignmentGridViewModelBase : WhereProgrammedAwareViewModelBase
    {
        #region private-Fields---------------------------------
        /// <summary>
        /// Set while IsEditingAllowedForSharedScene has its shared-scene dialog open. A second call
        /// made in that time returns false rather than opening another dialog, so an edit triggered
        /// while the dialog is open is refused.
        /// </summary>
        protected bool isAlertMessageOpen;
        /// <summary>
        /// Level sentinels shared with UpdateAssignmentCommandType: -1 maps to GoToLevel,
        /// StopLevelValue (-2) to StopRunning, OpenLevelValue (-3) to Open and CloseLevelValue (-4)
        /// to Close. IsLevelValueValid lets Dimmed and OblaniaLoad rows accept only -1 among
        /// them.
        /// </summary>
        private const int UnaffectedLevelValue = -1;
        private const int StopLevelValue = -2;
        /// <summary>
        /// The three public constants share the value 65280, which UpdateAssignmentCommandType maps
        /// to GoToLevelWithOptions. CurrentLevelValue writes it for motorized shade groups and for
        /// trim, option and flash-with-options rows, and SelectedLockedLevelValue writes it when a
        /// row leaves plain GoToLevel.
        /// </summary>
        public const int UNAFFECTED_BLIND_TILT_VALUE = 65280;
        public const int UNAFFECTED_GREEN_TRIM_VALUE = 65280;
        public const int UNAFFECTED_GOTOLEVELWITHOPTIONS_VALUE = 65280;
        private const int OpenLevelValue = -3;
        private const int CloseLevelValue = -4;
        /// <summary>
        /// Inclusive bounds used by the CurrentTrimValue setter. A typed trim outside 0 to 90 is
        /// not written, and the cell is refreshed to the stored trim.
        /// </summary>
        private const int MAX_TRIM_VALUE = 90;
        private const int MIN_TRIM_VALUE = 0;

        /// <summary>
        /// Built on first use by SelectedEditableSettingList. It maps each editable setting to the
        /// control types for which that setting applies.
        /// </summary>
        private Dictionary<EditableSettingType, ICollection<ControlType>> selectedEditableSettingList;
        /// <summary>
        /// Step added to or taken from CCTValue by one period or comma key press in real-time
        /// editing, so ten presses move it by 100.
        /// </summary>
        private const int CCT_CHANGE_VALUE = 10;
        #region programming section
        /// <summary>
        /// Holds the preset that was shown when a transfer started. OnProgramActionChanged restores
        /// it when the view becomes active again, unless it has been deleted or another preset was
        /// selected in the meantime.
        /// </summary>
        private PresetModelView selectedPresetModelViewBeforeTransfer;
        private PresetModelView selectedPresetModelView;
        private PresetAssignmentModelView selectedPresetAssignmentModelView;
        /// <summary>
        /// Rebuilt by ResetLevelParameterValueCollection on every read of
        /// LevelParameterValueCollection, so its contents follow the current row, object type and
        /// program action.
        /// </summary>
        private List<ParameterValueDisplayObject> levelParameterValueCollection;
        private List<ParameterValueDisplayObject> trimParameterValueCollection;
        private bool isSingleSceneProgrammingModelTypeSelected;
        /// <summary>
        /// Starts true. The add-assignment events set it false for rows added from an area and true
        /// for single-object additions.
        /// </summary>
        private bool setFocusOnAddedRow = true;
        private PresetContainerModelView presetContainer;
        private ProgramAction selectedProgramAction;
        private AssignmentCommandType motorDirectionValue;
        private ProgrammingModelView selectedProgrammingModelView;
        /// <summary>
        /// Built on first use. The operating-mode and fan-speed lists are dropped on every
        /// level-list reset, so they are rebuilt for whichever HVAC zone is selected next.
        /// </summary>
        private List<ParameterValueDisplayObject> hvacScheduleStates;
        private List<ParameterValueDisplayObject> hvacOperatingModeParameterValueCollection;
        private List<ParameterValueDisplayObject> hvacFanSpeedParameterValueCollection;
        private List<AssignmentCommandType> motorDirectionStates;
        /// <summary>
        /// Reset to false at the start of every IsEditingAllowedForSharedScene call and set true
        /// only when the user chose the first or second (gray) button. While it is true, the setpoint, delta
        /// and target setters swallow a PreValidationException instead of rethrowing it.
        /// </summary>
        protected bool supressException;
        #endregion programming section
        private EditableSettingType selectedEditableSetting;
        /// <summary>
        /// Mirror of the selected preset's assignment collection.
        /// PopulatePresetAssignmentModelViewCollection rebuilds it and
        /// PresetAssignmentModelView_CollectionChanged keeps it in step.
        /// </summary>
        private TweakablePresetAssignmentModelViewCollection presetAssignmentModelViewCollection;
        #endregion private-Fields
        #region publicProperties------------------------

        public ICommand DeletePresetAssignmentCommand { get; private set; }

        public ICommand ClearAllPresetAssignmentsCommand { get; private set; }

        public ICommand EditPresetSettingInRealModeCommand { get; private set; }

        public ICommand DisplayLevelSettingsWithOptionsCommand { get; private set; }

        public ICommand CustomSortCommand { get; private set; }

        public ICommand SettingSelectCommand { get; private set; }

        /// <summary>
        /// Chooses which value the comma and period keys step in real-time editing.
        /// ShowEditableSettingErrorMessage is raised along with it because whether a setting is
        /// available depends on which setting is chosen.
        /// </summary>
        public EditableSettingType SelectedEditableSetting
        {
            get
            {
                return selectedEditableSetting;
            }
            set
            {
                if (selectedEditableSetting != value)
                {
                    selectedEditableSetting = value;
                    RaisePropertyChangedEvent("SelectedEditableSetting");
                    RaisePropertyChangedEvent("ShowEditableSettingErrorMessage");
                }
            }
        }

        /// <summary>
        /// True only when a row is selected and that row reports the chosen setting as unavailable.
        /// It is raised again when the setting, the selection or one of the row's colour-related
        /// properties changes.
        /// </summary>
        public bool ShowEditableSettingErrorMessage
        {
            get
            {
                return SelectedPresetAssignmentModelView != null && !SelectedPresetAssignmentModelView.IsEditableSettingAvailableForOblania(SelectedEditableSetting);
            }
        }

        /// <summary>
        /// Table of which control types accept each setting. Keypad covers Oblania, BACnet,
        /// motorized devices and HVAC zones. Level adds dimmed and enhanced PEQ petite zones to all
        /// of those except Keypad-only rules. Shade covers the four shade types, and ColorSwatch
        /// covers Oblania only. It matches the switch in SettingSelected, so both must change
        /// together.
        /// </summary>
        public Dictionary<EditableSettingType, ICollection<ControlType>> SelectedEditableSettingList
        {
            get
            {
                if (selectedEditableSettingList == null)
                {
                    selectedEditableSettingList = new Dictionary<EditableSettingType, ICollection<ControlType>>
                {
                    { EditableSettingType.Keypad, new Collection<ControlType>
                    {
                        ControlType.Oblania,
                        ControlType.BACnet,
                        ControlType.MotorizedDevice,
                        ControlType.HeatingVentilationAirConditioning
                    }},
                    { EditableSettingType.Level, new Collection<ControlType>
                    {
                        ControlType.Oblania,
                        ControlType.Dimmed,
                        ControlType.EnhancedPEQPetiteZone,
                        ControlType.BACnet,
                        ControlType.MotorizedDevice,
                        ControlType.HeatingVentilationAirConditioning
                    }},
                    { EditableSettingType.Shade, new Collection<ControlType>
                    {
                        ControlType.SheerVenetianShade,
                        ControlType.RollerShade,
                        ControlType.TriathlonShade,
                        ControlType.DuetteShade
                    }},
                    { EditableSettingType.ColorSwatch, new Collection<ControlType>
                    {
                        ControlType.Oblania
                    }}
                };
                }

                return selectedEditableSettingList;
            }
        }

        /// <summary>
        /// Object type of the selected row's assignable object. When no row is selected it returns
        /// the ObjectType value cast from 65535.
        /// </summary>
        public ObjectType SelectedAssignableObjectObjectType
        {
            get
            {
                ObjectType selectedObjectType = (ObjectType)65535;

                if (SelectedPresetAssignmentModelView != null)
                {
                    selectedObjectType = SelectedPresetAssignmentModelView.AssignableObjectModelView.ObjectType;
                }

                return selectedObjectType;
            }
        }

        #endregion publicProperties----------------------------

        #region Properties
        /// <summary>
        /// Static pass-through to the configured product type, so every grid instance reads the
        /// same value.
        /// </summary>
        public static ProductType CurrentProductType
        {
            get { return GulliverConfiguration.Instance.ProductType; }
        }
        /// <summary>
        /// The base grid never shows the information icon; subclasses override this property to
        /// show it.
        /// </summary>
        public virtual bool ShowInformationIcon
        {
            get
            {
                return false;
            }
        }

        #region programming properties

        /// <summary>
        /// Order matters in the setter. The before-change hook runs while the old preset is still
        /// current. The old collection's listener is detached before the field changes, the mirror
        /// is refilled from the new preset, and the after-change hook runs. Preset and
        /// column-visibility properties are then raised, and only after that is the first row
        /// selected.
        /// </summary>
        public PresetModelView SelectedPresetModelView
        {
            get
            {
                return selectedPresetModelView;
            }
            set
            {
                if (selectedPresetModelView != value)
                {
                    SelectedPresetModelViewBeforeChanged();
                    if (selectedPresetModelView != null)
                    {
                        // Detaching here stops rows added to or removed from a preset that is no
                        // longer shown from reaching the mirror.
                        RemoveCollectionChangeListener(selectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelView_CollectionChanged);
                    }
                    selectedPresetModelView = value;
                    // Must run after the field assignment, because it reads
                    // SelectedPresetModelView to fill the mirror.
                    PopulatePresetAssignmentModelViewCollection();
                    SelectedPresetModelViewChanged();
                    RaisePropertyChangedEvent("SelectedPresetModelView");
                    RaisePropertyChangedEvent("SelectedSceneModelView");
                    RaisePropertyChangedEvent("IsVenetianBlindsShadeColumnHidden");
                    RaisePropertyChangedEvent("IsViewPrivacyColumnHidden");
                    RaisePropertyChangedEvent("IsSettingsShadeColumnHidden");
                    RaisePropertyChangedEvent("IsSawDustShadeColumnHidden");
                    // A null preset leaves the current row as it was. Otherwise the first row is
                    // selected, or null when the preset has no rows; the row setter's own fallback
                    // then also yields null.
                    if (SelectedPresetModelView != null)
                    {
                        SelectedPresetAssignmentModelView = SelectedPresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault();
                    }
                }
            }
        }
        #region TweakablePropertiesForMultiSelectApply
        /// <summary>
        /// The first read builds the mirror. If no preset is selected at that moment, the field
        /// stays null and null is returned.
        /// </summary>
        public TweakablePresetAssignmentModelViewCollection PresetAssignmentModelViewCollection
        {
            get
            {
                if (this.presetAssignmentModelViewCollection == null)
                {
                    this.PopulatePresetAssignmentModelViewCollection();
                }
                return this.presetAssignmentModelViewCollection;
            }
        }

        /// <summary>
        /// Clears the existing mirror first, so views still bound to that instance see it empty.
        /// Only when a preset is selected does it build a fresh instance, copy the preset's rows in
        /// order, resubscribe and announce the new collection. With no preset, the cleared old
        /// instance stays in place and no notification is raised.
        /// </summary>
        private void PopulatePresetAssignmentModelViewCollection()
        {
            if (this.presetAssignmentModelViewCollection != null)
            {
                this.presetAssignmentModelViewCollection.Clear();
            }
            if (null != SelectedPresetModelView)
            {
                this.presetAssignmentModelViewCollection = new TweakablePresetAssignmentModelViewCollection();
                foreach (var presetAssignmentModelView in SelectedPresetModelView.PresetAssignmentModelViewCollection)
                {
                    this.presetAssignmentModelViewCollection.Add(presetAssignmentModelView);
                }
                // Removing before adding leaves exactly one subscription when the same preset is
                // refilled more than once, for example after a Reset action or a resumed edit
                // sync.
                RemoveCollectionChangeListener(SelectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelView_CollectionChanged);
                AddCollectionChangeListener(SelectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelView_CollectionChanged);
                RaisePropertyChangedEvent("PresetAssignmentModelViewCollection");
            }
        }

        /// <summary>
        /// Keeps the mirror in step with the preset's own collection. Added and removed rows are
        /// copied into or out of the mirror only when their parent is the preset shown now, and a
        /// Reset rebuilds the mirror from scratch.
        /// </summary>
        private void PresetAssignmentModelView_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            PresetAssignmentModelView presetAssignmentModelView;
            switch (eventArgs.Value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Object newItem in eventArgs.Value.NewItems)
                    {
                        presetAssignmentModelView = newItem as PresetAssignmentModelView;
                        // The parent check skips rows that belong to a different preset. Rows are
                        // also skipped before the mirror has been built for the first time.
                        if (presetAssignmentModelView != null && presetAssignmentModelViewCollection != null &&
                            presetAssignmentModelView.ParentModelView == SelectedPresetModelView)
                        {
                            presetAssignmentModelViewCollection.Add(presetAssignmentModelView);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Object oldItem in eventArgs.Value.OldItems)
                    {
                        presetAssignmentModelView = oldItem as PresetAssignmentModelView;
                        if (presetAssignmentModelViewCollection != null && presetAssignmentModelView != null &&
                            presetAssignmentModelView.ParentModelView == SelectedPresetModelView)
                        {
                            presetAssignmentModelViewCollection.Remove(presetAssignmentModelView);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    PopulatePresetAssignmentModelViewCollection();
                    break;
            }
        }
        #endregion TweakablePropertiesForMultiSelectApply

        /// <summary>
        /// Null unless the selected preset is a SceneModelView; it is raised together with
        /// SelectedPresetModelView.
        /// </summary>
        public SceneModelView SelectedSceneModelView
        {
            get
            {
                SceneModelView selectedSceneModelView = null;

                if (SelectedPresetModelView is SceneModelView)
                {
                    selectedSceneModelView = SelectedPresetModelView as SceneModelView;
                }

                return selectedSceneModelView;
            }
        }

        /// <summary>
        /// Writes only after the shared-scene check passes. When the check refuses, the
        /// asynchronous Render-priority notification makes the bound control read the unchanged
        /// Fade again, so the typed value disappears. Writing the same value does nothing at all.
        /// </summary>
        public virtual int FadeValue
        {
            get
            {
                return selectedPresetAssignmentModelView.Fade;
            }
            set
            {
                if (selectedPresetAssignmentModelView.Fade != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        selectedPresetAssignmentModelView.Fade = value;
                        RaisePropertyChangedEvent("FadeValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("FadeValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as FadeValue for the row's delay, including the asynchronous
        /// refresh that restores the display when the shared-scene check refuses the edit.
        /// </summary>
        public int DelayValue
        {
            get { return selectedPresetAssignmentModelView.Delay; }
            set
            {
                if (selectedPresetAssignmentModelView.Delay != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        selectedPresetAssignmentModelView.Delay = value;
                        RaisePropertyChangedEvent("DelayValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("DelayValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Reads as null while AdjustSetPoints is off, which blanks the cell. The setter writes the
        /// heat setpoint and, for a zone that supports only a single setpoint, copies the same
        /// value to the cool setpoint; for example, entering 21 stores 21 in both. Both properties
        /// are raised afterwards because either may have changed.
        /// </summary>
        public int? HeatSetPointValue
        {
            get
            {
                int? setPointValue = null;
                if (selectedPresetAssignmentModelView.AdjustSetPoints)
                {
                    setPointValue = selectedPresetAssignmentModelView.HeatSetPoint;
                }

                return setPointValue;
            }
            set
            {
                if (selectedPresetAssignmentModelView.HeatSetPoint != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        try
                        {
                            selectedPresetAssignmentModelView.HeatSetPoint = value.Value;
                            HVACZoneModelView hvacZoneModelView = selectedPresetAssignmentModelView.AssignableObjectModelView as HVACZoneModelView;
                            if (hvacZoneModelView != null && hvacZoneModelView.DoesSupportSingleSetPoint)
                            {
                                selectedPresetAssignmentModelView.CoolSetPoint = value.Value;
                            }
                        }
                        catch (PreValidationException exception)
                        {
                            ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Information);
                            if (!supressException)
                            {
                                throw;
                            }
                        }
                        RaisePropertyChangedEvent("HeatSetPointValue");
                        RaisePropertyChangedEvent("CoolSetPointValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("HeatSetPointValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of HeatSetPointValue for the cool setpoint: on single-setpoint zones the value is
        /// also copied to the heat setpoint, and both cells are refreshed.
        /// </summary>
        public int? CoolSetPointValue
        {
            get
            {
                int? setPointValue = null;
                if (selectedPresetAssignmentModelView.AdjustSetPoints)
                {
                    setPointValue = selectedPresetAssignmentModelView.CoolSetPoint;
                }

                return setPointValue;
            }
            set
            {
                if (selectedPresetAssignmentModelView.CoolSetPoint != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        try
                        {
                            selectedPresetAssignmentModelView.CoolSetPoint = value.Value;
                            HVACZoneModelView hvacZoneModelView = selectedPresetAssignmentModelView.AssignableObjectModelView as HVACZoneModelView;
                            if (hvacZoneModelView!= null && hvacZoneModelView.DoesSupportSingleSetPoint)
                            {
                                selectedPresetAssignmentModelView.HeatSetPoint = value.Value;
                            }
                        }
                        catch (PreValidationException exception)
                        {
                            ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Information);
                            if (!supressException)
                            {
                                throw;
                            }
                        }
                        RaisePropertyChangedEvent("CoolSetPointValue");
                        RaisePropertyChangedEvent("HeatSetPointValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("CoolSetPointValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Reads as null while AdjustDeltaValues is off. The setter forces the sign negative, so
        /// typing 3 stores -3. When the normalised value already equals the stored one, the display
        /// is still refreshed, which turns a typed 3 back into the -3 already stored.
        /// </summary>
        public int? NegativeDeltaValue
        {
            get
            {
                int? deltaValue = null;
                if (selectedPresetAssignmentModelView.AdjustDeltaValues)
                {
                    deltaValue = selectedPresetAssignmentModelView.NegativeDeltaValue;
                }

                return deltaValue;
            }
            set
            {
                if (value > 0)
                {
                    value = -value;
                }

                if (selectedPresetAssignmentModelView.NegativeDeltaValue != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        // A value rejected by validation is rethrown unless supressException is
                        // set; unlike the setpoints, nothing is reported before that.
                        try
                        {
                            selectedPresetAssignmentModelView.NegativeDeltaValue = value.Value;
                            RaisePropertyChangedEvent("NegativeDeltaValue");
                        }
                        catch (PreValidationException)
                        {
                            if (!supressException)
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("NegativeDeltaValue", DispatcherPriority.Render);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("NegativeDeltaValue", DispatcherPriority.Render);
                }
            }
        }

        public bool SetFocusOnAddedRow
        {
            get { return setFocusOnAddedRow; }
            set { setFocusOnAddedRow = value; RaisePropertyChangedEvent("SetFocusOnAddedRow"); }
        }

        /// <summary>
        /// Counterpart of NegativeDeltaValue that forces the sign positive: typing -5 stores 5, and
        /// when the normalised value is unchanged the display is refreshed so the cell shows the
        /// stored 5.
        /// </summary>
        public int? PositiveDeltaValue
        {
            get
            {
                int? deltaValue = null;
                if (selectedPresetAssignmentModelView.AdjustDeltaValues)
                {
                    deltaValue = selectedPresetAssignmentModelView.PositiveDeltaValue;
                }
                return deltaValue;
            }
            set
            {
                if (value < 0)
                {
                    value = -value;
                }

                if (selectedPresetAssignmentModelView.PositiveDeltaValue != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        try
                        {
                            selectedPresetAssignmentModelView.PositiveDeltaValue = value.Value;
                            RaisePropertyChangedEvent("PositiveDeltaValue");
                        }
                        catch (PreValidationException)
                        {
                            if (!supressException)
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("PositiveDeltaValue", DispatcherPriority.Render);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("PositiveDeltaValue", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// A null value falls back to the preset's first row, so the grid keeps a selection while
        /// the preset has rows. The old row is unhooked and announced as deselected, and the
        /// default editable setting is recomputed. The new row is then announced as selected and
        /// hooked, and the row property itself is raised asynchronously at Render priority.
        /// </summary>
        public PresetAssignmentModelView SelectedPresetAssignmentModelView
        {
            get
            {
                return selectedPresetAssignmentModelView;
            }
            set
            {
                if (selectedPresetAssignmentModelView != value)
                {
                    if (selectedPresetAssignmentModelView != null)
                    {
                        RemovePropertyChangeListener(selectedPresetAssignmentModelView, SelectedPresetAssignmentModelView_PropertyChanged);
                    }

                    // This fallback reads SelectedPresetModelView, so setting null is only
                    // meaningful while a preset is selected.
                    var valueToSelect = value ?? SelectedPresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault();

                    UIEventArgs eventArgs;
                    if (null != selectedPresetAssignmentModelView)
                    {
                        eventArgs = new UIEventArgs(UIContext, selectedPresetAssignmentModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(eventArgs);
                    }

                    // The default setting is recomputed only on the first selection or when the
                    // control type changes. This keeps the user's choice when moving between rows
                    // of the same type: Keypad stays chosen when stepping from one Oblania row
                    // to another.
                    if (null == selectedPresetAssignmentModelView ||
                        (null != valueToSelect &&
                         selectedPresetAssignmentModelView.AssignmentControlType != valueToSelect.AssignmentControlType))
                    {
                        UpdateDefaultEditableSetting(valueToSelect);
                    }

                    selectedPresetAssignmentModelView = valueToSelect;

                    if (null != selectedPresetAssignmentModelView)
                    {
                        eventArgs = new UIEventArgs(UIContext, selectedPresetAssignmentModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    }

                    if (selectedPresetAssignmentModelView != null)
                    {
                        AddPropertyChangeListener(selectedPresetAssignmentModelView, SelectedPresetAssignmentModelView_PropertyChanged);
                    }
                    // The error flag depends on the row, so it is raised at once, while the row
                    // itself is raised later at Render priority.
                    RaisePropertyChangedEvent("ShowEditableSettingErrorMessage");
                    RaisePropertyChangedEventAsync("SelectedPresetAssignmentModelView", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// The getter looks for the list entry whose command and value both equal the row's. Single
        /// needs exactly one match, so the list must contain the row's current command; for
        /// occupancy groups, UpdateOccupancyCollection adds the without-evaluate entries needed for
        /// that.
        /// </summary>
        public virtual ParameterValueDisplayObject SelectedLevelValue
        {
            get
            {
                ParameterValueDisplayObject selectedLevelParameterCollection = null;
                if (null != SelectedPresetAssignmentModelView && LevelParameterValueCollection.Count > 0)
                {
                    selectedLevelParameterCollection = LevelParameterValueCollection.Single(val =>
                    val.DisplayObjectCommand == SelectedPresetAssignmentModelView.AssignmentCommandType && val.DisplayValue == SelectedPresetAssignmentModelView.Level);
                }

                return selectedLevelParameterCollection;
            }
            // When the command or the level differs and editing is allowed, the lock check runs
            // first. The command is then chosen, the status-intensity flag is captured, and the
            // level is written unless IsCustomIntensity applies; the status-intensity row follows
            // after that. SelectedLevelValue is raised in every case, so a refused choice snaps
            // back in the list.
            set
            {
                bool updateStatusIntensityAsAuto = false;
                if (SelectedPresetAssignmentModelView.Level != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        // Rejects a level that conflicts with the row's locked level. It shows the
                        // lock message once and leaves both the command and the level unchanged.
                        if (!SelectedPresetAssignmentModelView.IsLevelValueValidWithLockOption(value.DisplayValue.ToString(), SelectedPresetAssignmentModelView.LockedLevel))
                        {
                            DisplayInvalidLockUnlockProgrammingMessage();
                            return;
                        }
                        {
                            // For occupy and unoccupy groups, a choice other than GoToLevel keeps
                            // the row's evaluate flag: true gives the with-evaluate command, false
                            // the without-evaluate one, and null takes the chosen entry's command.
                            // For example, picking an OccupyWithEvaluate entry on a row whose
                            // IsOccupyWithEvaluate is false stores OccupyWithoutEvaluate.
                            if (SelectedPresetAssignmentModelView.AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel
                                && value.DisplayObjectCommand != AssignmentCommandType.GotoLevel)
                            {
                                if (SelectedPresetAssignmentModelView.IsOccupyWithEvaluate == true)
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.OccupyWithEvaluate;
                                }
                                else if (SelectedPresetAssignmentModelView.IsOccupyWithEvaluate == false)
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.OccupyWithoutEvaluate;
                                }
                                else
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                                }
                            }
                            else if (SelectedPresetAssignmentModelView.AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel
                                && value.DisplayObjectCommand != AssignmentCommandType.GotoLevel)
                            {
                                if (SelectedPresetAssignmentModelView.IsUnoccupyWithEvaluate == true)
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.UnoccupyWithEvaluate;
                                }
                                else if (SelectedPresetAssignmentModelView.IsUnoccupyWithEvaluate == false)
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.UnoccupyWithoutEvaluate;
                                }
                                else
                                {
                                    SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                                }
                            }
                            else if(SelectedPresetAssignmentModelView.ShouldUpdateAssignmentCommandTypeOnLevelUpdate())
                            {
                                SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                            }

                            // Only LoadLevel rows whose load handler reports automatic status
                            // intensity qualify. The flag is captured here, but the
                            // status-intensity row is updated only after the level is written, so
                            // it receives the new level.
                            updateStatusIntensityAsAuto = CanUpdateStatusIntensityAsAuto();                            

                            // IsCustomIntensity comes from the statically imported
                            // IntensityHelperMethods. When it reports a custom intensity, the
                            // level is left as it was, although the command above has already been
                            // written.
                            if(!value.DisplayValue.IsCustomIntensity(value.DisplayObjectCommand, SelectedPresetAssignmentModelView.AssignmentControlType))
                            {
                                SelectedPresetAssignmentModelView.Level = value.DisplayValue;
                            }

                            if(updateStatusIntensityAsAuto)
                            {
                                UpdateStatusIntensityAsAuto();
                            }
                            
                            RaisePropertyChangedEvent("CurrentLevelValue");
                        }
                    }
                }
                RaisePropertyChangedEvent("SelectedLevelValue");
            }
        }

        /// <summary>
        /// Writes GetCorrespondingStatusIntensity of the current level into the status-intensity
        /// row for the same object in the same preset. That sibling row must exist, because the
        /// found row is used directly.
        /// </summary>
        private void UpdateStatusIntensityAsAuto()
        {
            PresetAssignmentModelView statusIntensityPresetAssignment = GetStatusIntensityOfSelectedPresetAssignment();
            statusIntensityPresetAssignment.UpdateParameter(AssignmentCommandParameterType.IntensityValue, GetCorrespondingStatusIntensity(SelectedPresetAssignmentModelView.Level));
        }

        /// <summary>
        /// Only rows in the KeyPadLockState group are considered; for those, the Load handler decides
        /// from the assignable object whether status intensity follows the level automatically.
        /// </summary>
        private bool CanUpdateStatusIntensityAsAuto()
        {
            bool updateStatusIntensityAsAuto = false;
            if (SelectedPresetAssignmentModelView != null && SelectedPresetAssignmentModelView.AssignmentCommandGroup == AssignmentCommandGroup.KeyPadLockState)
            {
                var loadHandler = AssignableObjectTypeHandlerBase.GetAssignableObjectTypeHandlerForAssignObjectType(AssignObjectType.Load);
                updateStatusIntensityAsAuto = loadHandler.IsStatusIntensityAuto(SelectedPresetAssignmentModelView.AssignableObjectModelView);
            }

            return updateStatusIntensityAsAuto;
        }

        /// <summary>
        /// Searches the selected row's own preset for the first row on the same assignable object
        /// in the StatusIntensity group. Returns null when there is none.
        /// </summary>
        private PresetAssignmentModelView GetStatusIntensityOfSelectedPresetAssignment()
        {
            return SelectedPresetAssignmentModelView.PresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault(pa => pa.AssignableObjectModelView == SelectedPresetAssignmentModelView.AssignableObjectModelView && pa.AssignmentCommandGroup == AssignmentCommandGroup.StatusIntensity);
        }

        /// <summary>
        /// The getter needs exactly one entry matching both the row's command and its trim, which
        /// ResetTrimParameterValueCollection tries to ensure by adding the current trim when the
        /// defaults lack it. The setter writes the command before the trim and raises both trim
        /// properties; a refused edit raises nothing.
        /// </summary>
        public ParameterValueDisplayObject SelectedTrimValue
        {
            get
            {
                ParameterValueDisplayObject selectedLevelParameterCollection = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedLevelParameterCollection = TrimParameterValueCollection.Single(val =>
                    val.DisplayObjectCommand == SelectedPresetAssignmentModelView.AssignmentCommandType && val.DisplayValue == SelectedPresetAssignmentModelView.Trim);
                }

                return selectedLevelParameterCollection;
            }
            set
            {
                if (SelectedPresetAssignmentModelView.Trim != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                        SelectedPresetAssignmentModelView.Trim = value.DisplayValue;
                        RaisePropertyChangedEvent("SelectedTrimValue");
                        RaisePropertyChangedEvent("CurrentTrimValue");
                    }
                }
            }
        }


        /// <summary>
        /// The getter needs exactly one entry matching the row's command and green offset.
        /// GreenOffsetValueCollection builds a new list on every read, but Single compares values,
        /// not list instances. The setter writes the command before the offset and raises both
        /// green-offset properties.
        /// </summary>
        public ParameterValueDisplayObject SelectedGreenOffset
        {
            get
            {
                ParameterValueDisplayObject selectedGreenOffset = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedGreenOffset = GreenOffsetValueCollection.Single(val => val.DisplayObjectCommand == SelectedPresetAssignmentModelView.AssignmentCommandType && val.DisplayValue == SelectedPresetAssignmentModelView.GreenOffset);
                }
                return selectedGreenOffset;
            }
            set
            {
                if (SelectedPresetAssignmentModelView.GreenOffset != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                        SelectedPresetAssignmentModelView.GreenOffset = value.DisplayValue;
                        RaisePropertyChangedEvent("SelectedGreenOffset");
                        RaisePropertyChangedEvent("SelectedGreenOffsetValue");
                    }
                }
            }
        }

        /// <summary>
        /// Integer form of SelectedGreenOffset. The setter looks up the entry with that display
        /// value and passes it to SelectedGreenOffset, which performs the shared-scene check and
        /// raises both properties.
        /// </summary>
        public int SelectedGreenOffsetValue
        {
            get
            {
                return SelectedGreenOffset.DisplayValue;
            }
            set
            {
                if (SelectedGreenOffsetValue != value)
                {
                    SelectedGreenOffset = GreenOffsetValueCollection.Select(parameterValueDisplayObject => parameterValueDisplayObject).Where(parameterValueDisplayObject => parameterValueDisplayObject.DisplayValue == value).SingleOrDefault();
                }
            }
        }


        /// <summary>
        /// For the two status-intensity-auto GoToLevel commands, the text is the numeric level
        /// formatted as a percentage. For every other command it is the display string of the
        /// matching list entry, so SelectedLevelValue must find a match.
        /// </summary>
        public virtual string CurrentLevelValue
        {
            get
            {
                if (SelectedPresetAssignmentModelView != null)
                {
                    if (SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToLevelWithStatusIntensityAuto
                        || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToLevelWithoutStatusIntensityAuto)
                    {
                        return I18NUtilities.ConvertToPercentString(SelectedLevelValue.DisplayValue, false);
                    }
                }

                return SelectedLevelValue.DisplayString;
            }
            // Handles typed or picked text in steps: strip a trailing percent or kelvin sign;
            // reject values that conflict with the lock; translate the GoToLevel or Highlight text
            // into a number; handle switching into and out of Flash; cut off a fast-CCT suffix for
            // keypad LEDs; then pass the text to the shade or non-shade path. Null input does
            // nothing and raises nothing.
            set
            {
                if (value != null)
                {
                    var displayValue = value;
                    // Localised fast-CCT label, looked up on every call so it follows the current
                    // language.
                    string fastCCT = languageManager.GetString(I18NStringKey.FastCCT);

                    // Only a trailing sign is stripped. For example, '45%' becomes '45' and
                    // '2700K' becomes '2700'; a sign in the middle of the text is left in place.
                    if (displayValue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        displayValue = I18NUtilities.RemovePercentSymbol(displayValue);
                    }
                    else if (displayValue.Trim().EndsWith(I18NUtilities.KelvinSign))
                    {
                        displayValue = I18NUtilities.RemoveKelvinSymbol(displayValue);
                    }

                    if (!SelectedPresetAssignmentModelView.IsLevelValueValidWithLockOption(displayValue, SelectedPresetAssignmentModelView.LockedLevel))
                    {
                        // The security-mode grid rejects such values silently; every other grid
                        // shows the lock message.
                        if (!(this is SecurityModePresetAssignmentGridViewModel))
                        {
                            DisplayInvalidLockUnlockProgrammingMessage();
                        }

                        return;
                    }

                    // The GoToLevel text and the localised Highlight text are both replaced by a
                    // number. Motorized shade groups and GoToGreenTrim, GoToLevelWithOptions or
                    // FlashWithOptions rows get 65280; all other rows get UnaffectedLevelValue
                    // (-1). The shade or non-shade path below then turns that number into a level
                    // and a command.
                    if (displayValue.Trim().Equals(BelridorEnum.GetValueString(AssignmentCommandType.GotoLevel)) ||
                        displayValue.Trim().Equals(languageManager.GetString(I18NStringKey.Highlight)))
                    {
                        if (SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.MotorizedShadeGroup)
                        {
                            displayValue = UNAFFECTED_GREEN_TRIM_VALUE.ToString();
                        }
                        else if (SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToGreenTrim)
                        {
                            displayValue = UNAFFECTED_GREEN_TRIM_VALUE.ToString();
                        }
                        else if (SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GotoLevelWithOptions
                            || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.FlashWithOptions)
                        {
                            displayValue = UNAFFECTED_GOTOLEVELWITHOPTIONS_VALUE.ToString();
                        }
                        else
                        {
                            displayValue = UnaffectedLevelValue.ToString();
                        }

                    }
                    // Choosing the Flash text on a view that allows flash, once the shared-scene
                    // check passes, stores FlashWithOptions at level 100 before the numeric paths
                    // run.
                    if (displayValue.Trim().Equals(BelridorEnum.GetValueString(AssignmentCommandType.Flash)) && IsFlashAvailableForThisView() && IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.FlashWithOptions;
                        SelectedPresetAssignmentModelView.Level = 100;
                    }
                    // Reads CurrentLevelValue again, so it sees any change made just above. When
                    // the row currently shows Flash and the text equals the current numeric level,
                    // the row switches to GoToLevelWithOptions at level 100.
                    if (CurrentLevelValue.Equals(BelridorEnum.GetValueString(AssignmentCommandType.Flash)))
                    {
                        if (displayValue.Equals(SelectedLevelValue.DisplayValue.ToString()) && IsFlashAvailableForThisView() && IsEditingAllowedForSharedScene())
                        {
                            SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GotoLevelWithOptions;
                            SelectedPresetAssignmentModelView.Level = 100;
                        }
                    }

                    // Only for keypad LED rows, and only when the text is not -1: the fast-CCT
                    // label and everything after it are removed. For example, '3000 X' with label
                    // 'X' becomes '3000'.
                    if (displayValue.Contains(fastCCT))
                    {
                        if (displayValue != UnaffectedLevelValue.ToString() && SelectedPresetAssignmentModelView.AssignableObjectType == AssignObjectType.KeypadLED)
                        {
                            displayValue = RemoveDelimiterInString(fastCCT, displayValue);
                        }
                    }

                    bool updateStatusIntensityAsAuto = false;
                    // Shade rows first try an exact match against an entry's display string and
                    // fall back to numeric parsing when none or several entries match. Other rows
                    // are parsed as whole numbers, with the status-intensity flag captured before
                    // the level changes and applied after it.
                    if (ControlTypeExtensionMethods.IsShadeControlType(SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType))
                    {
                        if(!HandleShadePresetAssignnmentLevelExistingValue(displayValue))
                        {
                            HandleShadePresetAssignnmentLevelNewValue(displayValue);
                        }                        
                    }
                    else
                    {
                        updateStatusIntensityAsAuto = CanUpdateStatusIntensityAsAuto();

                        HandleNonShadePresetAssignnmentLevelEditing(displayValue);

                        if (updateStatusIntensityAsAuto)
                        {
                            UpdateStatusIntensityAsAuto();
                        }
                    }
                    RaisePropertyChangedEvent("CurrentLevelValue");
                }
            }
        }

        /// <summary>
        /// Cuts from the first occurrence of the delimiter to the end and trims the rest. With
        /// delimiter 'X', '2700 X cool' gives '2700'. The delimiter must be present, because
        /// IndexOf would return -1; the only caller checks Contains first.
        /// </summary>
        private string RemoveDelimiterInString(string delimiter, string expectedLevelValue)
        {
            int delimiterIndex = expectedLevelValue.IndexOf(delimiter);
            return expectedLevelValue.Remove(delimiterIndex, expectedLevelValue.Length - delimiterIndex).Trim();
        }

        /// <summary>
        /// Flash is offered everywhere except in vacation-mode, load-shed and area-scene
        /// definitions. ResetLevelParameterValueCollection removes the flash entry for area scenes,
        /// vacation mode and dimmer local loads.
        /// </summary>
        private bool IsFlashAvailableForThisView()
        {
            return (SelectedProgramAction != ProgramAction.DefineVacationMode) &&
                   (SelectedProgramAction != ProgramAction.DefineLoadShed) &&
                   (SelectedProgramAction != ProgramAction.DefineAreaScenes);
        }
        /// <summary>
        /// Accepts text such as '45%' or '45'. Only whole numbers from 0 to 90 that differ from the
        /// stored trim are written, and a write also switches the command to GoToGreenTrim. The
        /// synchronous notification at the end refreshes the cell after every non-null input,
        /// including rejected ones such as '95'.
        /// </summary>
        public string CurrentTrimValue
        {
            get
            {
                return SelectedPresetAssignmentModelView.Trim.ToString();
            }
            set
            {
                if (value != null)
                {
                    var displayValue = value;
                    if (displayValue.Trim().Contains(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        displayValue = I18NUtilities.RemoveTrimPercentSymbol(displayValue);
                    }

                    int trimValue;
                    if (Int32.TryParse(displayValue, out trimValue) && trimValue >= MIN_TRIM_VALUE && trimValue <= MAX_TRIM_VALUE && SelectedPresetAssignmentModelView.Trim != trimValue)
                    {
                        if (IsEditingAllowedForSharedScene())
                        {
                            SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GoToGreenTrim;
                            SelectedPresetAssignmentModelView.Trim = trimValue;
                        }
                        else
                        {
                            RaisePropertyChangedEventAsync("CurrentTrimValue", DispatcherPriority.Render);
                        }
                    }
                    RaisePropertyChangedEvent("CurrentTrimValue");
                }
            }
        }

        /// <summary>
        /// Reading this property has side effects. Each read rebuilds the level list for the
        /// selected row and drops both HVAC mode caches, so repeated reads return lists shaped by
        /// the current row, object type and program action.
        /// </summary>
        public virtual List<ParameterValueDisplayObject> LevelParameterValueCollection
        {
            get
            {
                ResetLevelParameterValueCollection();
                return levelParameterValueCollection;
            }
        }

        /// <summary>
        /// Level parameter value collection grouped using 'GroupDisplayString' property of ParameterValueDisplayObject
        /// </summary>
        public virtual ListCollectionView GroupedLevelParameterValueCollection
        {
            get
            {
                // Builds a new grouped view over the row's level list on every read. The second
                // argument joins a fixed prefix with the runtime type name of the concrete grid.
                return new ObservableListCollectionView(SelectedPresetAssignmentModelView.LevelParameterCollection,"PresetAssignmentGridView_"+this.GetType().Name) { GroupDescriptions = { new PropertyGroupDescription("GroupDisplayString") } };
            }
        }

        public List<ParameterValueDisplayObject> TrimParameterValueCollection
        {
            get
            {
                // Rebuilt on every read, so a trim stored on the row that is not among the
                // defaults is added to the list each time.
                ResetTrimParameterValueCollection();
                return trimParameterValueCollection;
            }
        }

        public List<ParameterValueDisplayObject> GreenOffsetValueCollection
        {
            get
            {
                // Always the default list for the HVAC zone's control type with
                // HVACGoToSystemMode, whichever row is selected.
                return AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.HVACGoToSystemMode);
            }
        }

        /// <summary>
        /// The getter finds the entry whose value equals the row's affected-properties enum as an
        /// integer. The setter stores the chosen enum on the row and then passes the same entry
        /// through SelectedLevelValue, so the command and level change, the shared-scene prompt and
        /// the lock check all happen there.
        /// </summary>
        public ParameterValueDisplayObject SelectedVenetianBlindAffectedValue
        {
            get
            {
                if (SelectedPresetAssignmentModelView != null)
                {
                    return SelectedPresetAssignmentModelView.VenetianAffectedParameterCollection.Single(val => val.DisplayValue == (int)SelectedPresetAssignmentModelView.VenetianBlindAffectedValue);
                }
                return null;
            }
            set
            {
                if (SelectedPresetAssignmentModelView != null)
                {
                    SelectedPresetAssignmentModelView.VenetianBlindAffectedValue = (VenetianBlindAffectedProperties)value.DisplayValue;
                    SelectedLevelValue = value;
                }
                RaisePropertyChangedEvent("SelectedVenetianBlindAffectedValue");
            }
        }

        /// <summary>
        /// Set only by UpdateProgrammingModel. A change also raises IsFadeDelayVisible.
        /// </summary>
        public bool IsSingleSceneProgrammingModelTypeSelected
        {
            get
            {
                return isSingleSceneProgrammingModelTypeSelected;
            }
            private set
            {
                if (isSingleSceneProgrammingModelTypeSelected != value)
                {
                    isSingleSceneProgrammingModelTypeSelected = value;
                    RaisePropertyChangedEvent("IsSingleSceneProgrammingModelTypeSelected");
                    RaisePropertyChangedEvent("IsFadeDelayVisible");
                }
            }
        }

        /// <summary>
        /// Hidden for single-scene raise/lower programming models and for GreenMode lighting
        /// control. It is raised again when the programming model changes or when its
        /// LightingControlType changes.
        /// </summary>
        public bool IsFadeAndDelayColumnHidden
        {
            get
            {
                return IsSingleSceneProgrammingModelTypeSelected || (SelectedProgrammingModelView != null && SelectedProgrammingModelView.LightingControlType == LightingControlType.GreenMode);
            }
        }

        /// <summary>
        /// Recorded at the end of OnProgramActionChanged. ResetLevelParameterValueCollection and
        /// IsFlashAvailableForThisView read it to filter the level list, and IsAllOptionsDisplayed
        /// passes it on.
        /// </summary>
        public ProgramAction SelectedProgramAction
        {
            get
            {
                return selectedProgramAction;
            }
            set
            {
                if (selectedProgramAction != value)
                {
                    selectedProgramAction = value;
                    RaisePropertyChangedEvent("SelectedProgramAction");
                }
            }
        }

        /// <summary>
        /// The protected setter moves the Preset listener to the new container and selects that
        /// container's preset. After that, any later change of the container's Preset also reaches
        /// the grid through PresetContainer_PropertyChanged.
        /// </summary>
        public PresetContainerModelView PresetContainerModelView
        {
            get
            {
                return presetContainer;
            }
            protected set
            {
                if (presetContainer != value)
                {
                    if (presetContainer != null)
                    {
                        RemovePropertyChangeListener(presetContainer, PresetContainer_PropertyChanged);
                    }
                    presetContainer = value;
                    if (presetContainer != null)
                    {
                        AddPropertyChangeListener(presetContainer, PresetContainer_PropertyChanged);
                        SelectedPresetModelView = PresetContainerModelView.Preset;
                    }
                    RaisePropertyChangedEvent("PresetContainerModelView");
                }
            }
        }

        /// <summary>
        /// Moves the listener that reacts to AllowDoubleTap and LightingControlType to the new
        /// model, then calls the OnProgrammingModelChanged hook before announcing the change.
        /// </summary>
        public ProgrammingModelView SelectedProgrammingModelView
        {
            get
            {
                return selectedProgrammingModelView;
            }
            private set
            {
                if (selectedProgrammingModelView != value)
                {
                    if (selectedProgrammingModelView != null)
                    {
                        RemovePropertyChangeListener(selectedProgrammingModelView, SelectedProgrammingModelView_PropertyChanged);
                    }
                    selectedProgrammingModelView = value;
                    if (selectedProgrammingModelView != null)
                    {
                        AddPropertyChangeListener(selectedProgrammingModelView, SelectedProgrammingModelView_PropertyChanged);
                    }
                    OnProgrammingModelChanged();
                    RaisePropertyChangedEvent("SelectedProgrammingModelView");
                }
            }
        }

        public bool IsRealTimeModeEnabled
        {
            // False whenever no project is open. It is raised again each time real-time editing
            // mode is entered or exited in the Programming context.
            get { return !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsRealTimeModeEnabled; }
        }

        /// <summary>
        /// Computed once from the HVAC defaults for UpdateHVACData and kept for later reads; each
        /// read returns a new read-only wrapper over the same list.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> HvacScheduleStates
        {
            get
            {
                if (hvacScheduleStates == null)
                {
                    hvacScheduleStates = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.UpdateHVACData));
                }
                return hvacScheduleStates.AsReadOnly();
            }
        }

        /// <summary>
        /// The getter matches on the schedule state alone. The setter proceeds when either the
        /// state or the command differs, but writes only the state.
        /// </summary>
        public ParameterValueDisplayObject HvacScheduleStateValue
        {
            get
            {
                ParameterValueDisplayObject selectedScheduleState = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedScheduleState = HvacScheduleStates.Single(val => val.DisplayValue == (int)SelectedPresetAssignmentModelView.HvacScheduleStateValue);
                }

                return selectedScheduleState;
            }
            set
            {
                if ((int)SelectedPresetAssignmentModelView.HvacScheduleStateValue != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.HvacScheduleStateValue = (HvacScheduleState)value.DisplayValue;

                        RaisePropertyChangedEvent("HvacScheduleStateValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("HvacScheduleStateValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Built on first read from the selected row's zone, and empty when the row is not an HVAC
        /// zone. ResetLevelParameterValueCollection sets it to null, which raises a change whenever
        /// a list was cached, so bound lists re-read it for the new row.
        /// </summary>
        public List<ParameterValueDisplayObject> HvacOperatingModeParameterValueCollection
        {
            get
            {
                if (this.hvacOperatingModeParameterValueCollection == null)
                {
                    this.hvacOperatingModeParameterValueCollection = new List<ParameterValueDisplayObject>();

                    HVACZoneModelView zone = SelectedPresetAssignmentModelView.AssignableObjectModelView as HVACZoneModelView;
                    if (zone != null)
                    {
                        this.hvacOperatingModeParameterValueCollection.AddRange(zone.GetHvacOperatingModeDisplayParameterValues());
                    }
                }
                return hvacOperatingModeParameterValueCollection;
            }
            set
            {
                if (hvacOperatingModeParameterValueCollection != value)
                {
                    hvacOperatingModeParameterValueCollection = value;
                    RaisePropertyChangedEvent("HvacOperatingModeParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// Same pattern as HvacScheduleStateValue. The getter needs exactly one entry in the zone's
        /// operating-mode list equal to the row's mode, and a refused edit is reverted through the
        /// asynchronous notification.
        /// </summary>
        public ParameterValueDisplayObject HvacOperatingModeValue
        {
            get
            {
                ParameterValueDisplayObject selectedOperatingMode = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedOperatingMode = HvacOperatingModeParameterValueCollection.Single(val => val.DisplayValue == (int)this.SelectedPresetAssignmentModelView.HvacOperatingModeValue);
                }

                return selectedOperatingMode;
            }
            set
            {
                if ((int)SelectedPresetAssignmentModelView.HvacOperatingModeValue != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.HvacOperatingModeValue = (HvacOperatingMode)value.DisplayValue;
                        RaisePropertyChangedEvent("HvacOperatingModeValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("HvacOperatingModeValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Built on first read from the zone's fan-speed values; like the operating-mode list, it
        /// is dropped on every level-list reset.
        /// </summary>
        public List<ParameterValueDisplayObject> HvacFanSpeedParameterValueCollection
        {
            get
            {
                if (this.hvacFanSpeedParameterValueCollection == null)
                {
                    this.hvacFanSpeedParameterValueCollection = new List<ParameterValueDisplayObject>();

                    HVACZoneModelView zone = SelectedPresetAssignmentModelView.AssignableObjectModelView as HVACZoneModelView;
                    if (zone != null)
                    {
                        this.hvacFanSpeedParameterValueCollection.AddRange(zone.HvacFanSpeedDisplayParameterValues);
                    }
                }

                return hvacFanSpeedParameterValueCollection;
            }
            set
            {
                if (hvacFanSpeedParameterValueCollection != value)
                {
                    hvacFanSpeedParameterValueCollection = value;
                    RaisePropertyChangedEvent("HvacFanSpeedParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// The getter needs exactly one fan-speed entry equal to the row's value. The setter
        /// proceeds when either the speed or the command differs, but writes only the speed.
        /// </summary>
        public ParameterValueDisplayObject HvacFanSpeedValue
        {
            get
            {
                ParameterValueDisplayObject selectedFanSpeed = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedFanSpeed = HvacFanSpeedParameterValueCollection.Single(val => val.DisplayValue == (int)SelectedPresetAssignmentModelView.HvacFanSpeedValue);
                }

                return selectedFanSpeed;
            }
            set
            {
                if ((int) SelectedPresetAssignmentModelView.HvacFanSpeedValue != value.DisplayValue || SelectedPresetAssignmentModelView.AssignmentCommandType != value.DisplayObjectCommand)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.HvacFanSpeedValue = (HvacFanSpeed) value.DisplayValue;
                        RaisePropertyChangedEvent("HvacFanSpeedValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("HvacFanSpeedValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Switches whether a target setpoint applies. TargetSetPoint and both deltas are raised
        /// after every write, even a refused one, because TargetSetPoint reads as null while this
        /// flag is off.
        /// </summary>
        public bool AdjustTarget
        {
            get
            {
                return selectedPresetAssignmentModelView.AdjustTarget;
            }
            set
            {
                if (selectedPresetAssignmentModelView.AdjustTarget != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        selectedPresetAssignmentModelView.AdjustTarget = value;
                        RaisePropertyChangedEvent("AdjustTarget");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("AdjustTarget", DispatcherPriority.Render);
                    }
                }

                RaisePropertyChangedEvent("TargetSetPoint");
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
            }
        }

        /// <summary>
        /// Reads as null while AdjustTarget is off. A rejected target is rethrown unless the
        /// shared-scene dialog set supressException during this edit.
        /// </summary>
        public int? TargetSetPoint
        {
            get
            {
                int? setPointValue = null;
                if (selectedPresetAssignmentModelView.AdjustTarget)
                {
                    setPointValue = selectedPresetAssignmentModelView.TargetSetPoint;
                }

                return setPointValue;
            }
            set
            {
                if (selectedPresetAssignmentModelView.TargetSetPoint != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        try
                        {
                            selectedPresetAssignmentModelView.TargetSetPoint = value.Value;
                            RaisePropertyChangedEvent("TargetSetPoint");
                        }
                        catch (PreValidationException)
                        {
                            if (!supressException)
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("TargetSetPoint", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the delta pair on or off. Both deltas are raised every time, because their
        /// getters return null while the flag is off.
        /// </summary>
        public bool AdjustDeltaValues
        {
            get
            {
                return selectedPresetAssignmentModelView.AdjustDeltaValues;
            }
            set
            {
                if (selectedPresetAssignmentModelView.AdjustDeltaValues != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        selectedPresetAssignmentModelView.AdjustDeltaValues = value;
                        RaisePropertyChangedEvent("AdjustDeltaValues");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("AdjustDeltaValues", DispatcherPriority.Render);
                    }
                }

                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
            }
        }

        /// <summary>
        /// Both setpoints are raised only when the flag value actually differs, which includes
        /// edits refused by the shared-scene check.
        /// </summary>
        public bool AdjustSetPoints
        {
            get
            {
                return selectedPresetAssignmentModelView.AdjustSetPoints;
            }
            set
            {
                if (selectedPresetAssignmentModelView.AdjustSetPoints != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        selectedPresetAssignmentModelView.AdjustSetPoints = value;
                        RaisePropertyChangedEvent("AdjustSetPoints");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("AdjustSetPoints", DispatcherPriority.Render);
                    }

                    RaisePropertyChangedEvent("HeatSetPointValue");
                    RaisePropertyChangedEvent("CoolSetPointValue");
                }
            }
        }

        /// <summary>
        /// Assignment commands valid for a mechanical load's motor-direction group, computed once
        /// and reused by all later reads.
        /// </summary>
        public ReadOnlyCollection<AssignmentCommandType> MotorStates
        {
            get
            {
                if (motorDirectionStates == null)
                {
                    motorDirectionStates = new List<AssignmentCommandType>(ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandTypeList(ControlType.OpenCloseStop, AssignmentCommandGroup.MotorLimit));
                }
                return motorDirectionStates.AsReadOnly();
            }
        }

        /// <summary>
        /// The getter also stores its result in motorDirectionValue, and Single requires the row's
        /// command to be one of MotorStates. The setter writes the chosen command directly as the
        /// row's assignment command.
        /// </summary>
        public AssignmentCommandType MotorDirectionValue
        {
            get
            {
                if (null != SelectedPresetAssignmentModelView)
                {
                    motorDirectionValue = MotorStates.Single(val => val == SelectedPresetAssignmentModelView.AssignmentCommandType);
                }
                else
                {
                    motorDirectionValue = default(AssignmentCommandType);
                }

                return motorDirectionValue;
            }
            set
            {
                if (SelectedPresetAssignmentModelView.AssignmentCommandType != value)
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        SelectedPresetAssignmentModelView.AssignmentCommandType = value;

                        RaisePropertyChangedEvent("MotorDirectionValue");
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("MotorDirectionValue", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read. Zone rows that are not dimmer local loads get the row's
        /// own locked-level list, unless the zone's load type is a DMX load. Load rows get the
        /// default GoToLevelWithOptions list for their control type. Any other row gets an empty
        /// list.
        /// </summary>
        public virtual List<ParameterValueDisplayObject> LockedLevelParameterValueCollection
        {
            get
            {
                var lockedLevelParameterValueCollection = new List<ParameterValueDisplayObject>();
                if (SelectedPresetAssignmentModelView.AssignableObjectType == AssignObjectType.Zone &&
                    !SelectedPresetAssignmentModelView.IsDimmerLocalLoad)
                {
                    var zoneModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
                    var isDMXLoad = false;
                    if (zoneModelView != null)
                    {
                        isDMXLoad = zoneModelView.LoadType.IsDMXLoad();
                    }
                    if (!isDMXLoad)
                    {
                        lockedLevelParameterValueCollection.AddRange(SelectedPresetAssignmentModelView.LockedLevelParameterValueCollection);
                    }
                }
                else if (SelectedPresetAssignmentModelView.AssignableObjectType == AssignObjectType.Load)
                {
                    lockedLevelParameterValueCollection.AddRange(
                        ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                            SelectedPresetAssignmentModelView.AssignmentControlType,
                            AssignmentCommandType.GotoLevelWithOptions));
                }

                return lockedLevelParameterValueCollection;
            }
        }

        /// <summary>
        /// The getter returns the first entry whose value equals LockedLevel, or null. The setter
        /// applies only to areas and to control types that support locking options. It checks the
        /// current level against the new lock, stores LevelOptions and lets the row adjust its
        /// command. A row that was on plain GoToLevel gets level 65280, which
        /// UpdateAssignmentCommandType also associates with GoToLevelWithOptions.
        /// </summary>
        public virtual ParameterValueDisplayObject SelectedLockedLevelValue
        {
            get
            {
                ParameterValueDisplayObject selectedLockedLevelParameterValueCollection = null;
                if (null != SelectedPresetAssignmentModelView)
                {
                    selectedLockedLevelParameterValueCollection =
                        SelectedPresetAssignmentModelView.LockedLevelParameterValueCollection.FirstOrDefault(
                            i => i.DisplayValue == SelectedPresetAssignmentModelView.LockedLevel);
                }
                return selectedLockedLevelParameterValueCollection;
            }
            set
            {
                AssignableObjectModelViewBase assignableObjModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView;
                if (assignableObjModelView is AreaModelView || assignableObjModelView.ControlType.DoesSupportLockingOptions())
                {
                    if (IsEditingAllowedForSharedScene())
                    {
                        if (!SelectedPresetAssignmentModelView.IsLevelValueValidWithLockOption(SelectedPresetAssignmentModelView.Level.ToString(), value.DisplayValue))
                        {
                            DisplayInvalidLockUnlockProgrammingMessage();
                            return;
                        }

                        // Captured before the command is overwritten below, since that write would
                        // hide whether the row started on plain GoToLevel.
                        bool isPreviousLevel = (SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GotoLevel);

                        //If the command is one of the flash set of commands, we don't want to change the command
                        if (!SelectedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
                        {
                            SelectedPresetAssignmentModelView.AssignmentCommandType = value.DisplayObjectCommand;
                        }

                        SelectedPresetAssignmentModelView.LevelOptions = value.DisplayValue;
                        SelectedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();

                        if (isPreviousLevel)
                        {
                            SelectedPresetAssignmentModelView.Level = UNAFFECTED_BLIND_TILT_VALUE;
                        }
                    }
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    // The level list is raised again only when the lock-options display state has
                    // a value, not when it is null.
                    if (IsAllOptionsDisplayed.HasValue)
                    {
                        RaisePropertyChangedEvent("LevelParameterValueCollection");
                    }
                }
                RaisePropertyChangedEvent("SelectedLockedLevelValue");
            }
        }

        /// <summary>
        /// Keeps lock messages from stacking when the method is re-entered while the first dialog
        /// is still open. It goes back to true once the dialog returns.
        /// </summary>
        bool canDisplayMessage = true;
        private void DisplayInvalidLockUnlockProgrammingMessage()
        {
            if (canDisplayMessage)
            {
                canDisplayMessage = false;
                MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InvalidLockUnlock), null, false);
                canDisplayMessage = true;
            }
        }

        /// <summary>
        /// The getter delegates to CanDisplayLockOptions with the selected row's object, the row
        /// and the program action. The setter writes the flag on the project instance rather than
        /// on this view model, then raises the property.
        /// </summary>
        public virtual bool? IsAllOptionsDisplayed
        {
            get
            {
                return CanDisplayLockOptions(SelectedPresetAssignmentModelView?.AssignableObjectModelView,
                    SelectedPresetAssignmentModelView, SelectedProgramAction);
            }
            set
            {
                ProjectModelView.GetInstance.IsAllOptionsDisplayed = value;
                OnPropertyChanged("IsAllOptionsDisplayed");
            }
        }

        /// <summary>
        /// Base column visibility: the venetian-blind, load-shed and view-privacy columns are
        /// hidden, while the settings and sawdust shade columns are shown. Grids override these per
        /// view, and the shade-related ones are raised again whenever the preset changes.
        /// </summary>
        public virtual bool IsVenetianBlindsShadeColumnHidden
        {
            get { return true; }
        }

        public virtual bool IsLoadShedColumnsHidden
        {
            get { return true; }
        }

        public virtual bool IsNonShadePresetAssignmentRegion
        {
            get { return true; }
        }
        #endregion programming properties

        public virtual bool IsViewPrivacyColumnHidden
        {
            get { return true; }
        }

        public virtual bool IsSettingsShadeColumnHidden
        {
            get { return false; }
        }

        public virtual bool IsSawDustShadeColumnHidden
        {
            get { return false; }
        }

        #endregion Properties

        #region publicMethods

        /// <summary>
        /// Resets the two selection fields directly, without going through their setters, so no
        /// listeners are detached and no selection events are published during initialization.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            selectedPresetModelView = null;
            selectedPresetAssignmentModelView = null;
        }

        #endregion publicMethods

        #region privateMethods
        /// <summary>
        /// Clear-all is the only command with an execute guard. The key-press command expects a
        /// two-item list holding the row and a Key, and the sort command receives the clicked
        /// column's sort arguments.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SettingSelectCommand = new DelegateCommand<object>(SettingSelected);
            DeletePresetAssignmentCommand = new DelegateCommand<object>(DeletePresetAssignment);
            ClearAllPresetAssignmentsCommand = new DelegateCommand<object>(ClearAllPresetAssignments, CanExecuteClearAllPresetAssignments);
            EditPresetSettingInRealModeCommand = new DelegateCommand<List<object>>(EditPresetSettingInRealMode);
            DisplayLevelSettingsWithOptionsCommand = new DelegateCommand<object>(DisplayLevelSettingsWithOptions);
            CustomSortCommand = new DelegateCommand<DataGridCustomSortCellArgs>(CustomSort);
        }
        /// <summary>
        /// In the area-scene, programming and time-clock contexts, the sort applies to the default
        /// view of the mirror collection; in every other context it applies to the default view of
        /// the preset's own collection. Each click builds a new PresetAssignmentGridSort from the
        /// cell arguments and this view model.
        /// </summary>
        protected virtual void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            if (SelectedPresetModelView != null)
            {
                ListCollectionView collectionView;
                if (UIContext == QuantumResiUIContext.AreaScenes || UIContext == UIContext.Programming || UIContext == QuantumResiUIContext.TimeClock)
                {
                    collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(PresetAssignmentModelViewCollection);
                }
                else
                {
                    collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(SelectedPresetModelView.PresetAssignmentModelViewCollection);
                }
                PresetAssignmentGridSort sorter = new PresetAssignmentGridSort(cellArgs,this);
                // Assigning a comparer to CustomSort makes the ListCollectionView re-sort with it,
                // replacing any sort descriptions.
                collectionView.CustomSort = sorter;                
            }
        }

        /// <summary>
        /// Real-time mode changes are filtered to the Programming context. Transfer events are
        /// filtered to the Transfer context and to data that is a TransferState or a list. The
        /// edit-sync start and finish events suspend and resume the mirror's change notifications
        /// as a pair.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnteredOrExitedRealTimeMode,
                (UICommunicationType)QuantumResiUICommunicationType.EnteredRealTimeEditMode,
                (UICommunicationEventArgs args) => args.UIContext == UIContext.Programming);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnteredOrExitedRealTimeMode,
                (UICommunicationType)QuantumResiUICommunicationType.ExitRealTimeEditMode,
                (UICommunicationEventArgs args) => args.UIContext == UIContext.Programming);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferStateEvent,
                (UICommunicationType)QuantumResiUICommunicationType.TransferEvents,
                (UICommunicationEventArgs args) => args.UIContext == UIContext.Transfer
                && (args.Data is TransferState || args.Data is List<Object>));

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionSettingsPopupClosing, 
                (UICommunicationType)QuantumResiUICommunicationType.CloseHyperionSettingsPopup);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAssignableObjectAssignmentFromArea,
                (UICommunicationType)QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObjectInArea);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAssignableObjectAssignment,
                (UICommunicationType)QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObject);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSuspendPresetAssignmentModelViewCollectionChangeNotification, (UICommunicationType)QuantumResiUICommunicationType.AppEditSyncStarted);
            SubscribeToUICommunicationEvent<UICommunicationEvent> (OnResumePresetAssignmentModelViewCollectionChangeNotification, (UICommunicationType)QuantumResiUICommunicationType.AddEditSyncFinished);
        }

        /// <summary>
        /// Reacts only to selections published for this grid's own context. The setter of
        /// SelectedPresetAssignmentModelView publishes rows in the same context; if such an event
        /// reaches this handler, OnUpdateProgrammingDataModelView has no branch for a
        /// PresetAssignmentModelView and ignores it.
        /// </summary>
        protected virtual void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == UIContext)
            {
                OnUpdateProgrammingDataModelView(args);
            }
        }

        /// <summary>
        /// Returns the preset of the first container whose type is a press-on preset, and only when
        /// IsValidPresetAvailable allows it. Since the base hook returns false, the base grid
        /// always gets null here.
        /// </summary>
        protected PresetModelView GetPressPresetModelView()
        {
            if (IsValidPresetAvailable())
            {
                foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType.IsPressOnPreset())
                    {
                        return presetContainerModelView.Preset;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only an explicit No answer returns false; any other result counts as confirmation.
        /// </summary>
        protected bool ConfirmDelete(string confirmDeleteMessage)
        {
            bool returnValue = true;
            if (MessageDialogService.ShowYesNo(confirmDeleteMessage, CustomDialogIcons.Question) == CustomDialogResults.No)
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// True when the current container holds a PressOff or PressandRelease preset; false when
        /// no container is set.
        /// </summary>
        protected bool IsPressOffAction()
        {
            bool isPressOffAction = false;
            if (null != PresetContainerModelView)
            {
                if (PresetContainerModelView.PresetType == PresetType.PressOff || PresetContainerModelView.PresetType == PresetType.PressandRelease)
                {
                    isPressOffAction = true;
                }
            }
            return isPressOffAction;
        }

        /// <summary>
        /// With no container, editing is always allowed without a prompt. For a shared preset, the
        /// tri-state dialog decides. Button1 (change) localises the preset and reselects the same object and
        /// command group in the new preset. Button2 (no, the gray button) switches to shared-scene
        /// editing. Button3 (cancel) refuses the edit. Both Button1 and Button2 set supressException, which the setpoint, delta and target
        /// setters use to swallow validation failures.
        /// </summary>
        protected bool IsEditingAllowedForSharedScene()
        {
            bool retVal = true;
            supressException = false;
            if (null != presetContainer)
            {
                if (!isAlertMessageOpen)
                {
                    isAlertMessageOpen = true;
                    // Non-shared presets need no prompt; only shared presets open the dialog.
                    if (SelectedPresetModelView.IsShared)
                    {
                        var result = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                            VisualIdManager.GetManager().GetString(I18NStringKey.ChangeToLocalScene),
                            VisualIdManager.GetManager().GetString(I18NStringKey.Yes),
                            VisualIdManager.GetManager().GetString(I18NStringKey.Change),
                            VisualIdManager.GetManager().GetString(I18NStringKey.No),
                            VisualIdManager.GetManager().GetString(I18NStringKey.Cancel),
                            CustomDialogIcons.Question);

                        // The object and command group are read before the preset is cleared,
                        // because clearing changes which preset and rows the container holds. The
                        // following line dereferences the preset read back from the container, so
                        // this relies on the container holding a preset again after the null
                        // assignment.
                        if (result == TriStateDialogResult.Button1)
                        {
                            AssignableObjectModelViewBase assignableObject = SelectedPresetAssignmentModelView.AssignableObjectModelView;
                            AssignmentCommandGroup assignmentCommandGroup = SelectedPresetAssignmentModelView.AssignmentCommandGroup;
                            presetContainer.Preset = null;
                            SelectedPresetAssignmentModelView = presetContainer.Preset.GetPresetAssignment(assignableObject, assignmentCommandGroup);
                            supressException = true;
                        }
                        // Publishes a switch of the program action to DefineSharedScene, then asks
                        // the shared-scene view to select this preset. The edit is still allowed
                        // here.
                        if (result == TriStateDialogResult.Button2)
                        {
                            UIEventArgs<ProgramAction> eventArgs = new UIEventArgs<ProgramAction>(UIContext, ProgramAction.DefineSharedScene);
                            EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(eventArgs);
                            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.SharedScene, (UICommunicationType)QuantumResiUICommunicationType.SelectSharedScene, SelectedPresetModelView);
                            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                            supressException = true;
                            retVal = true;
                        }
                        if (result == TriStateDialogResult.Button3)
                        {
                            retVal = false;
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                    // Released only after the dialog has returned and its result has been acted
                    // on, so calls made while the dialog is open take the else branch and are
                    // refused.
                    isAlertMessageOpen = false;
                }
                else
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// On Yes, clears the preset of the press-on container, the same container
        /// GetPressPresetModelView reads, and reports true; on any other answer nothing changes.
        /// </summary>
        protected bool ConfirmToMakePressOnUnique()
        {
            bool retVal = false;
            if (MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.ChangeToUniqueHoldScene), CustomDialogIcons.Question) ==
                CustomDialogResults.Yes)
            {
                GetPressPresetContainerModelView().Preset = null;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Deletes every assignment except load-shed ones, then resets counters on every cached
        /// area. The active zone count is set to the number of descendant dimmed zones, the
        /// fan-load count to 0, and ClearActiveCountForArea is called for each area.
        /// </summary>
        protected void ClearAllNonLoadShedPresetAssignmentforSelectedPreset()
        {
            SelectedPresetModelView.DeleteAllNonLoadShedPresetAssignments();
            foreach (AreaModelView areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)))
            {
                areaModelView.DescendantActiveZoneObjectCount = areaModelView.DescendantDimmedZones.Count;
                areaModelView.DescendantActiveFanLoadZoneObjectCount = 0;
                PresetModelView.ClearActiveCountForArea(areaModelView);
            }
        }

        /// <summary>
        /// Deletes every assignment of the selected preset and then removes group programming
        /// through the factory's manager, when the factory returns one for the current container.
        /// </summary>
        protected void ClearAllPresetAssignmentforSelectedPreset()
        {
            SelectedPresetModelView.DeleteAllPresetAssignments();
            var pairedconfigmgr = GroupProgrammerFactory.Build(PresetContainerModelView);

            pairedconfigmgr?.RemoveGroupProgramming();
        }

        /// <summary>
        /// Returns Int32.MaxValue when the text does not parse. For motorized shade groups other
        /// than 65280, and for control types accepted by IsNonVentianShadeControlType other than
        /// -1, a percentage from 0 to 100 is scaled by 100: '37.5' gives 3750, '150' gives
        /// Int32.MaxValue. Anything else is truncated unchanged: '65280' on a motorized shade group
        /// stays 65280. Parsing uses the current culture.
        /// </summary>
        protected int GetShadeLevelValue(string stringInput)
        {
            int value = Int32.MaxValue;
            double doubleValue;
            if (Double.TryParse(stringInput, out doubleValue))
            {
                if ((SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.MotorizedShadeGroup
                     && (int)doubleValue != UNAFFECTED_BLIND_TILT_VALUE)
                    || (ControlTypeExtensionMethods.IsNonVentianShadeControlType(SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType)
                     && (int)doubleValue != UnaffectedLevelValue))
                {
                    if (doubleValue >= 0 && doubleValue <= 100)
                    {
                        value = (int)(doubleValue * 100);
                    }
                }
                else
                {
                    value = (int)doubleValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Hooks around a preset change. The first runs while the old preset is still selected, the
        /// second after the mirror has been refilled; both do nothing in the base grid.
        /// </summary>
        protected virtual void SelectedPresetModelViewBeforeChanged() { }
        protected virtual void SelectedPresetModelViewChanged() { }
        protected virtual bool IsCurrentViewActive(ProgramAction selectedProgramAction)
        {
            return false;
        }
        protected virtual string GetPresetContainerModelViewDefaultName()
        {
            return PresetContainerModelView.DefaultName;
        }
        protected virtual bool IsDoubleTapAction()
        {
            return false;
        }
        protected virtual bool IsValidPresetAvailable()
        {
            return false;
        }

        protected virtual PresetModelView GetHoldPresetModelView()
        {
            return null;
        }
        protected virtual bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return false;
        }
        /// <summary>
        /// Requires a selected row whose object is not a programmable switch; the window then opens
        /// for that row's assignable object.
        /// </summary>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            return SelectedPresetAssignmentModelView != null && SelectedPresetAssignmentModelView.AssignableObjectModelView.ObjectType
                != Infrastructure.DomainObjectFramework.ObjectType.ProgrammableSwitch;
        }
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            base.OpenWhereProgrammedWindow(SelectedPresetAssignmentModelView.AssignableObjectModelView);
        }


        /// <summary>
        /// Under a programming model, a double-tap or press-off action whose press-on preset is
        /// shared and not empty asks to make it unique, clears on Yes, and skips the usual
        /// confirmation. Otherwise the usual confirmation applies. Under a shared-scene parent, the
        /// preset is cleared only when it is shared and the shared-scene check allows it. Under a
        /// domain parent, it is cleared without any prompt.
        /// </summary>
        protected virtual void ClearAllPresetAssignments(object parameter)
        {
            if (null != SelectedPresetModelView)
            {
                DomainObjectModelViewBase modelViewToDeleteAssignmentFrom = null;
                if (SelectedPresetModelView.ParentModelView is ProgrammingModelView)
                {
                    modelViewToDeleteAssignmentFrom = SelectedPresetModelView.ParentModelView as ProgrammingModelView;
                    if (IsDoubleTapAction() || IsPressOffAction())
                    {
                        PresetModelView pressPresetModelView = GetPressPresetModelView();
                        if (null != pressPresetModelView && pressPresetModelView.IsShared && pressPresetModelView.PresetAssignmentModelViewCollection.Count > 0)
                        {
                            if (ConfirmToMakePressOnUnique())
                            {
                                ClearAllPresetAssignmentforSelectedPreset();
                            }
                            // Set to null whatever the answer, so the general confirmation below
                            // never runs after the make-unique question.
                            modelViewToDeleteAssignmentFrom = null;
                        }
                    }

                }
                else if (SelectedPresetModelView.ParentModelView is ISharedSceneParentModelView)
                {
                    if (SelectedPresetModelView.IsShared && IsEditingAllowedForSharedScene())
                    {
                        ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
                else if (SelectedPresetModelView.ParentModelView is DomainModelView)
                {
                    ClearAllPresetAssignmentforSelectedPreset();
                }

                if (null != modelViewToDeleteAssignmentFrom)
                {
                    string confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmDeleteAllPresetAssignments);
                    if (ConfirmDelete(confirmDeleteMessage))
                    {
                        ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
            }
        }

        /// <summary>
        /// Same search as GetPressPresetModelView, but returns the container itself so that its
        /// Preset can be cleared.
        /// </summary>
        private PresetContainerModelView GetPressPresetContainerModelView()
        {
            if (IsValidPresetAvailable())
            {
                foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType.IsPressOnPreset())
                    {
                        return presetContainerModelView;
                    }
                }
            }
            return null;
        }

        protected virtual void OnProgrammingModelChanged()
        {
        }

        /// <summary>
        /// The single-scene flag is set before the model, so IsFadeAndDelayColumnHidden, raised
        /// afterwards, sees both new values.
        /// </summary>
        private void UpdateProgrammingModel(ProgrammingModelView programmingModel)
        {
            IsSingleSceneProgrammingModelTypeSelected = ProgrammingModelView.IsSingleSceneRaiseLower(programmingModel.ProgrammingModelType);
            SelectedProgrammingModelView = programmingModel;

            RaisePropertyChangedEvent("IsFadeAndDelayColumnHidden");
        }

        /// <summary>
        /// Dispatches on the type of the published data. A preset goes through the overridable
        /// SetPresetOnProgrammingModelChange, a programming model updates the fade and delay state,
        /// and a container becomes the current container. A time-clock event is used only when its
        /// programming model is the normal one. Null data and any other type are ignored.
        /// </summary>
        protected void OnUpdateProgrammingDataModelView(UIEventArgs<object> eventArguments)
        {
            if (eventArguments.Data != null)
            {
                var presetModelView = eventArguments.Data as PresetModelView;
                if (null != presetModelView)
                {
                    SetPresetOnProgrammingModelChange(presetModelView);
                }
                else if (eventArguments.Data is ProgrammingModelView)
                {
                    UpdateProgrammingModel(eventArguments.Data as ProgrammingModelView);
                }
                else if (eventArguments.Data is PresetContainerModelView)
                {
                    PresetContainerModelView = eventArguments.Data as PresetContainerModelView;
                }
                else if (eventArguments.Data is TimeClockEventModelView)
                {
                    TimeClockEventModelView timeClockEvent = eventArguments.Data as TimeClockEventModelView;
                    if (timeClockEvent.IsNormalProgrammingModelSelected())
                    {
                        SelectedProgrammingModelView = timeClockEvent.ProgrammingModelView;
                        // A time-clock event always uses the first preset container of its
                        // programming model.
                        PresetContainerModelView = timeClockEvent.ProgrammingModelView.PresetContainerModelViewCollection[0];
                    }
                }
            }
        }

        /// <summary>
        /// Base behaviour just selects the preset; grids override this to choose a different preset
        /// when the programming model changes.
        /// </summary>
        protected virtual void SetPresetOnProgrammingModelChange(PresetModelView presetModelView)
        {
            SelectedPresetModelView = presetModelView;
        }

        /// <summary>
        /// IsCurrentViewActive is given the new action from the event, before SelectedProgramAction
        /// is updated. When the view becomes active, the preset saved at the start of a transfer is
        /// restored, unless it has been deleted or a preset is already selected, and the grid is
        /// refreshed. The action is recorded in every case.
        /// </summary>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (IsCurrentViewActive(eventArgs.Data))
            {
                if ((selectedPresetModelViewBeforeTransfer != null) && (selectedPresetModelViewBeforeTransfer.IsDeleted) )
                {
                    selectedPresetModelViewBeforeTransfer = null;
                }
                if (selectedPresetModelViewBeforeTransfer != null && SelectedPresetModelView == null)
                {
                    SelectedPresetModelView = selectedPresetModelViewBeforeTransfer;
                    selectedPresetModelViewBeforeTransfer = null;
                }
                RefreshPresetAssignmentGridProgramming();
            }
            SelectedProgramAction = eventArgs.Data;
        }

        /// <summary>
        /// Refreshes the default view of the preset's own collection asynchronously, at DataBind
        /// priority on the UI thread, so sorting and filtering are applied again after the current
        /// work finishes.
        /// </summary>
        private void RefreshPresetAssignmentGridProgramming()
        {
            if (SelectedPresetModelView != null)
            {
                Object presetAssignmentModelViewCollection = SelectedPresetModelView.PresetAssignmentModelViewCollection;
                System.ComponentModel.ICollectionView collectionView = ObservableCollectionViewSource.GetDefaultView(presetAssignmentModelViewCollection);
                RunOnUIThreadAsync(new Action<System.ComponentModel.ICollectionView>(args => args.Refresh()), DispatcherPriority.DataBind, collectionView);
            }
        }

        /// <summary>
        /// After the OnHyperionSettingsPopupClosing event, the grid is refreshed only if it is the
        /// active view for the current program action.
        /// </summary>
        private void OnHyperionSettingsPopupClosing(UIEventArgs args)
        {
            if (IsCurrentViewActive(SelectedProgramAction))
            {
                RefreshPresetAssignmentGridProgramming();
            }
        }

        private void OnAssignableObjectAssignmentFromArea(UIEventArgs args)
        {
            SetFocusOnAddedRow = false;
        }

        private void OnAssignableObjectAssignment(UIEventArgs args)
        {
            SetFocusOnAddedRow = true;
        }
        /// <summary>
        /// Suspends notifications on both the preset's collection and the mirror during an edit
        /// sync; nothing happens unless both exist.
        /// </summary>
        protected void OnSuspendPresetAssignmentModelViewCollectionChangeNotification(UIEventArgs args)
        {
            if (presetAssignmentModelViewCollection != null && SelectedPresetModelView != null && SelectedPresetModelView.PresetAssignmentModelViewCollection != null)
            {
                SelectedPresetModelView.PresetAssignmentModelViewCollection.SuspendCollectionChangeNotification();
                presetAssignmentModelViewCollection.SuspendCollectionChangeNotification();
            }
        }
        /// <summary>
        /// Resumes both collections, then rebuilds the mirror, because changes made while suspended
        /// were not passed on through PresetAssignmentModelView_CollectionChanged.
        /// </summary>
        protected void OnResumePresetAssignmentModelViewCollectionChangeNotification(UIEventArgs args)
        {
            if (presetAssignmentModelViewCollection != null && SelectedPresetModelView != null && SelectedPresetModelView.PresetAssignmentModelViewCollection != null)
            {
                SelectedPresetModelView.PresetAssignmentModelViewCollection.ResumeCollectionChangeNotification();
                presetAssignmentModelViewCollection.ResumeCollectionChangeNotification();
                PopulatePresetAssignmentModelViewCollection();
                RaisePropertyChangedEvent("PresetAssignmentModelViewCollection");
            }
        }

        private void OnEnteredOrExitedRealTimeMode(UIEventArgs eventArgs)
        {
            RaisePropertyChangedEvent("IsRealTimeModeEnabled");
        }

        /// <summary>
        /// The state arrives either directly or as the first item of a list. A cancelled event is
        /// ignored. On Start, the shown preset is saved and cleared, and OnProgramActionChanged
        /// restores it later.
        /// </summary>
        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            if (!args.Cancel)
            {
                TransferState transferState;
                if (args.Data is List<Object>)
                {
                    transferState = (TransferState)((List<Object>)args.Data)[0];
                }
                else
                {
                    transferState = (TransferState)args.Data;
                }
                if (transferState == TransferState.Start)
                {
                    this.selectedPresetModelViewBeforeTransfer = this.SelectedPresetModelView;
                    this.SelectedPresetModelView = null;
                }
            }
        }

        /// <summary>
        /// Rows already using trim, a locked level or any of the four status-intensity commands
        /// keep their command, and only the level changes. Otherwise, sentinel levels choose their
        /// command, and any other level takes the default command for the object's control type;
        /// for example, 50 on a dimmed zone takes that default.
        /// </summary>
        protected virtual void UpdateAssignmentCommandType(int levelValue)
        {
            if (SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToGreenTrim
                || SelectedPresetAssignmentModelView.HasLockedLevel
                || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToLevelWithStatusIntensityAuto
                || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToLevelWithoutStatusIntensityAuto
                || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetLevelAndStatusIntensityAsAuto
                || SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetLevelAndStatusIntensity
                )
            {
                return;
            }

            switch (levelValue)
            {
                case UnaffectedLevelValue:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GotoLevel;
                    break;
                case StopLevelValue:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.StopRunning;
                    break;
                case OpenLevelValue:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Open;
                    break;
                case CloseLevelValue:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Close;
                    break;
                // GetShadeLevelValue returns Int32.MaxValue for unparsable or out-of-range text,
                // but SetLevelForShadePresetAssignment never passes that value on; this case is
                // reached only from the non-shade path.
                case Int32.MaxValue:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.RaiseLower;
                    break;
                // 65280 equals the three UNAFFECTED_* constants.
                case 65280:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GotoLevelWithOptions;
                    break;
                default:
                    SelectedPresetAssignmentModelView.AssignmentCommandType = DefaultAssignableObjectValues.Instance.GetDefaultCommandType(SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType);
                    break;
            }
        }

        /// <summary>
        /// Starts from the row's own level list and reshapes it. Occupancy groups on a
        /// without-evaluate command get matching entries. Areas not programmed for Hyperion lose
        /// lock-option and raise/lower entries and have the open-scene entry moved last. Dimmer
        /// local loads get Highlight as the first entry. In area-scene, vacation and
        /// dimmer-local-load cases the first flash entry is removed.
        /// </summary>
        private void ResetLevelParameterValueCollection()
        {
            AssignableObjectModelViewBase assignableObjectModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView;
            if (assignableObjectModelView != null)
            {
                // Setting the HVAC caches to null forces them to be rebuilt for the newly selected
                // zone the next time they are read.
                HvacOperatingModeParameterValueCollection = null;
                HvacFanSpeedParameterValueCollection = null;
                levelParameterValueCollection = SelectedPresetAssignmentModelView.LevelParameterCollection;

                // Needed because SelectedLevelValue matches on the row's current command; without
                // entries carrying the without-evaluate command, that lookup would find no match.
                if (assignableObjectModelView.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.OccupancyGroup &&
                    SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.OccupyWithoutEvaluate)
                {
                    UpdateOccupancyCollection(AssignmentCommandType.OccupyWithEvaluate, AssignmentCommandType.OccupyWithoutEvaluate);
                }
                else if (assignableObjectModelView.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.OccupancyGroup &&
                    SelectedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.UnoccupyWithoutEvaluate)
                {
                    UpdateOccupancyCollection(AssignmentCommandType.UnoccupyWithEvaluate, AssignmentCommandType.UnoccupyWithoutEvaluate);
                }

                if (assignableObjectModelView.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.Area && !SelectedPresetAssignmentModelView.IsPresetAssignmentProgrammedForHyperion)
                {
                    //Filter out the lockedoption values
                    for (int i = 0; i < levelParameterValueCollection.Count;)
                    {
                        ParameterValueDisplayObject expectedValue = levelParameterValueCollection[i];
                        if (expectedValue.DisplayObjectCommand == AssignmentCommandType.GoToLevelWithLockOptions
                            || expectedValue.DisplayObjectCommand == AssignmentCommandType.RaiseLower)
                        {
                            levelParameterValueCollection.RemoveAt(i);
                        }
                        else
                        {
                            ++i;
                        }
                    }
                    // Single requires exactly one entry with value 0 and the GoToScene command.
                    // Removing it and adding it again moves it to the end of the list.
                    ParameterValueDisplayObject openData = levelParameterValueCollection.Where(p => p.DisplayValue == 0 && p.DisplayObjectCommand == AssignmentCommandType.GotoScene).Single();
                    levelParameterValueCollection.Remove(openData);
                    levelParameterValueCollection.Add(openData);
                }
                else if (SelectedPresetAssignmentModelView.IsDimmerLocalLoad)
                {
                    // The first GoToLevel entry is replaced by a Highlight entry with value -1,
                    // placed at the top of the list.
                    levelParameterValueCollection.Remove(levelParameterValueCollection.First(x => x.DisplayObjectCommand == AssignmentCommandType.GotoLevel));
                    levelParameterValueCollection.Insert(0, new ParameterValueDisplayObject(languageManager.GetString(I18NStringKey.Highlight), UnaffectedLevelValue, AssignmentCommandType.GotoLevel));
                }

                // Only the first flash entry is removed, which matches the views where
                // IsFlashAvailableForThisView also rejects Flash.
                if (SelectedProgramAction == ProgramAction.DefineAreaScenes || SelectedProgramAction == ProgramAction.DefineVacationMode || SelectedPresetAssignmentModelView.IsDimmerLocalLoad)
                {
                    ParameterValueDisplayObject valueDisplayObjectToRemove = levelParameterValueCollection.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());
                    if (valueDisplayObjectToRemove != null)
                    {
                        levelParameterValueCollection.Remove(valueDisplayObjectToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each entry carrying the old command with a copy that keeps its text and value
        /// but carries the new command. The copies are appended at the end, so they follow the
        /// entries that were not changed.
        /// </summary>
        private void UpdateOccupancyCollection(AssignmentCommandType oldAssignmentCommandType, AssignmentCommandType newAssignmentCommandType)
        {
            List<ParameterValueDisplayObject> itemstoBeRemoved = new List<ParameterValueDisplayObject>();
            List<ParameterValueDisplayObject> itemstoBeAdded = new List<ParameterValueDisplayObject>();
            foreach (ParameterValueDisplayObject item in levelParameterValueCollection)
            {
                if (item.DisplayObjectCommand == oldAssignmentCommandType)
                {
                    ParameterValueDisplayObject parameterObject = new ParameterValueDisplayObject(item.DisplayString, item.DisplayValue, newAssignmentCommandType);
                    itemstoBeAdded.Add(parameterObject);
                    itemstoBeRemoved.Add(item);
                }
            }
            // Removal and insertion happen in separate passes because a List cannot be changed
            // while the first loop is enumerating it.
            foreach (ParameterValueDisplayObject item in itemstoBeRemoved)
            {
                levelParameterValueCollection.Remove(item);
            }
            foreach (ParameterValueDisplayObject item in itemstoBeAdded)
            {
                levelParameterValueCollection.Add(item);
            }
        }

        /// <summary>
        /// Only zone rows get a trim list; for any other row the list stays null. The list starts
        /// as the Dimmed zone GoToGreenTrim defaults.
        /// </summary>
        private void ResetTrimParameterValueCollection()
        {
            trimParameterValueCollection = null;
            if (SelectedPresetAssignmentModelView.AssignableObjectModelView is ZoneModelView)
            {
                trimParameterValueCollection = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GoToGreenTrim);
                ParameterValueDisplayObject selectedParameterValue = new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(SelectedPresetAssignmentModelView.Trim), SelectedPresetAssignmentModelView.Trim, SelectedPresetAssignmentModelView.AssignmentCommandType);
                // BinarySearch assumes the defaults are already in the comparer's order. When the
                // current trim, for example 37, is not found, it is added and the list is sorted
                // again, so the cell can show a value that is not among the defaults.
                int position = trimParameterValueCollection.BinarySearch(selectedParameterValue, new ParameterValueDisplayObjectComparer());
                if (position < 0)
                {
                    trimParameterValueCollection.Add(selectedParameterValue);
                    trimParameterValueCollection.Sort(new ParameterValueDisplayObjectComparer());
                }
            }
        }
        #region presetAssignmentLevelUpdation

        /// <summary>
        /// Succeeds only when the typed text equals the display string of exactly one entry; that
        /// entry's value is then applied. int.MinValue marks the no-match case, so the caller falls
        /// back to numeric parsing.
        /// </summary>
        private bool HandleShadePresetAssignnmentLevelExistingValue(string expectedLevelValue)
        {
            int expectedIntegerValue = int.MinValue;
            var expectedDisplayObjectCollection = LevelParameterValueCollection.Where(p => p.DisplayString.Equals(expectedLevelValue));

            if (expectedDisplayObjectCollection.Count() == 1)
            {
                expectedIntegerValue = expectedDisplayObjectCollection.Select(p => p.DisplayValue).Single();
                SetLevelForShadePresetAssignment(expectedIntegerValue);
            }
            
            return expectedIntegerValue != int.MinValue;
        }

        /// <summary>
        /// Parses the text with GetShadeLevelValue. Unparsable or out-of-range text becomes
        /// Int32.MaxValue, which SetLevelForShadePresetAssignment then ignores.
        /// </summary>
        private void HandleShadePresetAssignnmentLevelNewValue(string expectedLevelValue)
        {
            SetLevelForShadePresetAssignment(GetShadeLevelValue(expectedLevelValue));
        }

        /// <summary>
        /// Text that fails validation is dropped silently, and the caller's notification then
        /// restores the cell.
        /// </summary>
        private void HandleNonShadePresetAssignnmentLevelEditing(string expectedLevelValue)
        {
            if (IsLevelValueValid(expectedLevelValue))
            {
                SetLevelForNonShadePresetAssignment(int.Parse(expectedLevelValue));
            }
        }

        /// <summary>
        /// Any whole number is accepted, except that Dimmed and OblaniaLoad rows must be at least
        /// -1. So '-2' is rejected there but accepted for other control types, where it maps to
        /// StopRunning.
        /// </summary>
        private bool IsLevelValueValid(string expectedLevelValue)
        {
            int expectedIntegerValue;
            bool isParsed = int.TryParse(expectedLevelValue, out expectedIntegerValue);

            if (isParsed)
            {
                if (SelectedPresetAssignmentModelView.AssignmentControlType == ControlType.Dimmed ||
                    SelectedPresetAssignmentModelView.AssignmentControlType == ControlType.OblaniaLoad)
                {
                    isParsed = expectedIntegerValue >= -1;
                }
            }

            return isParsed;
        }

        /// <summary>
        /// The command is updated before the level so the row validates the level against its new
        /// command. If validation fails, the command is recomputed from the old level and the old
        /// level is written back.
        /// </summary>
        private void SetLevelForNonShadePresetAssignment(int levelValue)
        {
            if (SelectedPresetAssignmentModelView.Level != levelValue)
            {
                if (IsEditingAllowedForSharedScene())
                {
                    int oldLevelValue = SelectedPresetAssignmentModelView.Level;
                    UpdateAssignmentCommandType(levelValue);
                    try
                    {
                        SelectedPresetAssignmentModelView.Level = levelValue;
                    }
                    catch (PreValidationException)
                    {
                        UpdateAssignmentCommandType(oldLevelValue);
                        SelectedPresetAssignmentModelView.Level = oldLevelValue;
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("CurrentLevelValue", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Ignores Int32.MaxValue, which GetShadeLevelValue returns for unparsable or out-of-range
        /// text. Other values update the command and then the level, once the shared-scene check
        /// passes.
        /// </summary>
        private void SetLevelForShadePresetAssignment(int levelValue)
        {
            if (levelValue != Int32.MaxValue && SelectedPresetAssignmentModelView.Level != levelValue)
            {
                if (IsEditingAllowedForSharedScene())
                {
                    UpdateAssignmentCommandType(levelValue);
                    SelectedPresetAssignmentModelView.Level = levelValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync("CurrentLevelValue", DispatcherPriority.Render);
                }
            }
        }

        #endregion presetAssignmentLevelUpdation

        /// <summary>
        /// Runs only for rows the overridable CanDeletePresetAssignment accepts, which the base
        /// grid never does. The assignment is removed by object and command group, group
        /// programming for that object is removed, and the area counters for the object's category
        /// are reduced by one.
        /// </summary>
        private void DeletePresetAssignment(object parameter)
        {
            PresetAssignmentModelView presetAssignmentModelView = parameter as PresetAssignmentModelView;
            if (null != presetAssignmentModelView && CanDeletePresetAssignment(presetAssignmentModelView))
            {
                if (null != SelectedPresetModelView)
                {
                    if (CheckAndConfirmIfPresetAssignmentCanBeDeleted(presetAssignmentModelView))
                    {
                        AssignableObjectModelViewBase assignableObjectModelView = presetAssignmentModelView.AssignableObjectModelView;
                        SelectedPresetModelView.RemovePresetAssignment(assignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup);
                        var pairedconfigmgr = GroupProgrammerFactory.Build(PresetContainerModelView);

                        pairedconfigmgr?.RemoveGroupProgramming(assignableObjectModelView);
                        // Counter updates depend on the object type. Zone-like objects whose
                        // parent is an area reduce the count for their control type's category,
                        // and plain zones also reduce their zone layer's count. Shades, shade
                        // groups, switches, sensor associations and natural-light optimizers
                        // reduce their own category. Other object types change no counter.
                        switch (assignableObjectModelView.ObjectType)
                        {
                            case Infrastructure.DomainObjectFramework.ObjectType.Zone:
                            case Infrastructure.DomainObjectFramework.ObjectType.TimeClockBaseActionZone:
                            case Infrastructure.DomainObjectFramework.ObjectType.VacationBaseActionZone:
                            case Infrastructure.DomainObjectFramework.ObjectType.EPAssignableObject:
                                AreaModelView parent1 = assignableObjectModelView.ParentModelView as AreaModelView;
                                if (parent1 != null)
                                {
                                    // Each break inside these branches leaves the switch, so
                                    // exactly one category is reduced for a zone-like object.
                                    if (assignableObjectModelView.ControlType == ControlType.Switch || assignableObjectModelView.ControlType == ControlType.PhantomGroup)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.SwitcedOrPhantom);
                                        break;
                                    }
                                    else if (assignableObjectModelView.ControlType == ControlType.FanLoad || assignableObjectModelView.ControlType == ControlType.DCMotorPlaceholder)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.FanOrMotorOrMechanical);
                                        break;
                                    }
                                    else if (assignableObjectModelView.ControlType == ControlType.MechanicalLoad)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.MechanicalLoad);
                                        break;
                                    }
                                    else if (assignableObjectModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.HVACZone);
                                        break;
                                    }
                                    else if (assignableObjectModelView.ControlType == ControlType.OblaniaLoad)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.OblaniaLoad);
                                        break;
                                    }
                                    else if (assignableObjectModelView.ControlType == ControlType.MaximaLoad)
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.MaximaLoad);
                                        break;
                                    }
                                    else
                                    {
                                        parent1.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.Zone);
                                        ZoneModelView zone = assignableObjectModelView as ZoneModelView;
                                        zone.ZoneLayerModelView?.UpdateActiveZoneObjectCount(-1);
                                        break;
                                    }
                                }
                                break;
                            case Infrastructure.DomainObjectFramework.ObjectType.ShadeZone:
                                AreaModelView parent7 = assignableObjectModelView.ParentModelView as AreaModelView;
                                if (parent7 != null)
                                {
                                    parent7.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.Shade);
                                }
                                break;
                            // HVAC zones and BACnet points use their nearest Area ancestor, and
                            // the area decides from the preset, object and command group whether
                            // to reduce its Load count.
                            case Infrastructure.DomainObjectFramework.ObjectType.HVACZone:
                            case Infrastructure.DomainObjectFramework.ObjectType.BACnetEquipmentPoint:
                                AreaModelView parent2 = assignableObjectModelView.GetAncestorObject(
                                    Infrastructure.DomainObjectFramework.ObjectType.Area) as AreaModelView;
                                if (parent2 != null)
                                {

                                    parent2.CheckAndUpdateTheActiveAssignableObjectCount(SelectedPresetModelView, presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup, AssignObjectType.Load, -1);
                                }
                                break;
                            case Infrastructure.DomainObjectFramework.ObjectType.ShadeGroupControllableByRoutineScene:
                                AreaModelView parent3 = assignableObjectModelView.AreaModelView;
                                if (parent3 != null)
                                {
                                    parent3.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.OtherControlPointType);
                                }
                                break;
                            case Infrastructure.DomainObjectFramework.ObjectType.Button:
                                AreaModelView parent5 = assignableObjectModelView as AreaModelView;
                                parent5?.UpdateAssociatedPresetCountForAssociatedAreas(presetAssignmentModelView.AssignmentCommandGroup, -1);
                                break;
                            case Infrastructure.DomainObjectFramework.ObjectType.ProgrammableSwitch:
                                assignableObjectModelView.AreaModelView.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.BallastOrSwitch);
                                break;
                            case Infrastructure.DomainObjectFramework.ObjectType.DeviceAssignableAssociation:
                                (assignableObjectModelView as DeviceSensorAssociationModelView).AssociatedHVACZone
                                    .UpdateTheActiveAssignableObjectCount(-1);
                                break;

                            case Infrastructure.DomainObjectFramework.ObjectType.NaturalLightOptimizer:
                                (assignableObjectModelView as NaturalLightOptimizerModelView).AreaModelView.UpdateTheActiveAssignableObjectCount(-1,
                                    AssignObjectType.NaturalLightOptimizer);
                                break;
                        }
                    }
                }
            }
        }

        protected virtual bool CanExecuteClearAllPresetAssignments(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks in order of precedence. For double-tap or press-off actions whose shared press-on
        /// preset also holds this object and group, only the make-unique question is asked. For a
        /// shared selected preset, only the shared-scene check is used. Otherwise the usual delete
        /// confirmation, with its object-specific text, decides.
        /// </summary>
        protected virtual bool CheckAndConfirmIfPresetAssignmentCanBeDeleted(PresetAssignmentModelView presetAssignmentModelView)
        {
            bool canDelete = true;
            bool alreadyConfirmed = false;

            PresetModelView pressPresetModelView = GetPressPresetModelView();
            if (IsDoubleTapAction() || IsPressOffAction())
            {
                if ((pressPresetModelView != null && pressPresetModelView.IsShared && pressPresetModelView.IsPresetAssignmentExisting(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup)))
                {
                    canDelete = ConfirmToMakePressOnUnique();
                    alreadyConfirmed = true;
                    return canDelete;
                }
            }

            if (SelectedPresetModelView != null && SelectedPresetModelView.IsShared)
            {
                canDelete = IsEditingAllowedForSharedScene();
                alreadyConfirmed = true;
                return canDelete;
            }

            if (!alreadyConfirmed)
            {
                string confirmDeleteMessage = GetConfirmMessage(presetAssignmentModelView);
                canDelete = ConfirmDelete(confirmDeleteMessage);
            }
            return canDelete;
        }

        /// <summary>
        /// Chooses the name shown in the delete confirmation. Buttons, virtual and link devices use
        /// their device type text, and two other device types use fixed localised labels. Other
        /// devices use the object name, astronomic time clocks a localised label, and sensor
        /// associations the sensor's display name. Daylighting groups use their area's name, and
        /// everything else the object's name.
        /// </summary>
        public static string GetConfirmMessage(PresetAssignmentModelView presetAssignmentModelView)
        {
            string confirmDeleteMessage;
            ControlStationDeviceModelView deviceView = presetAssignmentModelView.AssignableObjectModelView as ControlStationDeviceModelView;
            if (deviceView != null)
            {
                switch (deviceView.ControlStationDeviceInfo.DeviceType)
                {
                    case DeviceType.Button:
                    case DeviceType.Virtual:
                    case DeviceType.Link:
                        confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, BelridorEnum.GetValueString(deviceView.ControlStationDeviceInfo.DeviceType));
                        break;
                    case DeviceType.InFloor_Seetouch_Gesture:
                        confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, languageManager.GetString(I18NStringKey.LithePadSeetouchGesture));
                        break;
                    case DeviceType.GrafikEyeQS:
                        confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, languageManager.GetString(I18NStringKey.GrafikEyeQSType));
                        break;
                    default:
                        confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, presetAssignmentModelView.AssignableObjectModelView.AssignableObjectName);
                        break;
                }
            }
            else if (presetAssignmentModelView.AssignableObjectModelView is TimeClockModelView && (presetAssignmentModelView.AssignableObjectModelView as TimeClockModelView).TimeClockType == TimeClockType.Astro)
            {
                confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, languageManager.GetString(I18NStringKey.AstroTimeClock));
            }
            else if (presetAssignmentModelView.AssignableObjectModelView is DeviceSensorAssociationModelView)
            {
                confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, ((presetAssignmentModelView.AssignableObjectModelView as DeviceSensorAssociationModelView).AssociatedSensor as SensorBaseModelView).DisplayName);
            }
            else
            {
                string assignableObjectName = presetAssignmentModelView.AssignableObjectModelView.AssignableObjectName;
                DaylightingGroupModelView daylightingGroupModelView = presetAssignmentModelView.AssignableObjectModelView as DaylightingGroupModelView;

                if (daylightingGroupModelView != null)
                {
                    assignableObjectName = daylightingGroupModelView.AreaModelView.Name;
                }
                confirmDeleteMessage = languageManager.GetString(I18NStringKey.ConfirmPresetAssignmentDelete, assignableObjectName);
            }

            return confirmDeleteMessage;
        }

        /// <summary>
        /// Works only in real-time mode, and accepts a setting only for the control types listed
        /// for it in SelectedEditableSettingList; ColorSwatch and Keypad also require Oblania
        /// availability. A request that does not qualify leaves the current setting unchanged.
        /// </summary>
        private void SettingSelected(object parameter)
        {
            if (IsRealTimeModeEnabled)
            {
                EditableSettingType editableSettingType = (EditableSettingType)parameter;
                switch (editableSettingType)
                {
                    case EditableSettingType.ColorSwatch:
                        if (SelectedPresetAssignmentModelView.AssignmentControlType == ControlType.Oblania)
                        {
                            if (SelectedPresetAssignmentModelView.IsEditableSettingAvailableForOblania(EditableSettingType.ColorSwatch))
                            {
                                SelectedEditableSetting = EditableSettingType.ColorSwatch;
                            }
                        }
                        break;
                    case EditableSettingType.Level:
                        switch (SelectedPresetAssignmentModelView.AssignmentControlType)
                        {
                            case ControlType.Dimmed:
                            case ControlType.EnhancedPEQPetiteZone:
                            case ControlType.Oblania:
                            case ControlType.BACnet:
                            case ControlType.MotorizedDevice:
                            case ControlType.HeatingVentilationAirConditioning:
                                SelectedEditableSetting = EditableSettingType.Level;
                                break;
                        }
                        break;
                    case EditableSettingType.Shade:
                        switch (SelectedPresetAssignmentModelView.AssignmentControlType)
                        {
                            case ControlType.SheerVenetianShade:
                            case ControlType.RollerShade:
                            case ControlType.TriathlonShade:
                            case ControlType.DuetteShade:
                                SelectedEditableSetting = EditableSettingType.Shade;
                                break;
                        }
                        break;
                    case EditableSettingType.Keypad:
                        switch (SelectedPresetAssignmentModelView.AssignmentControlType)
                        {
                            case ControlType.Oblania:
                            case ControlType.BACnet:
                            case ControlType.MotorizedDevice:
                            case ControlType.HeatingVentilationAirConditioning:
                                if (SelectedPresetAssignmentModelView.IsEditableSettingAvailableForOblania(EditableSettingType.Keypad))
                                {
                                    SelectedEditableSetting = EditableSettingType.Keypad;
                                }
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Expects exactly two items, the row and a Key. Comma steps down, period steps up, and any
        /// other key or malformed list is ignored. The row stepped is the one passed in, which need
        /// not be the selected row.
        /// </summary>
        private void EditPresetSettingInRealMode(List<object> keyPressCommandParameters)
        {
            if (keyPressCommandParameters != null && keyPressCommandParameters.Count == 2)
            {
                PresetAssignmentModelView parameterPresetAssignment = keyPressCommandParameters[0] as PresetAssignmentModelView;
                var parameterKey = keyPressCommandParameters[1] is Key ? (Key)keyPressCommandParameters[1] : Key.None;
                if (parameterPresetAssignment != null)
                {
                    switch (parameterKey)
                    {
                        case Key.OemComma:
                            DecreasePresetAssignmentEditableSettingValueInRealTime(parameterPresetAssignment);
                            break;
                        case Key.OemPeriod:
                            IncreasePresetAssignmentEditableSettingValueInRealTime(parameterPresetAssignment);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Lifted negation of a nullable bool: true becomes false and false becomes true, while
        /// null stays null and is written back as null.
        /// </summary>
        private void DisplayLevelSettingsWithOptions(object parameter)
        {
            IsAllOptionsDisplayed = !IsAllOptionsDisplayed;
        }

        /// <summary>
        /// Each command type steps only the value that fits the chosen setting, and returns as soon
        /// as a step is made. The shared-scene check usually runs after the cheaper range checks,
        /// so the dialog appears only when a step would actually happen.
        /// </summary>
        private void DecreasePresetAssignmentEditableSettingValueInRealTime(PresetAssignmentModelView parameterPresetAssignment)
        {
            int previousScene;
            switch (parameterPresetAssignment.AssignmentCommandType)
            {
                case AssignmentCommandType.SetLevel:
                case AssignmentCommandType.GoToGreenTrim:
                    // Steps the level down by one while it is above 0. The 65280 sentinel is never
                    // stepped, so an unaffected level stays unaffected.
                    if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level > 0 && parameterPresetAssignment.Level != UNAFFECTED_BLIND_TILT_VALUE && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level--;
                        return;
                    }
                    break;
                case AssignmentCommandType.SetStatusIntensity:
                    if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level > 0 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level--;
                        return;
                    }
                    break;
                case AssignmentCommandType.SetLevelAndStatusIntensity:
                    if (IsEditingAllowedForSharedScene())
                    {
                        if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level > 0)
                        {
                            parameterPresetAssignment.Level--;
                            return;
                        }
                        else if (selectedEditableSetting == EditableSettingType.ColorSwatch && !parameterPresetAssignment.IsAutoVibrancyOn && parameterPresetAssignment.Vibrancy > 0)
                        {
                            parameterPresetAssignment.Vibrancy--;
                            return;
                        }
                        else if (selectedEditableSetting == EditableSettingType.Keypad)
                        {
                            // Rows holding a colour swatch cycle through the templates in the
                            // comparer's order; other rows step CCT instead. Int32.MinValue in
                            // either field means that field is not stepped.
                            if (parameterPresetAssignment.ColorSwatchTemplateID != Int32.MinValue)
                            {
                                List<ColorSwatchTemplate> orderedColorSwatchTemplates = Project.Fetch().ObservableColorSwatchTemplates.OrderBy(cst => cst, new ColorSwatchTemplateComparer()).ToList();
                                if (orderedColorSwatchTemplates.Count > 1)
                                {
                                    int index = orderedColorSwatchTemplates.FindIndex(cst => cst.Id == parameterPresetAssignment.ColorSwatchTemplateID);
                                    // Moving down from the first template wraps to the last; with
                                    // four templates, index 0 goes to index 3 and index 2 to index
                                    // 1. A template that is not found also goes to the last.
                                    parameterPresetAssignment.ColorSwatchTemplateID = (int)(index > 0 ? orderedColorSwatchTemplates.ElementAt(index - 1).Id : orderedColorSwatchTemplates.Last().Id);
                                    return;
                                }
                            }
                            else
                            {
                                // Steps CCT down by 10 only from 1410 upward, so 1410 becomes
                                // 1400, while 1405 stays where it is.
                                if (parameterPresetAssignment.CCTValue != Int32.MinValue && parameterPresetAssignment.CCTValue >= 1410)
                                {
                                    parameterPresetAssignment.CCTValue -= CCT_CHANGE_VALUE;
                                    return;
                                }
                            }
                        }
                    }
                    break;
                case AssignmentCommandType.SetLevelAndStatusIntensityAsAuto:
                    if (IsEditingAllowedForSharedScene() && selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.IsLevelPropertyApplicable() && parameterPresetAssignment.Level > 0)
                    {
                        parameterPresetAssignment.Level--;
                        return;
                    }
                    break;
                // SwitchOnOff has no steps: comma sets 0 and period sets 100.
                case AssignmentCommandType.SwitchOnOff:
                    if (selectedEditableSetting == EditableSettingType.Level && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level = 0;
                        return;
                    }
                    break;
                // Shade levels are stored at 100 units per percent, following GetShadeLevelValue's
                // scaling, so one key press moves the shade by one percent.
                case AssignmentCommandType.Raise:
                    if (selectedEditableSetting == EditableSettingType.Shade && parameterPresetAssignment.Level > 0 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level -= 100;
                        return;
                    }
                    break;
                case AssignmentCommandType.GoToLevelAndTilt:
                    if (selectedEditableSetting == EditableSettingType.Shade && parameterPresetAssignment.BlindsTilt > 0 && parameterPresetAssignment.BlindsTilt != UNAFFECTED_BLIND_TILT_VALUE && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.BlindsTilt -= 100;
                        return;
                    }
                    break;
                // Shade groups skip to the nearest lower scene value that has an entry with the
                // row's command, stopping at 0. For example, from level 5 with entries 0, 1, 2 and
                // 5, the loop checks 4 and 3 and lands on 2. Areas step down only when the scene
                // directly below exists.
                case AssignmentCommandType.GotoScene:
                    {
                        previousScene = parameterPresetAssignment.Level - 1;
                        if (selectedEditableSetting == EditableSettingType.Shade &&
                           parameterPresetAssignment.AssignableObjectModelView is ShadeGroupModelView)
                        {
                            if (parameterPresetAssignment.Level > 0 && IsEditingAllowedForSharedScene())
                            {
                                if (parameterPresetAssignment.LevelParameterCollection.Any(p => p.DisplayValue == previousScene && p.DisplayObjectCommand == parameterPresetAssignment.AssignmentCommandType))
                                {
                                    parameterPresetAssignment.Level--;
                                    return;
                                }
                                while (previousScene > 0 && !parameterPresetAssignment.LevelParameterCollection.Any(p => p.DisplayValue == previousScene && p.DisplayObjectCommand == parameterPresetAssignment.AssignmentCommandType))
                                {
                                    previousScene--;
                                }
                                parameterPresetAssignment.Level = previousScene;
                                return;
                            }
                        }
                        else if (selectedEditableSetting == EditableSettingType.Level
                              && parameterPresetAssignment.AssignableObjectModelView is AreaModelView
                              && parameterPresetAssignment.LevelParameterCollection.Any(p => p.DisplayValue == previousScene && p.DisplayObjectCommand == parameterPresetAssignment.AssignmentCommandType))
                        {
                            if (IsEditingAllowedForSharedScene())
                            {
                                parameterPresetAssignment.Level--;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirror of the decrease handler with upper limits: 100 for levels and vibrancy, 10000
        /// (100 percent under the ×100 scaling) for shades and tilt, 255 for status intensity, 30
        /// for shade-group scenes, and 9990 as the last CCT value that may still be raised.
        /// </summary>
        private void IncreasePresetAssignmentEditableSettingValueInRealTime(PresetAssignmentModelView parameterPresetAssignment)
        {
            int nextScene;
            switch (parameterPresetAssignment.AssignmentCommandType)
            {
                case AssignmentCommandType.SetLevel:
                case AssignmentCommandType.GoToGreenTrim:
                    if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level < 100 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level++;
                        return;
                    }
                    break;
                case AssignmentCommandType.SwitchOnOff:
                    if (selectedEditableSetting == EditableSettingType.Level && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level = 100;
                        return;
                    }
                    break;
                case AssignmentCommandType.Raise:
                    if (selectedEditableSetting == EditableSettingType.Shade && parameterPresetAssignment.Level < 10000 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level += 100;
                        return;
                    }
                    break;
                case AssignmentCommandType.GoToLevelAndTilt:
                    if (selectedEditableSetting == EditableSettingType.Shade && parameterPresetAssignment.BlindsTilt < 10000 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.BlindsTilt += 100;
                        return;
                    }
                    break;
                case AssignmentCommandType.SetStatusIntensity:
                    if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level < 255 && IsEditingAllowedForSharedScene())
                    {
                        parameterPresetAssignment.Level++;
                        return;
                    }
                    break;
                case AssignmentCommandType.SetLevelAndStatusIntensity:
                    if (IsEditingAllowedForSharedScene())
                    {
                        if (selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.Level < 100)
                        {
                            parameterPresetAssignment.Level++;
                            return;
                        }
                        else if (selectedEditableSetting == EditableSettingType.ColorSwatch && !parameterPresetAssignment.IsAutoVibrancyOn && parameterPresetAssignment.Vibrancy < 100)
                        {
                            parameterPresetAssignment.Vibrancy++;
                            return;
                        }
                        else if (selectedEditableSetting == EditableSettingType.Keypad)
                        {
                            if (parameterPresetAssignment.ColorSwatchTemplateID != Int32.MinValue)
                            {
                                List<ColorSwatchTemplate> orderedColorSwatchTemplates = Project.Fetch().ObservableColorSwatchTemplates.OrderBy(cst => cst, new ColorSwatchTemplateComparer()).ToList();
                                if (orderedColorSwatchTemplates.Count > 1)
                                {
                                    // The index wraps with the modulo: with four templates, index
                                    // 3 goes to 0. A template that is not found gives (-1 + 1) % 4
                                    // = 0, the first template.
                                    int index = (orderedColorSwatchTemplates.FindIndex(cst => cst.Id == parameterPresetAssignment.ColorSwatchTemplateID) + 1) % orderedColorSwatchTemplates.Count();
                                    parameterPresetAssignment.ColorSwatchTemplateID = (int)orderedColorSwatchTemplates.ElementAt(index).Id;
                                    return;
                                }
                            }
                            else
                            {
                                // Steps CCT up by 10 only up to 9990, so 9990 becomes 10000 and
                                // nothing higher is reached.
                                if (parameterPresetAssignment.CCTValue != Int32.MinValue && parameterPresetAssignment.CCTValue <= 9990)
                                {
                                    parameterPresetAssignment.CCTValue += CCT_CHANGE_VALUE;
                                    return;
                                }
                            }
                        }
                    }
                    break;
                case AssignmentCommandType.SetLevelAndStatusIntensityAsAuto:
                    if (IsEditingAllowedForSharedScene() && selectedEditableSetting == EditableSettingType.Level && parameterPresetAssignment.IsLevelPropertyApplicable() && parameterPresetAssignment.Level < 100)
                    {
                        parameterPresetAssignment.Level++;
                        return;
                    }
                    break;
                case AssignmentCommandType.GotoScene:
                    {
                        // Shade groups below 30 move to the next scene value if any entry has it,
                        // and otherwise jump straight to 30; for example, from 7 with no entry for
                        // 8 the level becomes 30. Areas step up only when the next scene exists.
                        nextScene = parameterPresetAssignment.Level + 1;
                        if (selectedEditableSetting == EditableSettingType.Shade &&
                           parameterPresetAssignment.AssignableObjectModelView is ShadeGroupModelView)
                        {
                            if (parameterPresetAssignment.Level < 30 && IsEditingAllowedForSharedScene())
                            {
                                if (parameterPresetAssignment.LevelParameterCollection.Any(p => p.DisplayValue == nextScene))
                                {
                                    parameterPresetAssignment.Level++;
                                    return;
                                }
                                parameterPresetAssignment.Level = 30;
                                return;
                            }
                        }
                        else if (selectedEditableSetting == EditableSettingType.Level
                              && parameterPresetAssignment.AssignableObjectModelView is AreaModelView
                              && parameterPresetAssignment.LevelParameterCollection.Any(p => p.DisplayValue == nextScene))
                        {
                            if (IsEditingAllowedForSharedScene())
                            {
                                parameterPresetAssignment.Level++;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Keeps the grid on the container's current preset when the container replaces it, for
        /// example after the shared-scene dialog localises it.
        /// </summary>
        private void PresetContainer_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "Preset")
            {
                SelectedPresetModelView = PresetContainerModelView.Preset;
            }
        }

        /// <summary>
        /// A change of AllowDoubleTap selects the current container's preset again, and a change of
        /// LightingControlType refreshes whether the fade and delay columns are hidden.
        /// </summary>
        private void SelectedProgrammingModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "AllowDoubleTap":
                    if (PresetContainerModelView != null)
                    {
                        SelectedPresetModelView = PresetContainerModelView.Preset;
                    }
                    break;
                case "LightingControlType":
                    OnPropertyChanged("IsFadeAndDelayColumnHidden");
                    break;
            }
        }

        /// <summary>
        /// Changes to the row's colour-related properties can change whether the chosen setting is
        /// available, so the error flag is raised again.
        /// </summary>
        private void SelectedPresetAssignmentModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "CIE1931X":
                case "CCTValue":
                case "ColorSwatchTemplateID":
                case "WarmDimCurveId":
                    RaisePropertyChangedEvent("ShowEditableSettingErrorMessage");
                    break;
            }
        }

        /// <summary>
        /// Lighting, BACnet, motorized and HVAC rows default to Level, and the four shade types
        /// default to Shade. Other control types, or a null row, keep the current setting.
        /// </summary>
        private void UpdateDefaultEditableSetting(PresetAssignmentModelView presetAssignment)
        {
            if (null != presetAssignment)
            {
                switch (presetAssignment.AssignmentControlType)
                {
                    case ControlType.Dimmed:
                    case ControlType.EnhancedPEQPetiteZone:
                    case ControlType.Oblania:
                    case ControlType.BACnet:
                    case ControlType.MotorizedDevice:
                    case ControlType.HeatingVentilationAirConditioning:
                        SelectedEditableSetting = EditableSettingType.Level;
                        break;
                    case ControlType.SheerVenetianShade:
                    case ControlType.RollerShade:
                    case ControlType.DuetteShade:
                    case ControlType.TriathlonShade:
                        SelectedEditableSetting = EditableSettingType.Shade;
                        break;
                }
            }
        }

        #endregion privateMethods
    }
}
