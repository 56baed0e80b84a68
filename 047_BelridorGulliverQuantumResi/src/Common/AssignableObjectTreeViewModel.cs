/*
 * Backs a tree-based assignment screen: it tracks which scene (preset) of which programming model
 * is being edited, which kind of assignable object the tree shows, and per-item settings such as
 * delay, hold time and double-tap. Selection flows downward. Setting PresetContainerModelView sets
 * SelectedPresetModelView, which then sets SelectedProgrammingModelView from the preset's parent
 * or from the container. Each setter detaches its listener from the old object before attaching to
 * the new one, raises the properties that depend on it, and publishes selection events through
 * EventMessenger. SelectedAssignObjectType swaps AssignObjectTypeHandler, and the fade and delay
 * flags and the DelayValue setter all go through that handler. Setters that can refuse a value
 * re-raise their property asynchronously without storing it, so the bound control reads the
 * unchanged model value back.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using MessageBoxImage = System.Windows.MessageBoxImage;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Upper bound of the dimmed-level scale; DMX colour levels use the wider 0..255 byte range
        /// defined next.
        /// </summary>
        protected const int MAX_DIMMED_LEVEL_VALUE = 100;
        protected const int MAX_DMX_COLOR_LEVEL_VALUE = 255;
        /// <summary>
        /// Marks a level the scene leaves unaffected. Because -1 lies below both level ranges
        /// above, it can never be mistaken for a real dimmed or colour level.
        /// </summary>
        protected const int UNAFFECTED_LEVEL_VALUE = -1;

        /// <summary>
        /// The widest list of assignable object types, including None, the single-scene light
        /// toggles, Group and CircadianRhythmGroupSceneOverride. It is protected so derived views
        /// can offer it as their type list.
        /// </summary>
        protected static readonly ReferenceInfo.AssignObjectType[] ALL_ASSIGNABLE_OBJECT_TYPES =
        {
            ReferenceInfo.AssignObjectType.None,
            ReferenceInfo.AssignObjectType.Switched,
            ReferenceInfo.AssignObjectType.ForwardReverseLight,
            ReferenceInfo.AssignObjectType.Blind,
            ReferenceInfo.AssignObjectType.RoomSystemAudio,
            ReferenceInfo.AssignObjectType.RoomSystemVideo,
            ReferenceInfo.AssignObjectType.Shade,
            ReferenceInfo.AssignObjectType.WirelessShade,
            ReferenceInfo.AssignObjectType.MotorDirectionState,
            ReferenceInfo.AssignObjectType.SingleSceneUpLightToggle,
            ReferenceInfo.AssignObjectType.SingleSceneDownLightToggle,
            ReferenceInfo.AssignObjectType.Zone,
            ReferenceInfo.AssignObjectType.Group,
            ReferenceInfo.AssignObjectType.ConditionalZone,
            ReferenceInfo.AssignObjectType.ReferencedArea,
            ReferenceInfo.AssignObjectType.CircadianRhythmGroupSceneOverride 
        };

        /// <summary>
        /// Compared with the full list, this drops both single-scene light toggles, Group and
        /// CircadianRhythmGroupSceneOverride; everything else keeps the same order.
        /// </summary>
        protected static readonly ReferenceInfo.AssignObjectType[] SINGLE_SCENE_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES =
        {
            ReferenceInfo.AssignObjectType.None,
            ReferenceInfo.AssignObjectType.Switched,
            ReferenceInfo.AssignObjectType.ForwardReverseLight,
            ReferenceInfo.AssignObjectType.Blind,
            ReferenceInfo.AssignObjectType.RoomSystemAudio,
            ReferenceInfo.AssignObjectType.RoomSystemVideo,
            ReferenceInfo.AssignObjectType.Shade,
            ReferenceInfo.AssignObjectType.WirelessShade,
            ReferenceInfo.AssignObjectType.MotorDirectionState,
            ReferenceInfo.AssignObjectType.Zone,
            ReferenceInfo.AssignObjectType.ConditionalZone,
            ReferenceInfo.AssignObjectType.ReferencedArea
        };

        /// <summary>
        /// This list is not a subset of the two above. It has no None and no Blind, but it keeps
        /// both single-scene toggles and adds Preset.
        /// </summary>
        private static readonly ReferenceInfo.AssignObjectType[] JOG_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES =
         {
            ReferenceInfo.AssignObjectType.Switched,
            ReferenceInfo.AssignObjectType.ForwardReverseLight,
            ReferenceInfo.AssignObjectType.RoomSystemAudio,
            ReferenceInfo.AssignObjectType.RoomSystemVideo,
            ReferenceInfo.AssignObjectType.Shade,
            ReferenceInfo.AssignObjectType.WirelessShade,
            ReferenceInfo.AssignObjectType.MotorDirectionState,
            ReferenceInfo.AssignObjectType.Zone,
            ReferenceInfo.AssignObjectType.ConditionalZone,
            ReferenceInfo.AssignObjectType.ReferencedArea,
            ReferenceInfo.AssignObjectType.SingleSceneUpLightToggle,
            ReferenceInfo.AssignObjectType.SingleSceneDownLightToggle,
            ReferenceInfo.AssignObjectType.Preset
        };

        /// <summary>
        /// For shade toggling: no ForwardReverseLight and no single-scene toggles, but it adds
        /// Preset and BlindGroup. Its order also differs from the other arrays: Zone comes before
        /// MotorDirectionState, and RoomSystemVideo sits near the end.
        /// </summary>
        private static readonly ReferenceInfo.AssignObjectType[] ShadeToggleAssignableObjectList = 
        {
            ReferenceInfo.AssignObjectType.None,
            ReferenceInfo.AssignObjectType.Switched,
            ReferenceInfo.AssignObjectType.Blind,
            ReferenceInfo.AssignObjectType.RoomSystemAudio,
            ReferenceInfo.AssignObjectType.Shade,
            ReferenceInfo.AssignObjectType.WirelessShade,
            ReferenceInfo.AssignObjectType.Zone,
            ReferenceInfo.AssignObjectType.MotorDirectionState,
            ReferenceInfo.AssignObjectType.ConditionalZone,
            ReferenceInfo.AssignObjectType.ReferencedArea,
            ReferenceInfo.AssignObjectType.Preset,
            ReferenceInfo.AssignObjectType.RoomSystemVideo,
            ReferenceInfo.AssignObjectType.BlindGroup
        };
        
        protected bool isCurrentAreaSelected;
        private PresetModelView selectedPresetModelView;
        /// <summary>
        /// Backing field for SelectedAssignObjectType. PublishSelectionEvents reads it directly
        /// when it re-publishes the selected type.
        /// </summary>
        private ReferenceInfo.AssignObjectType selectedAssignObjectType;
        private AreaFilterType selectedFilterType;
        private AreaModelView areaModelView;
        private ObservableCollection<ReferenceInfo.ParameterValueDisplayObject>
            levelParameterValueCollection;
        private ListCollectionView groupedLevelParameterValueCollection;
        private List<ReferenceInfo.ParameterValueDisplayObject> colorTempParameterValueCollection;
        private List<ReferenceInfo.ParameterValueDisplayObject> colorLevelParameterValueCollection;
        private ICollection<ReferenceInfo.ParameterValueDisplayObject> switchedLevelParameterValueCollection;
        private ReferenceInfo.ParameterValueDisplayObject hvacScheduleStateValue;
        private bool? adjustSetpoints;
        private ReferenceInfo.AssignmentCommandType motorDirectionValue;

        #region Commands

        /// <summary>
        /// Command properties have private setters, so they are assigned only inside this class.
        /// </summary>
        public ICommand ExpandAllCommand {
            get;
			private set;
		}

        public ICommand CollapseAllCommand {
            get; private set;
        }

        public ICommand AddRemovePresetAssignmentCommand {
            get;
            private set;
        }

        public ICommand AddUnoccupiedLevelPresetAssignmentCommand {
            get;
            private set;
        }

        public ICommand AddOccupiedLevelPresetAssignmentCommand {
            get;
            private set;
        }

        public ICommand ShareSceneCommand {
            get;
	        private set;
		}

        public ICommand CopyPressOnPresetAssignmentsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Its can-execute state is re-queried whenever PresetContainerModelView or AllowDoubleTap
        /// changes.
        /// </summary>
        public ICommand CopyPresetCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Re-queried together with CopyPresetCommand, because both depend on the current preset
        /// container.
        /// </summary>
        public ICommand PastePresetCommand
        {
            get;
            private set;
        }

        public ICommand ViewEditIntegrationCommandSetsCommand
        {
            get;
            private set;
        }

        public ICommand DisplayLevelSettingsWithOptionsCommand
        {
            get;
            private set;
        }

        #endregion
        
        /// <summary>
        /// Gives ObjectType.None when no tree node is selected, so bindings never need to handle a
        /// null node.
        /// </summary>
        public ObjectType SelectedAssignableObjectObjectType
        {
            get
            {
                ObjectType objectType = ObjectType.None;
                if (SelectedNode != null)
                {
                    objectType = SelectedNode.ObjectType;
                }
                return objectType;
            }
        }

        private ProgramAction selectedProgramAction;

        /// <summary>
        /// The SelectedKeyPadAction setter reads this value. When it is DefineSequences, presets
        /// that contain shade or single-scene toggle assignments are refused.
        /// </summary>
        public ProgramAction SelectedProgramAction
        {
            get
            {
                return selectedProgramAction;
            }
            set
            {
                // Notifies only on a real change, so assigning the same action again triggers no
                // rebinding.
                if (selectedProgramAction != value)
                {
                    selectedProgramAction = value;
                    RaisePropertyChangedEvent("SelectedProgramAction");
                }
            }
        }

        /// <summary>
        /// True only when all of these hold: the product type allows unaffected-level programming
        /// on security inputs, a programming model is selected, and that model's parent is a
        /// contact-closure input flagged IsSecurityCCI. The SelectedProgrammingModelView setter
        /// re-raises it.
        /// </summary>
        public bool AllowSecurityProgrammingOnSecurityInput
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.CanAllowProgrammingWithUnaffectedLevelOptionOnSecurityInput()
                         && SelectedProgrammingModelView != null
                         && SelectedProgrammingModelView.ParentModelView is ContactClosureInputSensorConnectionModelView
                         && (SelectedProgrammingModelView.ParentModelView as ContactClosureInputSensorConnectionModelView).IsSecurityCCI;
            }
        }

        /// <summary>
        /// Answered by the current AssignObjectTypeHandler, so the result follows whatever type
        /// SelectedAssignObjectType last chose.
        /// </summary>
        public bool IsFadeEnabledForAssignableItem
        {
            get
            {
                return AssignObjectTypeHandler.IsFadeEnabledForAssignObjectType;
            }
        }

        /// <summary>
        /// Like the fade flag, this comes from the handler for the current assignable object type.
        /// </summary>
        public bool IsDelayEnabledForAssignableItem
        {
            get
            {
                return AssignObjectTypeHandler.IsDelayEnabledForAssignableObjectType;
            }
        }

        private bool isSingleSceneProgrammingModelTypeSelected;

        /// <summary>
        /// The setter is private and notifies only on change, so only this class can switch
        /// single-scene mode.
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
                }
            }
        }

        private PresetContainerModelView presetContainerModelView;

        /// <summary>
        /// Tracks the container of the preset being edited. SelectedKeyPadAction has no field of
        /// its own and reads the container's Preset.
        /// </summary>
        public PresetContainerModelView PresetContainerModelView
        {
            get
            {
                return presetContainerModelView;
            }
            protected set
            {
                if (presetContainerModelView != value)
                {
                    // The listener comes off the old container before the field is replaced.
                    // Otherwise both the old and the new container would feed
                    // presetContainerModelView_PropertyChanged.
                    if (presetContainerModelView != null)
                    {
                        RemovePropertyChangeListener(presetContainerModelView, presetContainerModelView_PropertyChanged);
                    }
                    presetContainerModelView = value;
                    if (presetContainerModelView != null)
                    {
                        AddPropertyChangeListener(presetContainerModelView, presetContainerModelView_PropertyChanged);
                        // This assignment cascades: SelectedPresetModelView rewires its collection
                        // listener, publishes selection events while the view is active, and sets
                        // SelectedProgrammingModelView from the preset.
                        SelectedPresetModelView = presetContainerModelView.Preset;
                    }
                    else
                    {
                        // Clearing the container also clears the selected preset, so no stale
                        // preset stays selected.
                        SelectedPresetModelView = null;
                    }
                    RaisePropertyChangedEvent("PresetContainerModelView");
                    // Re-raised because the SelectedKeyPadAction getter derives from the container
                    // just replaced.
                    RaisePropertyChangedEvent("SelectedKeyPadAction");
                    RaiseCanExecuteChanged(PastePresetCommand);
                    RaiseCanExecuteChanged(CopyPresetCommand);
                }
            }
        }

        private ProgrammingModelView selectedProgrammingModelView;

        private bool useSharedScene;

        /// <summary>
        /// Marked as valid only for the product types listed in the attribute.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.Belridor_2017, ProductType.Belridor_2020, ProductType.Belridor_2021 })]
        public bool UseSharedScene
        {
            get
            {
                return useSharedScene;
            }
            set
            {
                // The setter does not store value. Once the flag differs, it lets
                // PerformUseSharedSceneActionForSelectedPreset act on the selected preset and then
                // has UpdateUseSharedScene refresh the cached flag.
                if (useSharedScene != value)
                {
                    PerformUseSharedSceneActionForSelectedPreset();
                    UpdateUseSharedScene();
                }
            }
        }

        public PresetModelView SelectedKeyPadAction
        {
            get
            {
                // Null when no container is set, so a bound selector shows no selection.
                if (PresetContainerModelView != null)
                {
                    return PresetContainerModelView.Preset;
                }
                return null;
            }
            set
            {
                // When the view is inactive or no container is set, the change is refused. The
                // async notification makes the bound selector read the unchanged Preset back.
                if (IsCurrentViewActive() && PresetContainerModelView != null)
                {
                    if (PresetContainerModelView.Preset != value)
                    {
                        // A preset under a keypad may not contain a ControlStationButtonGroup
                        // assignment. The cast is needed to reach GetAncestorObject, and null
                        // checks on the programming model and the value guard the walk.
                        if (PresetContainerModelView.ProgrammingModelView != null && value != null
                                && ((DomainObjectModelViewBase)PresetContainerModelView.ProgrammingModelView).GetAncestorObject(ObjectType.Keypad) != null)
                        {
                            if (value.PresetAssignmentModelViewCollection.Any(presetAssignment => presetAssignment.AssignableObjectType == ReferenceInfo.AssignObjectType.ControlStationButtonGroup))
                            {
                                var message = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(VisIdI18NMessageStringKey.cannot_select),
                                    VisualIdManager.GetManager().GetString(VisIdI18NMessageStringKey.keypad_group_not_supported));
                                MessageDialogService.ShowInformation(message);
                                // The return skips the assignment, so Preset keeps its old value.
                                // The asynchronous notification then lets the selector show that
                                // old value again.
                                RaisePropertyChangedEventAsync("SelectedKeyPadAction");
                                return;
                            }
                        }
                        
                        // While sequences are being defined, presets with a Shade or either
                        // single-scene light toggle assignment are refused in the same way: a
                        // message, an async re-raise, and no change.
                        if (SelectedProgramAction == ProgramAction.DefineSequences && value != null)
                        {
                            if (value.PresetAssignmentModelViewCollection.Any(presetAssignment => presetAssignment.AssignableObjectType == ReferenceInfo.AssignObjectType.Shade
                                                                                                 || presetAssignment.AssignableObjectType == ReferenceInfo.AssignObjectType.SingleSceneDownLightToggle
                                                                                                 || presetAssignment.AssignableObjectType == ReferenceInfo.AssignObjectType.SingleSceneUpLightToggle
                            ))
                            {
                                MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(VisIdI18NMessageStringKey.cannot_select_sslr_sequences));
                                RaisePropertyChangedEventAsync("SelectedKeyPadAction");
                                return;
                            }
                        }

                        // Shade state is captured before Preset changes, because the new preset
                        // can change DoesPresetAssignmentExistWithShades. A null
                        // StopQedShadesIfMoving counts as false, and with no selected programming
                        // model both captured values stay false.
                        bool oldPresetHasShade = false;
                        bool oldStopQedShades = false;
                        if (SelectedProgrammingModelView != null)
                        {
                            oldPresetHasShade = SelectedProgrammingModelView.DoesPresetAssignmentExistWithShades;
                            oldStopQedShades = SelectedProgrammingModelView.StopQedShadesIfMoving.GetValueOrDefault();
                        }
						
                        PresetContainerModelView.Preset = value;
                        RaisePropertyChangedEvent("SelectedKeyPadAction");
                        // Receives the pre-switch shade values, so it can act on how the shade
                        // state differs after the new preset was applied.
                        SetStopQedShadesIfMovingOnApplyingSharedScene(oldPresetHasShade, oldStopQedShades);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("SelectedKeyPadAction");
                }
            }
        }

        /// <summary>
        /// Enum.GetValues builds a new array of every AreaFilterType on each read, for a filter
        /// selector.
        /// </summary>
        public Array AreaFilterTypeList {
            get {
                return Enum.GetValues(typeof (AreaFilterType));
            }
        }

        /// <summary>
        /// Chosen by SelectedAssignObjectType through
        /// GetAssignableObjectTypeHandlerForAssignObjectType. The fade and delay flags and the
        /// DelayValue setter all delegate to it.
        /// </summary>
        protected AssignableObjectTypeHandlerBase AssignObjectTypeHandler
        {
            get; set;
        }

        public ReferenceInfo.AssignObjectType SelectedAssignObjectType
        {
            
            get 
            {
                return selectedAssignObjectType;
            }
            set
            {
                // Order matters. The field is stored first, the tree collapse state is reset,
                // dependent properties are raised and ObjectSelectedEvent is published. The
                // handler is swapped before UpdatePresetAssignmentForSelectedPreset and
                // RefreshPresetAssignableObjectGrid run, so both of those calls already see the
                // handler for the new type.
                if (selectedAssignObjectType != value)
                {
                    selectedAssignObjectType = value;
                    ToggleCollapseAllState(null);
                    RaisePropertyChangedEvent("SelectedAssignObjectType");
                    RaisePropertyChangedEvent("IsSharedSceneSupported");
                    RaisePropertyChangedEvent("FilteringByAreaSupported");
                    RaisePropertyChangedEvent("CanToggleAssignableObjectState");
                    RaisePropertyChangedEvent("CanToggleZoneLayerView");
                    RaisePropertyChangedEvent("IsZoneLayerViewEnabled");
                    UIEventArgs eventArgs = new UIEventArgs(UIContext, selectedAssignObjectType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    AssignObjectTypeHandler = AssignableObjectTypeHandlerBase.GetAssignableObjectTypeHandlerForAssignObjectType(value);
                    UpdatePresetAssignmentForSelectedPreset();
                    RefreshPresetAssignableObjectGrid();
                }
            }
        }
        
        /// <summary>
        /// Depends only on SelectedAssignObjectType, which re-raises it on every change. For
        /// example, Zone gives true and Blind gives false. It is virtual so derived views can
        /// change the rule.
        /// </summary>
        public virtual bool CanToggleAssignableObjectState
        {
            get
            {
                return SelectedAssignObjectType != ReferenceInfo.AssignObjectType.Shade &&
                    SelectedAssignObjectType != ReferenceInfo.AssignObjectType.ForwardReverseLight &&
                    SelectedAssignObjectType != ReferenceInfo.AssignObjectType.Blind &&
                    SelectedAssignObjectType != ReferenceInfo.AssignObjectType.ControlStationButtonGroup &&
                    SelectedAssignObjectType != ReferenceInfo.AssignObjectType.MotorDirectionState;
            }
        }

        /// <summary>
        /// Read through GetDelayValue; the setter works on the assignable object behind the
        /// selected tree node.
        /// </summary>
        public int? DelayValue
        {
            get
            {
                return GetDelayValue();
            }
            set
            {
                AssignableObjectModelViewBase assignableObject = GetAssignableObjectModelViewFromSelectedNode();
                SetCurrentCommandGroup(assignableObject);

                // When editing a shared preset resolves to SharedPresetEditingCancelledAction, nothing is written. The
                // async notification then restores the displayed delay.
                if(GetEditingSharedPresetUserAction(assignableObject) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null value creates no assignment and writes nothing, but the property is
                    // still raised so the field redisplays.
                    if(value != null)
                    {
                        // The preset assignment is added or updated before the handler writes the
                        // delay. The change is then logged against SelectedNode under the name
                        // DelayValue.
                        AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                        AssignObjectTypeHandler.SetDelayValue(assignableObject, value.Value);
                        LogPresetAssignmentChange("DelayValue", SelectedNode);
                    }
                    RaisePropertyChangedEvent("DelayValue");
                }
                else
                {
                    RaisePropertyChangedEventAsync("DelayValue");
                }
                // Cleared to Unknown on every path, so the command group set by
                // SetCurrentCommandGroup for this edit never carries into the next one.
                currentCmdGroupToCreateNewPresetAssignment = ReferenceInfo.AssignmentCommandGroup.Unknown;
            }
        }

        /// <summary>
        /// Returns a fresh copy of HOLD_TIMES, so callers can't alter the shared list. The copy is
        /// replaced by GetHWIHoldTimes when the programming model's ControlStationDevice ancestor
        /// is of the wall-station type checked here. SelectedPresetModelView re-raises this
        /// property.
        /// </summary>
        public IList<float> HoldTimeCollection
        {
            get
            {
                ControlStationDeviceModelView stationDeviceModelView = null;
                IList<float> list = new List<float>(ProgrammingModelView.HOLD_TIMES);
                if (this.SelectedProgrammingModelView != null)
                {
                    stationDeviceModelView = this.SelectedProgrammingModelView.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                    if (stationDeviceModelView != null && stationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HOMEOWRKS_ILLUMINATION_WALL_STATION)
                    {
                        list = ProgrammingModelView.GetHWIHoldTimes();
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// A value of -1, or the current hold time, is never stored. When several buttons on the
        /// keypad support hold time, the user must answer Yes before the value is written.
        /// </summary>
        public int SelectedHoldTime
        {
            get
            {
                return this.SelectedProgrammingModelView.HoldTime;
            }
            set
            {
                if (this.SelectedProgrammingModelView.HoldTime != value && value != -1)
                {
                    if (this.SelectedProgrammingModelView.IsHWIKeypadWithMultipleButtonsSupportingHoldTime)
                    {
                        CustomDialogResults result = MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(VisIdI18NMessageStringKey.hw_illum_wall_station_hold_time_confirmation_message), CustomDialogIcons.Exclamation);
                        if (result == CustomDialogResults.Yes)
                        {
                            this.SelectedProgrammingModelView.HoldTime = value;
                        }
                    }
                    else
                    {
                        this.SelectedProgrammingModelView.HoldTime = value;
                    }
                }
                // Always raised asynchronously, even after a No answer, so the control shows
                // whatever hold time the model actually kept.
                this.RaisePropertyChangedEventAsync("SelectedHoldTime");
            }
        }

        /// <summary>
        /// The programming model whose button or input is being programmed. Its changes reach
        /// SelectedProgrammingModelView_PropertyChanged.
        /// </summary>
        public ProgrammingModelView SelectedProgrammingModelView
        {
            get
            {
                return selectedProgrammingModelView;
            }
            set
            {
                // A single-scene raise/lower model passes this check even when it is the same
                // instance, so reselecting it re-runs the whole refresh. The listener is removed
                // first and added again later, so it is never attached twice.
                if (selectedProgrammingModelView != value
                    || (value != null && ProgrammingModelView.IsSingleSceneRaiseLower(value.ProgrammingModelType)))
                {
                    if (selectedProgrammingModelView != null)
                    {
                        RemovePropertyChangeListener(selectedProgrammingModelView, SelectedProgrammingModelView_PropertyChanged);
                    }
                    selectedProgrammingModelView = value;
                    RaisePropertyChangedEvent("AllowDoubleTap");
                    RaisePropertyChangedEvent("SelectedProgrammingModelView");
                    RaisePropertyChangedEvent("SelectedHoldTime");
                    // Dimmer settings, the assignable type list and the preset view are refreshed
                    // before the shared-scene and CCO properties are raised, so those properties
                    // are read against the new model.
                    this.UpdateForDimmerProgrammingModel();
                    UpdateAssignObjectTypeList();
                    UpdatePresetAssignableView();
                    RaisePropertyChangedEvent("IsSharedSceneSupported");
                    RaisePropertyChangedEvent("CurrentSharedSceneParent");
                    RaisePropertyChangedEvent("HideCCOMaintainedLightingZones");
                    RaisePropertyChangedEvent("AllowSecurityProgrammingOnSecurityInput");
                    if (selectedProgrammingModelView != null)
                    {
                        AddPropertyChangeListener(selectedProgrammingModelView, SelectedProgrammingModelView_PropertyChanged);
                    }

                    // Checked after the new model is stored, because
                    // HideCCOMaintainedLightingZones reads SelectedProgrammingModelView.
                    if(HideCCOMaintainedLightingZones)
                    {
                        RemoveCCOLightingZonesPresetAssignments();
                    }
                }
            }
        }

        /// <summary>
        /// True only for a raise/lower programming model when the project check on ProjectModelView
        /// also passes. The SelectedProgrammingModelView setter then strips the CCO lighting-zone
        /// preset assignments.
        /// </summary>
        public bool HideCCOMaintainedLightingZones
        {
            get
            {
                return this.SelectedProgrammingModelView != null && ProgrammingModelView.IsRaiseLower(this.SelectedProgrammingModelView.ProgrammingModelType) && ProjectModelView.GetInstance.IsmyRoomProject();
            }
        }

        /// <summary>
        /// Reads false when no programming model is selected or when its AllowDoubleTap is null.
        /// </summary>
        public bool AllowDoubleTap
        {
            get
            {
                if (this.SelectedProgrammingModelView != null )
                {
                    if(this.SelectedProgrammingModelView.AllowDoubleTap.HasValue)
                        return this.SelectedProgrammingModelView.AllowDoubleTap.Value;
                }
                return false;
            }
            set
            {
                if (this.SelectedProgrammingModelView.AllowDoubleTap != value)
                {
                    this.SelectedProgrammingModelView.AllowDoubleTap = value;
                    KeypadButtonModelView buttonModelView = this.selectedProgrammingModelView.ParentModelView as KeypadButtonModelView;
                    // A null ToggleGroupProgramming fails the == true test. Only a button whose
                    // group has toggle-group programming turned on passes the setting to every
                    // button in that group.
                    if (buttonModelView != null && buttonModelView.ButtonGroupAssignedTo.ToggleGroupProgramming==true)
                    {
                        buttonModelView.ButtonGroupAssignedTo.SetAllowDoubleTap(value);                      
                    }
                    // After the change, SelectedPresetModelView is re-synced with the container's
                    // Preset, the container and SelectedKeyPadAction are re-raised, and the
                    // assignment grid is refreshed.
                    if (this.presetContainerModelView != null)
                    {
                        SelectedPresetModelView = this.presetContainerModelView.Preset;
                        RaisePropertyChangedEvent("PresetContainerModelView");
                        RaisePropertyChangedEvent("SelectedKeyPadAction");
                        RefreshPresetAssignableObjectGrid();
                        
                    }
                    RaisePropertyChangedEvent("AllowDoubleTap");
                    RaiseCanExecuteChanged(PastePresetCommand);
                    RaiseCanExecuteChanged(CopyPresetCommand);
                }
            }                                    
        }

        /// <summary>
        /// Answers a UI state query by re-publishing the current selection after the base class has
        /// handled it.
        /// </summary>
        protected override void OnUIStateQuery(UIEventArgs args)
        {
            base.OnUIStateQuery(args);
            PublishSelectionEvents();
        }

        /// <summary>
        /// Publishes nothing while no preset is selected. Otherwise it publishes the object type
        /// first, then the preset and container together as one list when a container exists, and
        /// finally the preset alone.
        /// </summary>
        private void PublishSelectionEvents()
        {
            if (selectedPresetModelView != null)
            {
                UIEventArgs objSelectedEventArgs = new UIEventArgs(UIContext, selectedAssignObjectType);
                UIEventArgs eventArgs;
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objSelectedEventArgs);
                if (PresetContainerModelView != null)
                {
                    var selectionEventArgs = new UIEventArgs<List<NotifiableDependencyObjectBase>>(UIContext, [selectedPresetModelView, PresetContainerModelView]);
                    EventMessenger.PublishEvent<ObjectSelectedEvent<List<NotifiableDependencyObjectBase>>, UIEventArgs<List<NotifiableDependencyObjectBase>>>(selectionEventArgs);
                }
                eventArgs = new UIEventArgs(UIContext, selectedPresetModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            }
        }

        /// <summary>
        /// The preset being edited; its setter is private, so it changes only through the container
        /// or the double-tap setter.
        /// </summary>
        public PresetModelView SelectedPresetModelView
        {
            get
            {
                return selectedPresetModelView;
            }
            private set
            {
                if (value != selectedPresetModelView)
                {
                    // The old preset's collection listener is removed and ObjectDeSelectedEvent is
                    // published before the swap, so listeners see the deselection before the new
                    // selection.
                    if (selectedPresetModelView != null)
                    {
                        RemoveCollectionChangeListener(selectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelViewCollection_CollectionChanged);
                        var objDeSelectedEventArgs = new UIEventArgs(UIContext, selectedPresetModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(objDeSelectedEventArgs);
                        
                    }
                    selectedPresetModelView = value;
                    if (selectedPresetModelView != null)
                    {
                        AddCollectionChangeListener(selectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelViewCollection_CollectionChanged);
                        // The new preset's domain object is also hooked into the project
                        // info-manager change listener; the ?. skips this when no such listener
                        // exists.
                        NotificationServicesContainer.GetProjectSpecificNotificationsHandler().GetDomainObjectChangeListener(ProjectNotificationType.Project_InfoManager)?.HookDomainObjectChanged(SelectedPresetModelView.Preset);
                    }

                    // Selection events and the assignment update happen only while this view is
                    // active. The other notifications below run either way.
                    if(IsCurrentViewActive())
                    {
                        PublishSelectionEvents();
                        UpdatePresetAssignmentForSelectedPreset();
                    }

                    RaisePropertyChangedEvent("SelectedPresetModelView");
                    RaisePropertyChangedEvent("HoldTimeCollection");
                    RaisePropertyChangedEvent("CurrentSharedSceneParent");
                    UpdateUseSharedScene();
                    RefreshPresetAssignableObjectGrid();
                    // The programming model comes from the preset's parent when that parent is a
                    // ProgrammingModelView, otherwise from the container. A null preset leaves
                    // SelectedProgrammingModelView unchanged.
                    if(selectedPresetModelView != null)
                    {
                        if(selectedPresetModelView.ParentModelView is ProgrammingModelView)
                        {
                            SelectedProgrammingModelView = selectedPresetModelView.ParentModelView as ProgrammingModelView;
                        }
                        else if(PresetContainerModelView != null)
                        {
                            SelectedProgrammingModelView = PresetContainerModelView.ProgrammingModelView;
                        }
                    }
                    UpdatePresetAssignableView();
                }
            }
        }

        #region Level View Properties

        private List<ReferenceInfo.ParameterValueDisplayObject> hvacOperatingModeParameterValueCollection;
        /// <summary>
        /// Built lazily on the first read from the selected node's HVAC operating modes; if that
        /// node is not an HVACZoneModelView, the list stays empty. The result is cached. Setting
        /// the property to null makes the next read rebuild it from the then-selected node.
        /// </summary>
        public List<ReferenceInfo.ParameterValueDisplayObject> HvacOperatingModeParameterValueCollection
        {
            get
            {
                if (this.hvacOperatingModeParameterValueCollection == null)
                {
                    this.hvacOperatingModeParameterValueCollection = new List<ReferenceInfo.ParameterValueDisplayObject>();
                    HVACZoneModelView zone = this.SelectedNode as HVACZoneModelView;
                    if (zone != null)
                    {
                        this.hvacOperatingModeParameterValueCollection.AddRange(zone.GetHvacOperatingModeDisplayParameterValues());
                    }
                }
                return this.hvacOperatingModeParameterValueCollection;
            }
            set
            {
                if(this.hvacOperatingModeParameterValueCollection != value)
                {
                    this.hvacOperatingModeParameterValueCollection = value;
                    RaisePropertyChangedEvent("HvacOperatingModeParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// Cached and rebuilt in the same way, using the zone's HvacFanSpeedDisplayParameterValues;
        /// for a non-HVAC node it stays an empty list.
        /// </summary>
        private List<ReferenceInfo.ParameterValueDisplayObject> hvacFanSpeedParameterValueCollection;
        public List<ReferenceInfo.ParameterValueDisplayObject> HvacFanSpeedParameterValueCollection
        {
            get
            {
                if (this.hvacFanSpeedParameterValueCollection == null)
                {
                    this.hvacFanSpeedParameterValueCollection = new List<ReferenceInfo.ParameterValueDisplayObject>();
                    HVACZoneModelView zone = this.SelectedNode as HVACZoneModelView;
                    if (zone != null)
                    {
                        this.hvacFanSpeedParameterValueCollection.AddRange(zone.HvacFanSpeedDisplayParameterValues);
                    }

                }
                return this.hvacFanSpeedParameterValueCollection;
            }
            set
            {
                if (this.hvacFanSpeedParameterValueCollection != value)
                {
                    this.hvacFanSpeedParameterValueCollection = value;
                    RaisePropertyChangedEvent("HvacFanSpeedParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// HVAC schedule values list
        /// </summary>
        private List<ReferenceInfo.ParameterValueDisplayObject> hvacScheduleStates;
        
        /// <summary>
        /// Motor state values list
        /// </summary>
        private List<ReferenceInfo.AssignmentCommandType> motorStates;

        private ReferenceInfo.ParameterValueDisplayObject hvacOperatingModeValue;

        private ReferenceInfo.ParameterValueDisplayObject hvacFanSpeedValue;
        
        private List<ReferenceInfo.AssignObjectType> assignableObjectTypeList;

        #endregion
        
        #region Status Intensity for Switched Item
        private bool? isStatusIntensityAuto;
        #endregion

        private bool isAreaSceneAndZoneProgrammingMutualExclusivityMaintained;

        #region Display level settings with Options

        private bool layeredView;
        /// <summary>
        /// The command group used to create a new preset assignment during a single edit.
        /// DelayValue always resets it to None when the edit finishes.
        /// </summary>
        private ReferenceInfo.AssignmentCommandGroup currentCmdGroupToCreateNewPresetAssignment;

        private bool isInTransaction;

        #endregion

    }
}
