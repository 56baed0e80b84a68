/*
 * Holds the four scenes of a keypad button: press on, press off, double tap and hold. Each sits in
 * a PresetContainer that is created the first time it is read. The press-off and double-tap scenes
 * are kept in step with the assignable objects of the press-on scene by list-changed handlers on
 * each preset and property-changed handlers on each preset assignment. Before a handler edits
 * another preset it unhooks that preset's list handler, and it rehooks it afterwards, so a single
 * edit does not echo round all three presets. An object is filled from a database row, from
 * another button mode (LoadState) or from a clone; it is written out through WriteProperties, and
 * RemoveEventHandlers and RestoreEventHandlers detach and reattach the whole set of handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using ControlStationDeviceInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A toggle-style programming model. The press-on and press-off presets are always expected to
    /// exist. The double-tap and hold presets exist only while AllowDoubleTap or AllowHold is true.
    /// The hold preset is never mirrored from the other presets.
    /// </summary>
    [BelridorLogging]
    public class AdvancedToggleProgrammingModel : ProgrammingModel
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        //Idea here is to specify that the system at the time of enabling Double Tap or Hold, create a programming model with OnPreset, OffPreset, DoubleTapPreset, and HoldPreset
        //The Press On Preset Assignments must be inserted into the press off and double tap presets, if those are enabled

        static AdvancedToggleProgrammingModel()
        {
            // The static constructor runs once for the type and registers two business rules. One
            // requires all of the model's presets to be in one system. The other forbids
            // programming an area and a zone on the preset exposed as the "OnLevelPreset"
            // property.
            ProgrammingModelSpannedAcrossSystem.Create(typeof(AdvancedToggleProgrammingModel), I18NStrings.I18N_ProgrammingModelMustAllBeInTheSameSystem);
            CanProgramAreaAndZoneOnSamePreset.Create(typeof(AdvancedToggleProgrammingModel), "OnLevelPreset", I18NStrings.I18N_CanNotProgramAreaAndZoneOnSamePreset);
        }

        /// <summary>
        /// Sets only the object type and leaves the name and parent unset. InitializeFromDatabase
        /// assigns those later through the backing fields and SetParent.
        /// </summary>
        internal AdvancedToggleProgrammingModel()
        {
            ObjectType = ObjectType.AdvancedToggleProgrammingModel;
        }

        /// <summary>
        /// Used when no name is supplied; Create(string, parent) also falls back to it for a null
        /// or empty name. It gives the model the fixed default name "ATPM".
        /// </summary>
        private AdvancedToggleProgrammingModel(ProjectDomainObjectBase belridorParent) : this("ATPM", belridorParent)
        { }

        private AdvancedToggleProgrammingModel(string name, ProjectDomainObjectBase belridorParent) : base(name, belridorParent, ObjectType.AdvancedToggleProgrammingModel)
        { }

        /// <summary>
        /// Backing field for the press-on container. It stays null until the property below first
        /// reads it.
        /// </summary>
        PresetContainer onLevelPresetContainer;
        public PresetContainer OnLevelPresetContainer
        {
            get
            {
                if (onLevelPresetContainer == null)
                {
                    // The container receives a localized label and the list-changed handler for
                    // its preset. It also receives "OnLevelPreset", the same property name that
                    // OnPropertyChanged and RemovePresetAssignmentHandler compare against.
                    onLevelPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStrings.I18N_PressOn), onLevelPreset_BelridorListChanged, "OnLevelPreset");
                    // Subscribed so that replacing the whole press-on preset re-syncs the off and
                    // double-tap presets, not only adding or removing single assignments.
                    onLevelPresetContainer.PropertyChanged += onLevelPresetContainer_PropertyChanged;
                }
                return onLevelPresetContainer;
            }
        }
        /// <summary>
        /// Runs when the container's Preset is swapped for a non-shared preset. It replays every
        /// assignment of the new press-on preset, with its position, through
        /// OnPresetAssignmentAddedOnOnLevelPreset. A shared preset is handled instead by
        /// OnPropertyChanged, which also empties the off preset first.
        /// </summary>
        void onLevelPresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Preset" && !OnLevelPreset.IsShared)
            {
                if (AllowDoubleTap.GetValueOrDefault())
                {

                    // The replay adds entries to the double-tap and off presets. Their list
                    // handlers are detached for the duration, or each addition would be mirrored
                    // back into the press-on preset. GetValueOrDefault treats a null
                    // AllowDoubleTap as false.
                    DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
                }
                OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged;
                // Example: if the new preset holds entries A and B, A is mirrored at index 0 and B
                // at index 1, so off and double tap keep the press-on ordering.
                for (int i = 0; i < OnLevelPreset.ObservablePresetAssignments.Count; i++)
                    OnPresetAssignmentAddedOnOnLevelPreset(OnLevelPreset.ObservablePresetAssignments[i], i);
                if (AllowDoubleTap.GetValueOrDefault())
                {
                    DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
                }
                OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;
            }
        }
        /// <summary>
        /// A pass-through to the container. Setting it replaces the container's preset and raises
        /// the container's "Preset" change that the handler above reacts to.
        /// </summary>
        public Preset OnLevelPreset
        {
            get
            {
                return OnLevelPresetContainer.Preset;
            }
            internal set
            {
                OnLevelPresetContainer.Preset = value;
            }
        }
        /// <summary>
        /// Backing field for the press-off container. It is created on first read, like the
        /// press-on one.
        /// </summary>
        PresetContainer offLevelPresetContainer;
        public PresetContainer OffLevelPresetContainer
        {
            get
            {
                if (offLevelPresetContainer == null)
                {
                    // The press-off container gets the off-preset list handler and is also watched
                    // for whole-preset swaps. Those are replayed into press on and double tap by
                    // offLevelPresetContainer_PropertyChanged.
                    offLevelPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStrings.I18N_PressOff), offLevelPreset_BelridorListChanged, "OffLevelPreset");
                    offLevelPresetContainer.PropertyChanged += offLevelPresetContainer_PropertyChanged;
                }
                return offLevelPresetContainer;
            }
        }
        public Preset OffLevelPreset
        {
            get
            {
                return OffLevelPresetContainer.Preset;
            }
            internal set
            {
                OffLevelPresetContainer.Preset = value;
            }
        }

        /// <summary>
        /// Backing field for the double-tap container. Unlike the on and off containers, it has no
        /// PropertyChanged subscription, so swapping the double-tap preset triggers no re-sync.
        /// </summary>
        PresetContainer doubleTapPresetContainer;
        public PresetContainer DoubleTapPresetContainer
        {
            get
            {
                if (doubleTapPresetContainer == null)
                {
                    // Receives the double-tap list handler, so edits made directly on the
                    // double-tap preset are pushed to press on and press off.
                    doubleTapPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStrings.I18N_DoubleTap), doubleTapPreset_BelridorListChanged, "DoubleTapPreset");
                }
                return doubleTapPresetContainer;
            }
        }
        public Preset DoubleTapPreset
        {
            get
            {
                return DoubleTapPresetContainer.Preset;
            }
            internal set
            {
                // Throws only when AllowDoubleTap is exactly false. A nullable comparison with
                // false is false for null, so a null AllowDoubleTap lets the assignment through.
                if (AllowDoubleTap == false)
                {
                    throw new BelridorInvalidArgumentException(I18NStrings.I18N_CannotSetDoubleTapPreset);
                }

                // Assigns only on a real change, so setting the same preset again raises no
                // container notification.
                if (DoubleTapPresetContainer.Preset != value)
                {
                    DoubleTapPresetContainer.Preset = value;
                }
            }
        }

        PresetContainer holdPresetContainer;
        public PresetContainer HoldPresetContainer
        {
            get
            {
                if (holdPresetContainer == null)
                {
                    // The hold container is given no list handler. Edits to the hold preset never
                    // reach the other presets, and edits to them never reach it.
                    holdPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStrings.I18N_Hold), null, "HoldPreset");
                }
                return holdPresetContainer;
            }
        }
        public Preset HoldPreset
        {
            get
            {
                return HoldPresetContainer.Preset;
            }
            internal set
            {
                // A non-null hold preset is rejected while AllowHold is false. Null is accepted in
                // that state, and so is any value while AllowHold is true or null.
                if (value != null && AllowHold == false)
                {
                    throw new BelridorInvalidArgumentException(I18NStrings.I18N_CannotSetDoubleTapPreset);
                }

                if (HoldPresetContainer.Preset != value)
                {
                    // Example: with AllowHold false and a preset still present, setting null
                    // clears the container instead of assigning null, and no "HoldPreset" change
                    // is raised. With AllowHold true, setting null takes the else branch and does
                    // raise it.
                    if (value == null && AllowHold == false)
                    {
                        HoldPresetContainer.Clear();
                    }
                    else
                    {
                        HoldPresetContainer.Preset = value;
                        RaisePropertyChangeAndMarkDirty("HoldPreset");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, in the fixed order on, off, double tap, hold. Double
        /// tap is included only when AllowDoubleTap is true; reading .Value expects it to be
        /// non-null. Hold is included only when AllowHold is true.
        /// </summary>
        protected override List<Preset> ChildPresets
        {
            get
            {
                childPresets = new List<Preset>();

                childPresets.Add(OnLevelPreset);
                childPresets.Add(OffLevelPreset);
                if (AllowDoubleTap.Value)
                {
                    childPresets.Add(DoubleTapPreset);
                }
                if (AllowHold != null)
                {
                    if (AllowHold == true)
                    {
                        childPresets.Add(HoldPreset);
                    }
                }

                return childPresets;
            }
        }

        /// <summary>
        /// Maps each child preset back to its container by reference, taking the first match in on,
        /// off, double tap, hold order. Example: if press on and press off hold the same preset
        /// object P, both entries match the first test, so the result lists OnLevelPresetContainer
        /// twice.
        /// </summary>
        public override List<PresetContainer> ChildPresetContainers
        {
            get
            {
                // The same list instance is cleared and refilled on every read. A caller still
                // holding an earlier result sees it change.
                childPresetContainers.Clear();
                foreach (var childPreset in ChildPresets)
                {
                    if (childPreset == OnLevelPreset)
                    {
                        childPresetContainers.Add(OnLevelPresetContainer);
                    }
                    else if (childPreset == OffLevelPreset)
                    {
                        childPresetContainers.Add(OffLevelPresetContainer);
                    }
                    else if (childPreset == DoubleTapPreset)
                    {
                        childPresetContainers.Add(DoubleTapPresetContainer);
                    }
                    else if (childPreset == HoldPreset)
                    {
                        childPresetContainers.Add(HoldPresetContainer);
                    }
                }

                return childPresetContainers;
            }
        }

        /// <summary>
        /// Held-button actions are refused under a sensor connection and under an IR keypad button.
        /// They are also refused when the control-station device matches the excluded family,
        /// device type or dynamic-keypad model check, or when either of the two programming checks
        /// that follow it returns true. In every other case they are allowed.
        /// </summary>
        public override bool IsHeldButtonActionAllowed
        {
            get
            {
                bool isHeldButtonActionAllowed = false;
                if (GetAncestorObject(ObjectType.SensorConnection) != null)
                {
                    isHeldButtonActionAllowed = false;
                }
                else if (GetAncestorObject(ObjectType.Button) != null &&
                    (GetAncestorObject(ObjectType.Button) as KeypadButton).IsIRButton == true)
                {
                    isHeldButtonActionAllowed = false;
                }
                else
                {
                    // csDevice is null when the model is not under a control-station device. The
                    // device tests are then skipped, but the two trailing checks are still
                    // evaluated because they sit outside the null-guarded group.
                    ControlStationDevice csDevice = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

                    if (csDevice != null &&
                        (csDevice.DeviceFamilyType == DeviceFamily.GrafikT ||
                        csDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.InternetProtocolGrafikT ||
                         ControlStationDevice.IsDynamicKeypad(csDevice.ModelInfo.Id)) || IsProgrammedToRFPICO() || IsKeySwitch())
                    {
                        isHeldButtonActionAllowed = false;
                    }
                    else
                    {
                        isHeldButtonActionAllowed = true;
                    }
                }

                return isHeldButtonActionAllowed;
            }
        }

        /// <summary>
        /// A keypad-button level value from GetResultantButtonActionTypeForKeypadButton takes
        /// precedence. Only when it returns null does the model's own HeldButtonAction apply.
        /// </summary>
        internal override HeldButtonActionType GetResultantHeldButtonAction()
        {
            HeldButtonActionType? resultantHeldButtonAction = GetResultantButtonActionTypeForKeypadButton();

            if (resultantHeldButtonAction != null)
            {
                return (HeldButtonActionType)resultantHeldButtonAction;
            }

            return HeldButtonAction;
        }

        /// <summary>
        /// A new model starts with local press-on and press-off presets only. Double-tap and hold
        /// presets are created later, when SetPropertyInternal switches their flags on.
        /// </summary>
        internal override void OnInitialized()
        {
            OnLevelPresetContainer.CreateNewLocalPreset();
            OffLevelPresetContainer.CreateNewLocalPreset();
        }

        internal static AdvancedToggleProgrammingModel Create(ProjectDomainObjectBase belridorParent)
        {
            return new AdvancedToggleProgrammingModel(belridorParent);
        }

        /// <summary>
        /// A null or empty name falls back to the constructor that applies the default name.
        /// </summary>
        internal static AdvancedToggleProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent)
        {
            if (String.IsNullOrEmpty(name))
            {
                return new AdvancedToggleProgrammingModel(belridorParent);
            }
            return new AdvancedToggleProgrammingModel(name, belridorParent);
        }
        /// <summary>
        /// Detaches the property handler from every press-on assignment and the list handler from
        /// the press-on preset. The container's PropertyChanged subscription stays in place. When
        /// there is no press-on preset, nothing is detached and an error is logged.
        /// </summary>
        public void RemoveListnersForOnPresetAssignments()
        {
            if (OnLevelPreset != null)
            {
                foreach (PresetAssignment onLevelPresetAssignment in OnLevelPreset.GetChildPresetAssignments())
                {
                    if (onLevelPresetAssignment != null)
                    {
                        onLevelPresetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                    }
                }
                // After this, adding or removing press-on assignments no longer updates the off
                // and double-tap presets until RestoreEventHandlers rehooks it.
                OnLevelPreset.BelridorListChanged -= onLevelPreset_BelridorListChanged;
            }
            else
            {
                Log.LogError("AdvancedToggleProgrammingModel.OnLevelPreset is null");
            }
        }
        /// <summary>
        /// Detaches every handler this model placed on its presets, assignments and containers.
        /// RestoreEventHandlers reattaches them. Since C# events accept duplicate subscriptions,
        /// calling Restore without a prior Remove would run each handler twice.
        /// </summary>
        protected override void RemoveEventHandlers()
        {
            RemoveListnersForOnPresetAssignments();
            if (OffLevelPreset != null)
            {
                foreach (PresetAssignment offLevelPresetAssignment in OffLevelPreset.GetChildPresetAssignments())
                {
                    if (offLevelPresetAssignment != null)
                    {
                        offLevelPresetAssignment.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                    }
                }
                OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged;
            }
            // Only the double-tap list handler is removed. No per-assignment handlers are placed
            // on double-tap entries.
            if (DoubleTapPreset != null)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            }
            if (OffLevelPresetContainer != null)
            {
                OffLevelPresetContainer.PropertyChanged -= offLevelPresetContainer_PropertyChanged;
            }
            if (OnLevelPresetContainer != null)
            {
                OnLevelPresetContainer.PropertyChanged -= onLevelPresetContainer_PropertyChanged;
            }
        }
        /// <summary>
        /// Reattaches only the per-assignment property handlers, not the press-on list handler.
        /// Expects a non-null press-on preset, because there is no null check.
        /// </summary>
        public void RestoreListnersForOnPresetAssignments()
        {
            foreach (PresetAssignment onLevelPresetAssignment in OnLevelPreset.GetChildPresetAssignments())
            {
                onLevelPresetAssignment.PropertyChanged += onLevelPresetAssignment_PropertyChanged;
            }
        }
        /// <summary>
        /// Only "OnLevelPreset" has an effect; any other preset property name is ignored.
        /// </summary>
        public override void RemovePresetAssignmentHandler(string presetProperty)
        {
            if (presetProperty == "OnLevelPreset")
            {
                RemoveListnersForOnPresetAssignments();
            }

        }
        /// <summary>
        /// A shared press-on preset is left unwatched here. When the OnLevelPreset property changes
        /// to a shared preset, OnPropertyChanged copies its whole content instead. The press-off
        /// preset and both containers are always rehooked, and the double-tap list handler is
        /// rehooked only when AllowDoubleTap is true.
        /// </summary>
        protected override void RestoreEventHandlers()
        {
            if (OnLevelPreset.IsShared == false)
                RestoreListnersForOnPresetAssignments();

            if (OffLevelPreset != null)
            {
                foreach (PresetAssignment offLevelPresetAssignment in OffLevelPreset.GetChildPresetAssignments())
                {
                    offLevelPresetAssignment.PropertyChanged += offLevelPresetAssignment_PropertyChanged;
                }
            }
            //OffLevelPreset is not null for all scenerio hence restored
            if (OnLevelPreset.IsShared == false)
                OnLevelPreset.BelridorListChanged += onLevelPreset_BelridorListChanged;
            // Assumes a press-off preset exists, although the loop above checks for null. Reading
            // AllowDoubleTap.Value below also expects the flag to be non-null.
            OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }

            OffLevelPresetContainer.PropertyChanged += offLevelPresetContainer_PropertyChanged;
            OnLevelPresetContainer.PropertyChanged += onLevelPresetContainer_PropertyChanged;
        }

        /// <summary>
        /// Converts another button mode into this one. It copies LED logic and notes, then the
        /// scenes and flags that the source type has. It then fills press off from press on and
        /// recalculates the held-button action.
        /// </summary>
        internal override void LoadState(ProgrammingModel programmingModel)
        {
            // Copied first, because the valid LED logic types below depend on the reverse-logic
            // flag.
            UseReverseLedLogic = programmingModel.UseReverseLedLogic;
            List<LedLogicType> validTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(this.ObjectType, this.UseReverseLedLogic);
            List<LedLogicType> sourcePMTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(programmingModel.ObjectType, programmingModel.UseReverseLedLogic);
            LedLogicType sourceLedLogicType = LedLogicType.Standard;

            // A project-wide default for this model type overrides the source model's own LED
            // logic when one is configured.
            PreferenceDomainObjectBase defaultPreferenceForPM = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel);
            if (defaultPreferenceForPM != null)
            {
                sourceLedLogicType = (LedLogicType)defaultPreferenceForPM.PreferenceValue;
            }
            else
            {
                sourceLedLogicType = programmingModel.LedLogic;
            }

            // Resolution order: a single valid type is forced; otherwise the preferred type is
            // kept if valid; otherwise the first valid type is used. Example: with valid types {A,
            // B}, a preferred B gives B, and a preferred C gives A.
            if (validTypes.Count == 1)
            {
                this.LedLogic = validTypes[0];

            }
            else if (validTypes.Contains(sourceLedLogicType))
            {
                this.LedLogic = sourceLedLogicType;
            }
            else
            {
                this.LedLogic = validTypes[0];
            }

            Notes = programmingModel.Notes;
            // Source types not listed here contribute only LED logic and notes. Press off is still
            // built from the existing press-on preset afterwards.
            switch (programmingModel.ObjectType)
            {
                // The flags are copied before the presets because the DoubleTapPreset and
                // HoldPreset setters check AllowDoubleTap and AllowHold.
                case ObjectType.SingleActionProgrammingModel:
                    SingleActionProgrammingModel singleActionPM = (SingleActionProgrammingModel)programmingModel;
                    AllowDoubleTap = singleActionPM.AllowDoubleTap;
                    AllowHold = singleActionPM.AllowHold;
                    // A source value of None leaves this model's held-button action unchanged
                    // instead of overwriting it.
                    if (singleActionPM.HeldButtonAction != HeldButtonActionType.None)
                    {
                        HeldButtonAction = singleActionPM.HeldButtonAction;
                    }
                    OnLevelPreset = singleActionPM.Preset;
                    StopQedShadesIfMoving = singleActionPM.StopQedShadesIfMoving;
                    if (singleActionPM.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = singleActionPM.DoubleTapPreset;
                    }
                    // Reading AllowHold.Value expects the source flag to be non-null. A missing
                    // source hold time becomes 0.
                    if (singleActionPM.AllowHold.Value)
                    {
                        HoldPreset = singleActionPM.HoldPreset;
                        HoldTime = singleActionPM.HoldTime == null ? new byte?(0) : singleActionPM.HoldTime;
                    }
                    break;
                // The simple dual-action model has no hold scene, so the held action is forced to
                // Scene and only press and double tap are taken over.
                case ObjectType.SimpleDualActionProgrammingModel:
                    SimpleDualActionProgrammingModel simplePM = (SimpleDualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = simplePM.AllowDoubleTap;
                    HeldButtonAction = HeldButtonActionType.Scene;
                    OnLevelPreset = simplePM.PressPreset;
                    if (simplePM.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = simplePM.DoubleTapPreset;
                    }
                    break;
                // The dual-action source's press preset is taken over as press on, and its release
                // scene is not carried over. The source's press-assignment listeners are removed
                // before the preset is reassigned.
                case ObjectType.DualActionProgrammingModel:
                    DualActionProgrammingModel dualPM = (DualActionProgrammingModel)programmingModel;
                    AllowDoubleTap = dualPM.AllowDoubleTap;
                    HeldButtonAction = HeldButtonActionType.Scene;
                    dualPM.RemoveListnersOfPressPresetAssignments();
                    OnLevelPreset = dualPM.PressPreset;
                    if (dualPM.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = dualPM.DoubleTapPreset;
                    }
                    break;
                // Only the single scene carries over; no flags or hold settings are copied.
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    SingleSceneRaiseLowerProgrammingModel sceneRNLPM = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                    OnLevelPreset = sceneRNLPM.Preset;
                    break;
                // Copies the same fields as the single-action case. Only the order of
                // StopQedShadesIfMoving and the press preset differs.
                case ObjectType.ToggleProgrammingModel:
                    ToggleProgrammingModel toggleProgrammingModel = (ToggleProgrammingModel)programmingModel;
                    AllowDoubleTap = toggleProgrammingModel.AllowDoubleTap;
                    AllowHold = toggleProgrammingModel.AllowHold;
                    if (toggleProgrammingModel.HeldButtonAction != HeldButtonActionType.None)
                    {
                        HeldButtonAction = toggleProgrammingModel.HeldButtonAction;
                    }
                    StopQedShadesIfMoving = toggleProgrammingModel.StopQedShadesIfMoving;
                    OnLevelPreset = toggleProgrammingModel.Preset;
                    if (toggleProgrammingModel.AllowDoubleTap == true)
                    {
                        DoubleTapPreset = toggleProgrammingModel.DoubleTapPreset;
                    }
                    if (toggleProgrammingModel.AllowHold.Value)
                    {
                        HoldPreset = toggleProgrammingModel.HoldPreset;
                        HoldTime = toggleProgrammingModel.HoldTime == null ? new byte?(0) : toggleProgrammingModel.HoldTime;
                    }
                    break;

            }
            // Runs after the press-on preset is in place, so press off gains a default off entry
            // for each of its assignments.
            InitializeOffPresetAssignments();
            RecalculateHeldButtonAction();
        }

        /// <summary>
        /// Detaches the on, double-tap and off presets. The hold preset is left in place.
        /// </summary>
        internal override void OrphanAllPresets()
        {
            OrphanOnPreset();
            OrphanDoubleTapPreset();
            OrphanOffPreset();
        }

        /// <summary>
        /// Derives the button events the model needs from which scenes carry programming and from
        /// the held action. Example: press programmed, no double tap, no hold and held action None
        /// gives [Press, Hold | Release]; the same with PreviousScene gives [Press | Release,
        /// Hold | Release].
        /// </summary>
        internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
        {
            List<ButtonActionTypes> actionsInNeed = new List<ButtonActionTypes>();

            if (this.DoesProgrammingExist(OnLevelPreset))
            {
                actionsInNeed.Add(ButtonActionTypes.Press);
            }

            if (AllowDoubleTap.Value && this.DoesProgrammingExist(DoubleTapPreset))
            {
                actionsInNeed.Add(ButtonActionTypes.MultiTap);
            }

            // Hold programming counts only when the hold preset exists and has at least one
            // assignment. A programmed hold turns a plain press into Press | Release so the two can
            // be told apart.
            if (AllowHold.Value && this.DoesProgrammingExist(HoldPreset) && HoldPreset != null && HoldPreset.GetChildPresetAssignments().Count > 0)
            {
                if (actionsInNeed.Contains(ButtonActionTypes.Press))
                {
                    actionsInNeed.Remove(ButtonActionTypes.Press);
                    actionsInNeed.Add(ButtonActionTypes.Press | ButtonActionTypes.Release);
                }
                actionsInNeed.Add(ButtonActionTypes.Hold | ButtonActionTypes.Release);
            }

            // Scene and any other held action add nothing here. PreviousScene and None both need a
            // Hold | Release event.
            switch (this.HeldButtonAction)
            {
                case HeldButtonActionType.PreviousScene:
                    if (actionsInNeed.Contains(ButtonActionTypes.Press))
                    {
                        actionsInNeed.Remove(ButtonActionTypes.Press);
                        actionsInNeed.Add(ButtonActionTypes.Press | ButtonActionTypes.Release);
                    }
                    actionsInNeed.Add(ButtonActionTypes.Hold | ButtonActionTypes.Release);
                    break;
                case HeldButtonActionType.None:
                    actionsInNeed.Add(ButtonActionTypes.Hold | ButtonActionTypes.Release);
                    break;
            }

            // For the product types selected by this configuration check, a model that would need
            // no events still reports Press.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && (actionsInNeed.Count == 0))
            {
                actionsInNeed.Add(ButtonActionTypes.Press);
            }
            return actionsInNeed.AsReadOnly();
        }

        /// <summary>
        /// Loads the model from a database row. Events are suppressed and backing fields are
        /// written directly, so loading raises no change notifications and marks nothing dirty.
        /// MarkOld then flags the object as stored.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Must be reset before MarkOld at the end. An exception before that point would leave
            // events suppressed.
            SuppressEvent = true;
            id = reader.GetNotNullUInt32("ProgrammingModelID");
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // The where-used reference is set from the row before the other properties are read.
            SetWhereUsed(whereUsedID);

            //Initialize Properties from reader
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            ledLogic = (LedLogicType)reader.GetByte("LedLogic");
            useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
            notes = reader.GetNotNullString("Notes");
            // A null HoldTime column leaves holdTime at its current value rather than setting 0.
            if (reader.GetNullableByte("HoldTime") != null)
            {
                holdTime = reader.GetByte("HoldTime");
            }

            allowDoubleTap = reader.GetBool("AllowDoubleTap");
            heldButtonAction = (HeldButtonActionType)reader.GetByte("HeldButtonAction");
            stopQedShadesIfMoving = reader.GetBool("StopQedShadesIfMoving");

            ObjectType parentId = (ObjectType)reader.GetByte("ParentType");
            SetParent(parentId, reader.GetUInt32("ParentID"));
            // The model is registered in the cache before its child presets are fetched.
            Cache.GetCache().Add(this);

            //Child Presets
            if (reader.GetUInt32("OnPresetID") != null)
            {
                // Each preset ID column is optional; a null column leaves that container empty.
                this.OnLevelPresetContainer.FetchPreset(reader.GetUInt32("OnPresetID").Value);
            }
            if (reader.GetUInt32("OffPresetID") != null)
            {
                this.OffLevelPresetContainer.FetchPreset(reader.GetUInt32("OffPresetID").Value);
            }

            if (reader.GetUInt32("DoubleTapPresetID") != null)
            {
                this.DoubleTapPresetContainer.FetchPreset(reader.GetUInt32("DoubleTapPresetID").Value);
            }

            if (reader.GetNullableByte("ControlType") != null)
            {
                lightingControlType = (LightingControlType)reader.GetByte("ControlType");
            }

            // Hooks the per-assignment handlers on the on and off presets after they are fetched.
            // The hold preset is fetched afterwards and gets no such handlers.
            AddPropertyChangedHandler();

            if (reader.GetUInt32("HoldPresetId") != null)
            {
                this.HoldPresetContainer.FetchPreset(reader.GetUInt32("HoldPresetId").Value);
            }

            // AllowHold is not read from the row. It is derived from whether a hold preset was
            // loaded.
            if (HoldPreset != null)
            {
                allowHold = true;
            }
            else
            {
                allowHold = false;
            }

            // Events are restored before MarkOld, so the later Xid generation runs with events
            // enabled.
            SuppressEvent = false;
            MarkOld();
            xid = reader.GetString("Xid");
            // A row without an Xid gets one generated.
            if (xid == null)
            {
                generateXID(true);
            }
        }
        /// <summary>
        /// Each subscription is removed before it is added. Repeated calls therefore leave exactly
        /// one handler per assignment instead of stacking duplicates.
        /// </summary>
        private void AddPropertyChangedHandler()
        {
            //PropertyChnaged handler is needed only forpress on preset
            // in case of value from scratch Press on and press off cannot share preset assignment
            // but in case of multiple on single off, both will share the same
            // hence OnPreset events is only watched and changes in Off Preset if any would
            // be imitated with respect to OnPreset.

            if (OnLevelPreset != null)
            {
                foreach (PresetAssignment presetAssignment in OnLevelPreset.GetChildPresetAssignments())
                {
                    presetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                    presetAssignment.PropertyChanged += onLevelPresetAssignment_PropertyChanged;
                }
            }
            if (OffLevelPreset != null)
            {
                foreach (PresetAssignment presetAssignment in OffLevelPreset.GetChildPresetAssignments())
                {
                    presetAssignment.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                    presetAssignment.PropertyChanged += offLevelPresetAssignment_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Clears the on, off and double-tap containers unconditionally. The hold container is
        /// cleared only when AllowHold is true.
        /// </summary>
        protected override void DeleteDescendants()
        {
            OnLevelPresetContainer.Clear();
            OffLevelPresetContainer.Clear();
            DoubleTapPresetContainer.Clear();
            if (AllowHold == true)
            {
                HoldPresetContainer.Clear();
            }
        }

        /// <summary>
        /// True when any of the four presets holds an assignment that is not a dimmer local load.
        /// Example: a press-on preset whose only entry is the dimmer's own local load, with every
        /// other preset empty or null, gives false.
        /// </summary>
        public override bool IsProgrammed()
        {
            if ((OnLevelPreset != null && OnLevelPreset.GetChildPresetAssignments().Any(presetAssignmet => !presetAssignmet.IsDimmerLocalLoad)) ||
                (OffLevelPreset != null && OffLevelPreset.GetChildPresetAssignments().Any(presetAssignmet => !presetAssignmet.IsDimmerLocalLoad)) ||
                (DoubleTapPreset != null && DoubleTapPreset.GetChildPresetAssignments().Any(presetAssignmet => !presetAssignmet.IsDimmerLocalLoad)) ||
                (HoldPreset != null && HoldPreset.GetChildPresetAssignments().Any(presetAssignmet => !presetAssignmet.IsDimmerLocalLoad)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The parent's template IDs are set before this model's own, so the base call works from
        /// the parent's current values.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Serialises the model for storage and transfer. A deleted model writes only its Id, the
        /// DeleteDescendants flag and NeedsTransfer. Otherwise it writes the full record.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // deletePresets decides whether the child presets are removed together with this
            // model.
            if (this.IsDeleted == true)
            {
                writer.Write("DeleteDescendants", deletePresets);
            }
            else
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Called just before the template IDs are written, so they reflect the current
                // parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);


                //Set Object Type
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                //Write the properties to the writer
                writer.Write("Name", this.Name);
                writer.Write("LedLogic", (byte)LedLogic);
                writer.Write("UseReverseLedLogic", UseReverseLedLogic);
                writer.Write("Notes", this.Notes);
                writer.Write("LightingControlType_Processor", (byte)lightingControlType);
                // Columns belonging to other programming models are written as null because this
                // model has no such values.
                AdvancedConditionalProgrammingModel.WriteNullProperties(writer);
                writer.Write("AllowDoubleTap", this.AllowDoubleTap.Value);
                writer.Write("HeldButtonAction", (byte)this.HeldButtonAction);
                writer.Write("HoldTime", this.HoldTime);
                writer.Write("StopQedShadesIfMoving", this.StopQedShadesIfMoving.Value);
                // Reading AllowDoubleTap.Value and StopQedShadesIfMoving.Value above expects both
                // flags to be non-null when saving.
                writer.Write("Direction", (byte?)null);
                writer.Write("PresetId", (int?)null);
                writer.Write("PressPresetId", (int?)null);
                writer.Write("ReleasePresetId", (int?)null);

                // Each scene is written twice: as its database Id, or null when absent, and as the
                // ID that Preset.GetIdForTransfer gives for the processor.
                if (this.OnLevelPreset != null)
                {
                    writer.Write("OnPresetID", this.OnLevelPreset.Id);
                }
                else
                {
                    writer.Write("OnPresetID", (int?)null);
                }
                writer.Write("OnPresetIDForProcessor", Preset.GetIdForTransfer(this.OnLevelPreset));
                if (this.OffLevelPreset != null)
                {
                    writer.Write("OffPresetID", this.OffLevelPreset.Id);
                }
                else
                {
                    writer.Write("OffPresetID", (int?)null);
                }
                writer.Write("OffPresetIDForProcessor", Preset.GetIdForTransfer(this.OffLevelPreset));

                if (this.DoubleTapPreset != null)
                {
                    writer.Write("DoubleTapPresetId", this.DoubleTapPreset.Id);
                }
                else
                {
                    writer.Write("DoubleTapPresetId", (int?)null);
                }
                writer.Write("DoubleTapPresetIdForProcessor", Preset.GetIdForTransfer(this.DoubleTapPreset));

                if (this.HoldPreset != null)
                {
                    writer.Write("HoldPresetId", this.HoldPreset.Id);
                }
                else
                {
                    writer.Write("HoldPresetId", (int?)null);
                }
                writer.Write("HoldPresetIdForProcessor", Preset.GetIdForTransfer(this.HoldPreset));

                // Written from CanNotBeRaiseLowered, which depends on the first on and off
                // assignments.
                writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());
                // Dimmer LightingControlType should not be transfered to the Processor
                writer.Write("LightingControlType", (byte)lightingControlType);
                // VariableId is not transferred to Processor
                writer.Write("VariableId", (int?)null);

                writer.Write("Xid", this.Xid);
                this.WriteCommonProperties(writer);
            }

            // Written in both the deleted and the normal case.
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        /// <summary>
        /// Only the press-on objects are reported. Off and double tap hold the same objects through
        /// mirroring.
        /// </summary>
        public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
        {
            return OnLevelPreset.GetListOfAssignableObjects();
        }
        /// <summary>
        /// Adds the object to press on and applies template values. When double tap is allowed it
        /// also adds the object there and runs the update again, which reapplies the press-on
        /// values as well. Press off is not touched directly and gains its entry only through the
        /// press-on list handler, if that handler is hooked.
        /// </summary>
        internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            OnLevelPreset.AddNewPresetAssignment(assignableObject);
            UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);
            if (this.AllowDoubleTap.Value)
            {
                DoubleTapPreset.AddNewPresetAssignment(assignableObject);
                UpdatePresetAssignmentsForTemplateValues(assignableObject, templateProgrammingModelInfo);
            }
        }

        /// <summary>
        /// Casts the template info to the advanced-toggle variant, so any other info type throws
        /// InvalidCastException. Double tap is updated only when press on already holds the object.
        /// </summary>
        internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
        {
            PresetAssignment presetAssignment = OnLevelPreset.GetPresetAssignment(assignableObject);
            if (presetAssignment != null)
            {
                // Press-on assignments take their values from the template's on-preset info, and
                // double-tap assignments take theirs from its double-tap info.
                presetAssignment.UpdatePresetAssignmentsForTemplateValues(((TemplateAdvanceToggleProgrammingModelInfo)templateProgrammingModelInfo).TemplateOnPresetInfo.TemplatePresetAssignmentInfos);

                if (this.AllowDoubleTap.Value)
                {
                    presetAssignment = DoubleTapPreset.GetPresetAssignment(assignableObject);
                    if (presetAssignment != null)
                    {
                        presetAssignment.UpdatePresetAssignmentsForTemplateValues(((TemplateAdvanceToggleProgrammingModelInfo)templateProgrammingModelInfo).TemplateDoubleTapPresetInfo.TemplatePresetAssignmentInfos);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the object from on, double tap and hold. The press-off entry is removed by the
        /// press-on list handler when that handler is hooked.
        /// </summary>
        internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
        {
            OnLevelPreset.RemovePresetAssignment(assignableObject);
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.RemovePresetAssignment(assignableObject);
            }
            if (AllowHold != null)
            {
                if (AllowHold == true)
                {
                    HoldPreset.RemovePresetAssignment(assignableObject);
                }
            }
        }
        /// <summary>
        /// Does nothing at all while SuppressEvent is set, not even the base notification.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (!SuppressEvent)
            {
                base.OnPropertyChanged(propertyName);
                // When the OnLevelPreset property now refers to a shared preset, its whole content
                // is copied into off and double tap. Shared presets carry no per-change listeners
                // here. This expects a non-null press-on preset whenever the name matches.
                if (propertyName == "OnLevelPreset" && OnLevelPreset.IsShared)
                {
                    CopyPressOnPresetAssignmentsToPressOffAndDoubleTap();
                }

            }
        }
        /// <summary>
        /// Creates a new model through the target parent's own factory, copies the settings that
        /// apply to that parent, and clones the presets into the new containers. The clone is then
        /// recorded against this model in the clipboard cache.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            AdvancedToggleProgrammingModel newProgrammingModel = null;

            // Only keypad buttons, conditional states and sensor connections are handled. Any
            // other parent throws NotImplementedException.
            switch (parent.ObjectType)
            {
                case ObjectType.Button:
                    KeypadButton actionButton = (KeypadButton)parent;
                    actionButton.CreateProgrammingModel(ObjectType.AdvancedToggleProgrammingModel);
                    newProgrammingModel = (AdvancedToggleProgrammingModel)actionButton.ProgrammingModelContainer.ProgrammingModel;
                    break;
                case ObjectType.ConditionalState:
                    ConditionalState conditionalState = (ConditionalState)parent;
                    newProgrammingModel = (AdvancedToggleProgrammingModel)conditionalState.CreateProgrammingModel(ObjectType.AdvancedToggleProgrammingModel);
                    break;
                case ObjectType.SensorConnection:
                    ContactClosureInputSensorConnection sensorConnection = (ContactClosureInputSensorConnection)parent;
                    newProgrammingModel = (AdvancedToggleProgrammingModel)sensorConnection.CreateProgrammingModel(ObjectType.AdvancedToggleProgrammingModel);
                    break;
                default:
                    throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // oldButton is the keypad button above the new model, not above this one. Ordinary
            // buttons and parents without a button get the full single-child property copy.
            KeypadButton oldButton = newProgrammingModel.GetAncestorObject(ObjectType.Button) as KeypadButton;
            if (oldButton == null || (oldButton != null && !oldButton.IsDimmerOrGrafikTSliderButton))
            {
                this.CopySingleChildProperty(newProgrammingModel);
            }
            else if (oldButton != null && oldButton.IsDimmerOrGrafikTSliderButton)
            {
                // Preset assignments for both lohh and RAPT Dimmer haven't to be cloned.
                newProgrammingModel.AllowHold = true;
                // For dimmer or slider buttons, only hold, LED logic and possibly double tap are
                // set. The existing comment notes that preset assignments are not copied through
                // this path.
                newProgrammingModel.LedLogic = this.LedLogic;
                // Double tap is turned on only when the button's device-type flag is false.
                if (!oldButton.IsDeviceGrafikT)
                {
                    newProgrammingModel.AllowDoubleTap = true; //cloned double tap enabled
                }
            }

            // Handlers are removed and events suppressed on the clone while its presets are
            // filled, so the copies are not mirrored into one another. The previous SuppressEvent
            // value is restored afterwards rather than reset to false.
            newProgrammingModel.RemoveEventHandlers();
            bool suppressEventStatus = newProgrammingModel.SuppressEvent;
            newProgrammingModel.SuppressEvent = true;
            // Double tap and hold are cloned before on and off.
            if (CanCloneDoubleTap(newProgrammingModel))
            {
                if (newProgrammingModel.AllowDoubleTap == true)
                {
                    ClonePreset(DoubleTapPreset, newProgrammingModel, newProgrammingModel.DoubleTapPresetContainer);
                }
            }
            else if (oldButton != null && oldButton.IsDimmerOrGrafikTSliderButton && !oldButton.IsDeviceGrafikT)
            {
                // On dimmer or slider buttons where double tap cannot be cloned, the clone's
                // double-tap slot receives a copy of this model's press-on preset.
                this.ClonePreset(OnLevelPreset, newProgrammingModel, newProgrammingModel.DoubleTapPresetContainer);
            }

            if (CanCloneHoldPreset(newProgrammingModel))
            {
                if (newProgrammingModel.AllowHold == true)
                {
                    ClonePreset(HoldPreset, newProgrammingModel, newProgrammingModel.HoldPresetContainer);
                }
            }
            // On and off are always cloned, whatever the flags.
            ClonePreset(OnLevelPreset, newProgrammingModel, newProgrammingModel.OnLevelPresetContainer);
            ClonePreset(OffLevelPreset, newProgrammingModel, newProgrammingModel.OffLevelPresetContainer);
            newProgrammingModel.SuppressEvent = suppressEventStatus;
            // Maps the original to the clone so later clipboard work can find the copy.
            ClipboardContext.Instance.Cache.Add(this, newProgrammingModel);

            return newProgrammingModel;
        }

        /// <summary>
        /// Starts from whether double tap applies to the target model. For dimmer or slider
        /// buttons, this model's AllowDoubleTap must also be true; null counts as false.
        /// </summary>
        protected override bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
        {
            bool returnValue = copiedProgrammingModel.IsDoubleTapApplicable();
            KeypadButton oldButton = copiedProgrammingModel.GetAncestorObject(ObjectType.Button) as KeypadButton;
            if (oldButton != null && oldButton.IsDimmerOrGrafikTSliderButton)
            {
                // With C# precedence this reads (returnValue && AllowDoubleTap != null) ?
                // AllowDoubleTap.Value : false. It is true only when both conditions hold.
                returnValue = returnValue && (AllowDoubleTap != null) ? AllowDoubleTap.Value : false;
            }
            return returnValue;
        }
        /// <summary>
        /// Hold can be cloned only when the target is not under a sensor connection.
        /// </summary>
        protected override bool CanCloneHoldPreset(ProgrammingModel copiedProgrammingModel)
        {
            bool result = false;
            copiedProgrammingModel.GetAncestorObject(ObjectType.ControlStationDevice);
            // The target is treated as a keypad button exactly when it has no sensor-connection
            // ancestor.
            bool isKeypadButton = copiedProgrammingModel.GetAncestorObject(ObjectType.SensorConnection) == null ? true : false;
            result = isKeypadButton;

            // Without a control-station device ancestor, the result is just that keypad check. For
            // the two excluded device family and type values, this model's AllowHold must also be
            // true.
            ControlStationDevice deviceCopy = copiedProgrammingModel.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            if (deviceCopy != null)
            {
                if (deviceCopy.DeviceFamilyType == DeviceFamily.GrafikT ||
                    deviceCopy.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.InternetProtocolGrafikT)

                {
                    result = isKeypadButton && (AllowHold != null) ? (bool)AllowHold : false;
                }
                else
                {
                    result = isKeypadButton;
                }

                // Under any control-station device, a target that passes the programming check is
                // refused. The cast throws for a target that is not of this type.
                result = result && !((AdvancedToggleProgrammingModel)copiedProgrammingModel).IsProgrammedToRFPICO();
            }

            return result;
        }
        /// <summary>
        /// True only if the base comparison passes and every part below matches: hold time, held
        /// action when cloneable, the on and off presets, and hold and double tap as far as they
        /// can be cloned.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (base.IsCloneOfInternal(cloneDomainObject))
            {
                AdvancedToggleProgrammingModel programmingModel = (AdvancedToggleProgrammingModel)cloneDomainObject;
                // Casting to int? makes two null hold times compare equal.
                if ((int?)HoldTime == (int?)programmingModel.HoldTime &&
                    IsHeldButtonActionCloned(programmingModel) &&
                    OnLevelPreset.IsCloneOf(programmingModel.OnLevelPreset) &&
                    OffLevelPreset.IsCloneOf(programmingModel.OffLevelPreset) &&
                    IsHoldPresetClonned(programmingModel) && IsDoubleTapPresetClonned(programmingModel))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// When the target cannot take a held action, the action is not compared and counts as a
        /// match.
        /// </summary>
        private bool IsHeldButtonActionCloned(AdvancedToggleProgrammingModel clonedProgrammingModel)
        {
            bool isClone = true;
            if (clonedProgrammingModel.CanCloneHeldButtonAction())
            {
                isClone = HeldButtonAction == clonedProgrammingModel.HeldButtonAction;
            }
            return isClone;
        }
        /// <summary>
        /// Copies the base single-child properties, then the held action only when the target
        /// accepts one. This matches what IsHeldButtonActionCloned compares.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            AdvancedToggleProgrammingModel targetPm = (AdvancedToggleProgrammingModel)target;
            base.CopySingleChildPropertyInternal(targetPm);
            if (targetPm.CanCloneHeldButtonAction())
            {
                targetPm.HeldButtonAction = HeldButtonAction;
            }
        }
        /// <summary>
        /// Only the press-on preset takes preference values for new assignments. Off and double-tap
        /// entries are created by the mirroring code instead.
        /// </summary>
        internal override bool ShouldPresetUsePreferenceValueForPresetAssignment(Preset childPreset)
        {
            if (OnLevelPresetContainer.Preset == childPreset)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True when the first press-on entry, or the first press-off entry, targets a
        /// ModeSequence. Later entries are not examined.
        /// </summary>
        internal override bool CanNotBeRaiseLowered()
        {
            if (OnLevelPreset != null)
            {
                if (OnLevelPreset.ObservablePresetAssignments.Count > 0)
                {
                    if (OnLevelPreset.ObservablePresetAssignments[0].AssignableObject is ModeSequence || (OffLevelPreset.ObservablePresetAssignments.Count > 0 && OffLevelPreset.ObservablePresetAssignments[0].AssignableObject is ModeSequence))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Business rules pre-validate the new value before anything changes. The method returns
        /// the previous value, and a value equal to the current one changes nothing and raises
        /// nothing.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue = null;
            switch (propertyName)
            {
                // Unboxing with (bool) throws on null or on a non-bool value. Switching on creates
                // a new local double-tap preset and seeds it from press on; switching off clears
                // the container.
                case "AllowDoubleTap":
                    oldValue = this.AllowDoubleTap;
                    if (this.allowDoubleTap != (bool)propertyValue)
                    {
                        this.allowDoubleTap = (bool)propertyValue; //Just as a fallback if set via this method

                        // Example: press on holds A and B; enabling double tap creates an empty
                        // preset and InitializeDoubleTapPreset adds A and B, with HVAC groups
                        // added as unaffected entries.
                        if (this.allowDoubleTap == true)
                        {
                            DoubleTapPresetContainer.CreateNewLocalPreset();
                            InitializeDoubleTapPreset();
                        }
                        else
                        {
                            DoubleTapPresetContainer.Clear();
                        }
                        RaisePropertyChangeAndMarkDirty("AllowDoubleTap");
                    }
                    break;
                // Switching on creates an empty local hold preset. Nothing is copied into it,
                // because hold is never mirrored.
                case "AllowHold":
                    oldValue = this.AllowHold;
                    if (this.allowHold != (bool)propertyValue)
                    {
                        this.allowHold = (bool)propertyValue; //Just as a fallback if set via this method
                        if (this.allowHold == true)
                        {
                            HoldPresetContainer.CreateNewLocalPreset();
                        }
                        else
                        {
                            HoldPresetContainer.Clear();
                        }
                        RaisePropertyChangeAndMarkDirty("AllowHold");
                    }
                    break;
                // The value must be a boxed byte. A boxed int would throw InvalidCastException on
                // unboxing.
                case "HoldTime":
                    oldValue = this.HoldTime;
                    // The comparison is made as int?, so a null stored hold time always counts as
                    // different and the new value is applied.
                    if ((int?)holdTime != (byte)propertyValue)
                    {
                        holdTime = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("HoldTime");
                    }
                    break;

                // These keys differ from the property names "OnLevelPreset" and "OffLevelPreset".
                // They go through the property setters, so the container notifications and their
                // re-sync still run.
                case "OnPreset":
                    oldValue = this.OnLevelPreset;
                    this.OnLevelPreset = (Preset)propertyValue;
                    break;
                case "OffPreset":
                    oldValue = this.OffLevelPreset;
                    this.OffLevelPreset = (Preset)propertyValue;
                    break;
                case "DoubleTapPreset":
                    oldValue = this.DoubleTapPreset;
                    this.DoubleTapPreset = (Preset)propertyValue;
                    break;
                // Unknown names, including HeldButtonAction and LED logic, are handled by the base
                // model.
                default:
                    {
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;

                    }
            }
            return oldValue;
        }

        /// <summary>
        /// Registers the model for transfer to the same processors as its parent. It is skipped
        /// entirely when a control-station or enclosure ancestor is manually programmed.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ControlStationDevice keypad = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            if (keypad != null && keypad.IsManuallyProgrammed)
            {
                return; //Do not transfer this to device if the device is manually prgrammed
            }

            EnclosureDevice enclosure = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
            if (enclosure != null && enclosure.IsManuallyProgrammed)
            {
                return; //Do not transfer this to device if the device is manually prgrammed
            }

            // The parent's precomputed processor list is reused instead of computing one for this
            // model.
            ReadOnlyCollection<uint> transferToIds = BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcessorId = BelridorParent.MasterProcessorId;
            // Nothing is registered when the parent has no target processors or no master
            // processor.
            if (transferToIds.Count > 0 && masterProcessorId.HasValue) //make sure that the events are hooked up after compile if the programming has been transferred.
            {
                ObjectToProcessorMap.Add(this, transferToIds, masterProcessorId); // use the ids from the parent as they have been computed
            }
        }

        /// <summary>
        /// Maps a mock preset type to the matching scene. Hold has no mapping, and any unlisted
        /// type returns null.
        /// </summary>
        internal Preset GetChildPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            if (presetType == PresetMockObjectType.OnPreset)
            {
                preset = OnLevelPreset;
            }
            else if (presetType == PresetMockObjectType.OffPreset)
            {
                preset = OffLevelPreset;
            }
            else if (presetType == PresetMockObjectType.DoubleTap)
            {
                preset = DoubleTapPreset;
            }
            return preset;
        }

        /// <summary>
        /// For on and off, the existing preset is replaced by a new local one. Double tap is
        /// obtained by setting AllowDoubleTap to true rather than through its container directly.
        /// </summary>
        internal Preset AddNewLocalPresetForPresetType(PresetMockObjectType presetType)
        {
            Preset preset = null;
            if (presetType == PresetMockObjectType.OnPreset)
            {
                OnLevelPresetContainer.CreateNewLocalPreset();
                preset = OnLevelPreset;
            }
            else if (presetType == PresetMockObjectType.OffPreset)
            {
                OffLevelPresetContainer.CreateNewLocalPreset();
                preset = OffLevelPreset;
            }
            else if (presetType == PresetMockObjectType.DoubleTap)
            {
                // Whatever preset double tap has after the flag is set is returned; the container
                // is not touched here.
                AllowDoubleTap = true;
                preset = DoubleTapPreset;
            }
            return preset;
        }

        /// <summary>
        /// Counts how many scene slots hold a preset with the same Id as the argument, from 0 to 4.
        /// Example: one shared preset used for both press on and press off gives 2. The argument
        /// must not be null.
        /// </summary>
        internal override int GetPresetReferenceCount(Preset preset)
        {
            int count = 0;
            if (OnLevelPreset == null)
            {
                Log.LogWarning("{PropertyName} was null in {MethodName}", "OnLevelPreset", "GetPresetReferenceCount");
            }
            else if (OnLevelPreset.Id == preset.Id)
            {
                count++;
            }

            if (OffLevelPreset == null)
            {
                Log.LogWarning("{PropertyName} was null in {MethodName}", "OffLevelPreset", "GetPresetReferenceCount");
            }
            else if (OffLevelPreset.Id == preset.Id)
            {
                count++;
            }

            // Hold and double-tap slots count only while their flag is true. A null slot logs a
            // warning and adds nothing.
            if (AllowHold == true)
            {
                if (HoldPreset == null)
                {
                    Log.LogWarning("{PropertyName} was null in {MethodName}", "HoldPreset", "GetPresetReferenceCount");
                }
                else if (HoldPreset.Id == preset.Id)
                {
                    count++;
                }
            }

            if (AllowDoubleTap == true)
            {
                if (DoubleTapPreset == null)
                {
                    Log.LogWarning("{PropertyName} was null in {MethodName}", "DoubleTapPreset", "GetPresetReferenceCount");
                }
                else if (DoubleTapPreset.Id == preset.Id)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Turns the double-tap flag off before clearing the slot.
        /// </summary>
        void OrphanDoubleTapPreset()
        {
            AllowDoubleTap = false;
            DoubleTapPreset = null;
        }

        /// <summary>
        /// Clears only the slot; the preset's own assignments are untouched.
        /// </summary>
        void OrphanOnPreset()
        {
            OnLevelPreset = null;
        }

        void OrphanOffPreset()
        {
            OffLevelPreset = null;
        }

        /// <summary>
        /// Mirrors one new press-on entry into press off and double tap when they lack its object
        /// and command group. It then hooks the on entry, and any newly created off entry, exactly
        /// once.
        /// </summary>
        void OnPresetAssignmentAddedOnOnLevelPreset(PresetAssignment onLevelPresetAssignment, int itemIndex)
        {
            AssignmentCommandType commandType = AssignmentCommandType.Unknown;
            commandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(onLevelPresetAssignment);
            PresetAssignment offLevelPresetAssignment = null;
            // Dimmer local loads are never mirrored into press off, though they can still reach
            // double tap.
            if (!onLevelPresetAssignment.IsDimmerLocalLoad)
            {
                // A match needs both the assignable object and the command group, so the same
                // object in a different group counts as missing.
                if (this.OffLevelPreset.ContainsAssignableObject(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup) == false)
                {
                    offLevelPresetAssignment = OffLevelPreset.AddDefaultOffPresetAssignment(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup);
                    // Occupancy and HVAC command types are carried over. The new off entry
                    // otherwise keeps the command type that AddDefaultOffPresetAssignment gave it.
                    if (onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                        onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate ||
                        onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.HvacZone)
                    {
                        offLevelPresetAssignment.AssignmentCommandType = onLevelPresetAssignment.AssignmentCommandType;
                    }
                }
            }
            // Reading AllowDoubleTap.Value expects the flag to be non-null.
            if (AllowDoubleTap.Value)
            {
                if (this.DoubleTapPreset.ContainsAssignableObject(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup) == false)
                {
                    // HVACData and TemperatureSensors entries go into double tap as unaffected
                    // entries. Others get the object's default command type at the same index as
                    // in press on.
                    if (onLevelPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HVACData || onLevelPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
                    {
                        DoubleTapPreset.AddNewUnaffectedPresetAssignment(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup);
                    }
                    else
                    {
                        DoubleTapPreset.AddNewPresetAssignment(itemIndex, onLevelPresetAssignment.AssignableObject, commandType);
                    }
                }
            }
            // Removing before adding keeps a single subscription even when an entry is replayed
            // several times.
            onLevelPresetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
            onLevelPresetAssignment.PropertyChanged += onLevelPresetAssignment_PropertyChanged;
            if (offLevelPresetAssignment != null)
            {
                offLevelPresetAssignment.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                offLevelPresetAssignment.PropertyChanged += offLevelPresetAssignment_PropertyChanged;
            }
        }
        /// <summary>
        /// The reverse of the press-on path. A new press-off entry gains matching press-on and
        /// double-tap entries at the same index when they are missing, and both sides are then
        /// hooked once.
        /// </summary>
        void OnPresetAssignmentAddedOnPressOffPreset(PresetAssignment presetAssignmentAddedOnOffPreset, int itemIndex)
        {
            AssignmentCommandType commandType = AssignmentCommandType.Unknown;
            // Occupancy command types are kept from the off entry; every other type falls back to
            // the object's default.
            if (presetAssignmentAddedOnOffPreset.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                presetAssignmentAddedOnOffPreset.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
            {
                commandType = presetAssignmentAddedOnOffPreset.AssignmentCommandType;
            }
            else
            {
                commandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignmentAddedOnOffPreset);
            }

            PresetAssignment presetAssignment = presetAssignmentAddedOnOffPreset;
            // When press on already has the object, presetAssignment stays as the off entry itself
            // and no press-on entry is created.
            if (OnLevelPreset.ContainsAssignableObject(presetAssignmentAddedOnOffPreset.AssignableObject, presetAssignmentAddedOnOffPreset.AssignmentCommandGroup) == false)
            {
                presetAssignment = OnLevelPreset.AddNewPresetAssignment(itemIndex, presetAssignmentAddedOnOffPreset.AssignableObject, commandType);
            }
            if (AllowDoubleTap.Value)
            {
                if (DoubleTapPreset.ContainsAssignableObject(presetAssignmentAddedOnOffPreset.AssignableObject, presetAssignmentAddedOnOffPreset.AssignmentCommandGroup) == false)
                {

                    DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignmentAddedOnOffPreset.AssignableObject, commandType);
                }
            }
            // All removals are done before the additions, so each assignment ends with a single
            // subscription.
            presetAssignmentAddedOnOffPreset.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
            presetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
            presetAssignmentAddedOnOffPreset.PropertyChanged += offLevelPresetAssignment_PropertyChanged;
            presetAssignment.PropertyChanged += onLevelPresetAssignment_PropertyChanged;

        }

        /// <summary>
        /// When hold can be cloned, AllowHold must be non-null and the two hold presets must both
        /// be null or be clones. When it cannot, the hold preset is not compared.
        /// </summary>
        private bool IsHoldPresetClonned(AdvancedToggleProgrammingModel clonedProgrammingModel)
        {
            if (CanCloneHoldPreset(clonedProgrammingModel))
            {
                return AllowHold != null &&
                        ((HoldPreset == null && clonedProgrammingModel.HoldPreset == null) ||
                         HoldPreset.IsCloneOf(clonedProgrammingModel.HoldPreset));
            }
            return true;
        }

        /// <summary>
        /// Same scheme as the hold check, driven by CanCloneDoubleTap and AllowDoubleTap.
        /// </summary>
        private bool IsDoubleTapPresetClonned(AdvancedToggleProgrammingModel clonedProgrammingModel)
        {
            if (CanCloneDoubleTap(clonedProgrammingModel))
            {
                return AllowDoubleTap != null &&
                       ((DoubleTapPreset == null && clonedProgrammingModel.DoubleTapPreset == null) ||
                        DoubleTapPreset.IsCloneOf(clonedProgrammingModel.DoubleTapPreset));
            }
            return true;
        }

        /// <summary>
        /// A global press-on preset is dropped from this model, while a local one is kept. The
        /// press-on slot must not be null.
        /// </summary>
        public void RemoveGlobalOnPreset()
        {
            if (this.OnLevelPreset.IsGlobal)
            {
                this.OnLevelPreset = null;
            }
        }

        public void RemoveGlobalOffPreset()
        {
            if (this.OffLevelPreset.IsGlobal)
            {
                this.OffLevelPreset = null;
            }
        }

        public void RemoveGlobalDoubleTapPreset()
        {
            if (AllowDoubleTap.Value && this.DoubleTapPreset.IsGlobal)
            {
                this.DoubleTapPreset = null;
            }
        }
        /// <summary>
        /// Builds press off from press on when a model is converted through LoadState.
        /// </summary>
        private void InitializeOffPresetAssignments()
        {
            if (this.OnLevelPreset == null)
            {
                return; //If there is no OnLevelProgramming , no child preset assignments to initialize.
            }

            // Assumes a press-off preset exists whenever press on does.
            ReadOnlyCollection<PresetAssignment> onLevelPresetAssignments = OnLevelPreset.GetChildPresetAssignments();

            if (OffLevelPreset.GetChildPresetAssignments().Count == onLevelPresetAssignments.Count) //Can be done , else logic below will act up
            {
                return;
            }


            // Every press-on entry gets a new default off entry, without checking what press off
            // already holds. Example: three on entries and an empty off preset give three off
            // entries.
            if (onLevelPresetAssignments.Count > 0)
            {
                OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged; //Need to unhook it, since there can be times when the OffLevel Programming is tagged as Mock programming, i.e. those cannot be manually deleted, and they are controlled by the preset assignment changes on the Preset. 

                // Unlike the per-entry add path, only occupancy command types are copied here;
                // HVAC types are not.
                foreach (PresetAssignment onLevelPresetAssignment in onLevelPresetAssignments)
                {
                    //Add Default Off Preset Assignments for each child preset assignment on the Press Preset.
                    PresetAssignment offLevelPresetAssignment = OffLevelPreset.AddDefaultOffPresetAssignment(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup);
                    if (onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                        onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
                    {
                        offLevelPresetAssignment.AssignmentCommandType = onLevelPresetAssignment.AssignmentCommandType;
                    }

                    onLevelPresetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                    offLevelPresetAssignment.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                    onLevelPresetAssignment.PropertyChanged += onLevelPresetAssignment_PropertyChanged;
                    offLevelPresetAssignment.PropertyChanged += offLevelPresetAssignment_PropertyChanged;
                }

                OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;
            }
        }
        /// <summary>
        /// Seeds a newly created double-tap preset from press on. SetPropertyInternal calls it
        /// right after creating that preset. Entries are appended in press-on order, and objects
        /// double tap already has are skipped.
        /// </summary>
        private void InitializeDoubleTapPreset()
        {
            if (this.OnLevelPreset == null)
            {
                return; //Cannot select the DT for the keypad depending on the OnLevelProgramming, hence the preset assignments cannot be initialized.
            }
            ReadOnlyCollection<PresetAssignment> onLevelPresetAssignments = OnLevelPreset.GetChildPresetAssignments();

            // When the counts are already equal, the presets are assumed to correspond one to one
            // and nothing is added.
            if (DoubleTapPreset.GetChildPresetAssignments().Count == onLevelPresetAssignments.Count) // Count can same if there are 1-1 mapp for press-On and DT
            {
                return;
            }

            if (onLevelPresetAssignments.Count > 0)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;

                AssignmentCommandType commandType = AssignmentCommandType.Unknown;

                // HVACData and TemperatureSensors groups become unaffected entries. Everything else
                // gets the default command type for its object.
                foreach (PresetAssignment onLevelPresetAssignment in onLevelPresetAssignments)
                {
                    if (DoubleTapPreset.ContainsAssignableObject(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup) == false)
                    {
                        commandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(onLevelPresetAssignment);
                        {
                            if (onLevelPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HVACData ||
                                onLevelPresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
                            {
                                DoubleTapPreset.AddNewUnaffectedPresetAssignment(onLevelPresetAssignment.AssignableObject, onLevelPresetAssignment.AssignmentCommandGroup);
                            }
                            else
                            {
                                DoubleTapPreset.AddNewPresetAssignment(onLevelPresetAssignment.AssignableObject, commandType);
                            }
                        }
                    }
                }

                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }
        }

        /// <summary>
        /// Rebuilds press off from a shared press-on preset. It throws BelridorException when press
        /// on is not shared.
        /// </summary>
        private void CopyPressOnPresetAssignmentsToPressOffAndDoubleTap()
        {
            // All three list handlers are detached first, so emptying press off and refilling it
            // cannot mirror back into press on.
            if (OnLevelPreset.IsShared == false)
                throw new BelridorException("OnLevelPreset is not an Shared Preset");

            OnLevelPreset.BelridorListChanged -= onLevelPreset_BelridorListChanged;
            OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            }
            // Press off is emptied, but double tap is not. Existing double-tap entries stay, and
            // only missing objects are added.
            OffLevelPreset.RemoveAllPresetAssignments();

            // Each press-on entry is replayed with its own index, so the order of press off
            // follows press on.
            for (int i = 0; i < OnLevelPreset.ObservablePresetAssignments.Count; i++)
                OnPresetAssignmentAddedOnOnLevelPreset(OnLevelPreset.ObservablePresetAssignments[i], i);

            OnLevelPreset.BelridorListChanged += onLevelPreset_BelridorListChanged;
            OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }
        }

        /// <summary>
        /// When the press-off preset is replaced, its entries are replayed into press on and double
        /// tap. There is no shared-preset check here, unlike the press-on side, and a non-null
        /// press-on preset is expected.
        /// </summary>
        void offLevelPresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Preset")
            {
                if (AllowDoubleTap.GetValueOrDefault())
                {
                    DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
                }
                OnLevelPreset.BelridorListChanged -= onLevelPreset_BelridorListChanged;
                for (int i = 0; i < OffLevelPreset.ObservablePresetAssignments.Count; i++)
                    OnPresetAssignmentAddedOnPressOffPreset(OffLevelPreset.ObservablePresetAssignments[i], i);
                if (AllowDoubleTap.GetValueOrDefault())
                {
                    DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
                }
                OnLevelPreset.BelridorListChanged += onLevelPreset_BelridorListChanged;
            }
        }

        /// <summary>
        /// Entry point for press-on list changes; the work is done by the shared method below.
        /// </summary>
        void onLevelPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            UpdateDependentPresetsOnPressPresetProgrammingChange(e.ObjectAffected as PresetAssignment, e.ItemIndex, e.ChangeType);
        }

        /// <summary>
        /// Applies one press-on list change to press off and double tap. It does nothing when press
        /// off is missing or the affected object is not a PresetAssignment.
        /// </summary>
        internal override void UpdateDependentPresetsOnPressPresetProgrammingChange(PresetAssignment presetAssignment, int itemIndex, BelridorListChangedType changeType)
        {
            if (OffLevelPreset == null || presetAssignment == null)
            {
                return;
            }
            // The off and double-tap list handlers are detached while their presets are edited, so
            // edits are not pushed back into press on.
            OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            }

            switch (changeType)
            {
                case BelridorListChangedType.ItemAdded:
                    OnPresetAssignmentAddedOnOnLevelPreset(presetAssignment, itemIndex);
                    break;

                // The removed entry's handler is dropped, and the off entry with the same object
                // and command group is detached and removed. Double tap loses its entry only when
                // the product supports double tap.
                case BelridorListChangedType.ItemDeleted:
                    presetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                    PresetAssignment offLevelPA = OffLevelPreset.GetPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                    if (offLevelPA != null)
                    {
                        offLevelPA.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                        OffLevelPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                    }
                    // When the product lacks double-tap support, its entry stays in the double-tap
                    // preset.
                    if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
                    {
                        if (AllowDoubleTap.Value)
                        {
                            DoubleTapPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                        }
                    }
                    break;

                // Each of off and double tap has the assignment moved only when it does not
                // already hold that object and command group.
                case BelridorListChangedType.ItemMoved:
                    if (OffLevelPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup) == false)
                    {
                        OffLevelPreset.MovePresetAssignment(itemIndex, presetAssignment);
                    }
                    if (AllowDoubleTap.Value && DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup) == false)
                    {
                        DoubleTapPreset.MovePresetAssignment(itemIndex, presetAssignment);
                    }
                    break;
            }

            OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }
        }
        /// <summary>
        /// The view-number parameter is copied to the press-off entry for the same object. The
        /// view-change parameter is copied only for one specific value; any other value sets the
        /// off entry's view change to 0. Only ViewToggle control types are affected.
        /// </summary>
        public override void PresetAssignmentCommandParameterUpdated(AssignmentCommandParameter parameter, PresetAssignment presetAssignment)
        {
            // Varients between ViewToggle processor model and Advanced Toggle model(RA3 representation of ViewToggle
            // programming) have been resolved with logic here.            
            if (this.LightingControlType == LightingControlType.ViewToggle)
            {
                if (parameter.ParameterType == AssignmentCommandParameterType.ViewNumber)
                {
                    PresetAssignment toggleOffParAssignment = OffLevelPreset.GetPresetAssignment(presetAssignment.AssignableObject);
                    if (toggleOffParAssignment != null)
                    {
                        toggleOffParAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.ViewNumber, parameter.ParameterValue);
                    }
                }
                else if (parameter.ParameterType == AssignmentCommandParameterType.ViewChange)
                {
                    PresetAssignment toggleOffParAssignment = OffLevelPreset.GetPresetAssignment(presetAssignment.AssignableObject);
                    if (toggleOffParAssignment != null)
                    {
                        // Example: a press-on view-change value other than 0xFF00 gives the off
                        // entry 0, while 0xFF00 itself is copied unchanged.
                        if (parameter.ParameterValue == 0xFF00)
                        {
                            toggleOffParAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.ViewChange, parameter.ParameterValue);
                        }
                        else
                        {
                            toggleOffParAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.ViewChange, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles property changes on a single press-on entry. Command-type changes are copied to
        /// press off, and deleted entries stop being watched.
        /// </summary>
        void onLevelPresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AssignmentCommandType":
                    PresetAssignment onLevelPresetAssignment = (PresetAssignment)sender;
                    IAssignableObject assignableObject = onLevelPresetAssignment.AssignableObject;
                    // Only OccupancyGroup objects that press off also holds are affected. HVAC
                    // command-type changes travel only from off to on, through the handler further
                    // below.
                    if (OffLevelPreset.ContainsAssignableObject(assignableObject, onLevelPresetAssignment.AssignmentCommandGroup) && assignableObject is OccupancyGroup)
                    {
                        PresetAssignment offLevelPresetAssignment = OffLevelPreset.GetPresetAssignment(assignableObject, onLevelPresetAssignment.AssignmentCommandGroup);
                        if (onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevel ||
                            onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                            onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel ||
                            onLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
                        {
                            SetAssignmentCommandTypeOnPropetyChanged(onLevelPresetAssignment, offLevelPresetAssignment);
                        }
                    }
                    break;

                // A deleted entry unsubscribes itself, so no handler references remain on it.
                case "IsDeleted":
                    PresetAssignment presettAssignment = (PresetAssignment)sender;
                    if (presettAssignment.IsDeleted)
                    {
                        presettAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                    }
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Mirrors one press-off list change into press on and double tap. It does nothing when
        /// press on is missing or the affected object is not a PresetAssignment.
        /// </summary>
        void offLevelPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            if (OnLevelPreset == null)
                return;
            PresetAssignment offLevelPresetAssignment = e.ObjectAffected as PresetAssignment;
            if (offLevelPresetAssignment == null)
                return;
            // The press-on and double-tap handlers are detached so the mirrored edits do not come
            // back into press off. The press-off handler stays hooked because this event came from
            // it.
            OnLevelPreset.BelridorListChanged -= onLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
            }
            switch (e.ChangeType)
            {
                case BelridorListChangedType.ItemAdded:
                    OnPresetAssignmentAddedOnPressOffPreset(offLevelPresetAssignment, e.ItemIndex);
                    break;
                // Removing an off entry removes the press-on entry for the same object and group.
                // Double tap loses its entry only when the product supports double tap.
                case BelridorListChangedType.ItemDeleted:
                    offLevelPresetAssignment.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                    PresetAssignment onLevelPresetAssignment = OnLevelPreset.GetPresetAssignment(offLevelPresetAssignment.AssignableObject, offLevelPresetAssignment.AssignmentCommandGroup);
                    if (onLevelPresetAssignment != null)
                    {
                        onLevelPresetAssignment.PropertyChanged -= onLevelPresetAssignment_PropertyChanged;
                        OnLevelPreset.RemovePresetAssignment(offLevelPresetAssignment.AssignableObject, offLevelPresetAssignment.AssignmentCommandGroup);
                    }
                    if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
                    {
                        if (AllowDoubleTap.Value)
                        {
                            DoubleTapPreset.RemovePresetAssignment(offLevelPresetAssignment.AssignableObject, offLevelPresetAssignment.AssignmentCommandGroup);
                        }
                    }
                    break;
                case BelridorListChangedType.ItemMoved:
                    if (OnLevelPreset.ContainsAssignableObject(offLevelPresetAssignment.AssignableObject, offLevelPresetAssignment.AssignmentCommandGroup) == false)
                    {
                        OnLevelPreset.MovePresetAssignment(e.ItemIndex, offLevelPresetAssignment);
                    }
                    if (AllowDoubleTap.Value && DoubleTapPreset.ContainsAssignableObject(offLevelPresetAssignment.AssignableObject, offLevelPresetAssignment.AssignmentCommandGroup) == false)
                    {
                        DoubleTapPreset.MovePresetAssignment(e.ItemIndex, offLevelPresetAssignment);
                    }
                    break;
            }

            OnLevelPreset.BelridorListChanged += onLevelPreset_BelridorListChanged;
            if (AllowDoubleTap.Value)
            {
                DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
            }

        }
        /// <summary>
        /// Off-side counterpart of the press-on entry handler. It also accepts HVACZone objects and
        /// the HvacZone command type.
        /// </summary>
        void offLevelPresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AssignmentCommandType":
                    PresetAssignment offLevelPresetAssignment = (PresetAssignment)sender;
                    IAssignableObject assignableObject = offLevelPresetAssignment.AssignableObject;
                    // The change is copied only when press on holds the same object and group and
                    // the object is an occupancy group or HVAC zone.
                    if (OnLevelPreset.ContainsAssignableObject(assignableObject, offLevelPresetAssignment.AssignmentCommandGroup) && (assignableObject is OccupancyGroup || assignableObject is HVACZone))
                    {
                        PresetAssignment onLevelPresetAssignment = OnLevelPreset.GetPresetAssignment(assignableObject, offLevelPresetAssignment.AssignmentCommandGroup);
                        if (offLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevel ||
                            offLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                            offLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel ||
                            offLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.HvacZone ||
                            offLevelPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
                        {
                            SetAssignmentCommandTypeOnPropetyChanged(offLevelPresetAssignment, onLevelPresetAssignment);
                        }
                    }
                    break;

                case "IsDeleted":
                    PresetAssignment presetAssignment1 = (PresetAssignment)sender;
                    if (presetAssignment1.IsDeleted)
                    {
                        presetAssignment1.PropertyChanged -= offLevelPresetAssignment_PropertyChanged;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the command type to the other entry only for the five occupancy and HVAC types.
        /// Any other type leaves the target unchanged.
        /// </summary>
        private void SetAssignmentCommandTypeOnPropetyChanged(PresetAssignment sourcePresetAssignment, PresetAssignment targetPresetAssignment)
        {
            if (sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevel ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.HvacZone ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
            {
                targetPresetAssignment.AssignmentCommandType = sourcePresetAssignment.AssignmentCommandType;
            }
        }

        /// <summary>
        /// Mirrors one double-tap list change into press on and press off.
        /// </summary>
        void doubleTapPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // A null AllowDoubleTap does not match false, so the handler still runs in that case.
            if (OnLevelPreset == null || AllowDoubleTap == false)
            {
                return;
            }
            PresetAssignment doubleTapPresetAssignment = e.ObjectAffected as PresetAssignment;
            if (doubleTapPresetAssignment == null)
                return;
            OffLevelPreset.BelridorListChanged -= offLevelPreset_BelridorListChanged;
            OnLevelPreset.BelridorListChanged -= onLevelPreset_BelridorListChanged;
            // With double-tap support, additions, removals and moves all reach both presets, and
            // additions use the default command type for the entry's command group. Without
            // support, only removals are mirrored, and only when press on holds the object.
            if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
            {
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        AssignmentCommandType commandtype = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(doubleTapPresetAssignment.AssignmentCommandGroup);
                        OnLevelPreset.AddNewPresetAssignment(e.ItemIndex, doubleTapPresetAssignment.AssignableObject, commandtype);
                        OffLevelPreset.AddNewPresetAssignment(e.ItemIndex, doubleTapPresetAssignment.AssignableObject, commandtype);
                        break;
                    case BelridorListChangedType.ItemDeleted:
                        OnLevelPreset.RemovePresetAssignment(doubleTapPresetAssignment.AssignableObject, doubleTapPresetAssignment.AssignmentCommandGroup);
                        OffLevelPreset.RemovePresetAssignment(doubleTapPresetAssignment.AssignableObject, doubleTapPresetAssignment.AssignmentCommandGroup);
                        break;
                    case BelridorListChangedType.ItemMoved:
                        OnLevelPreset.MovePresetAssignment(e.ItemIndex, doubleTapPresetAssignment);
                        OffLevelPreset.MovePresetAssignment(e.ItemIndex, doubleTapPresetAssignment);
                        break;
                }
            }
            else
            {
                // The command type is worked out here even though only the removal branch follows,
                // and that branch does not use it.
                AssignmentCommandType commandtype = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(doubleTapPresetAssignment.AssignmentCommandGroup);
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.ItemDeleted:
                        if (OnLevelPreset.ContainsAssignableObject(doubleTapPresetAssignment.AssignableObject, doubleTapPresetAssignment.AssignmentCommandGroup))
                        {
                            OnLevelPreset.RemovePresetAssignment(doubleTapPresetAssignment.AssignableObject, doubleTapPresetAssignment.AssignmentCommandGroup);
                            OffLevelPreset.RemovePresetAssignment(doubleTapPresetAssignment.AssignableObject, doubleTapPresetAssignment.AssignmentCommandGroup);
                        }
                        break;
                }
            }
            // The double-tap handler was never detached here, so only the press-on and press-off
            // handlers are reattached.
            OnLevelPreset.BelridorListChanged += onLevelPreset_BelridorListChanged;
            OffLevelPreset.BelridorListChanged += offLevelPreset_BelridorListChanged;

        }
        /// <summary>
        /// Wraps the parent ID in a lazy reference that is fetched through the parent type's own
        /// Fetch function. Any unlisted parent type leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.SensorConnection:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
                    break;
                case ObjectType.Button:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
                    break;
                case ObjectType.TimeClockEvent:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEvent.Fetch));
                    break;
                case ObjectType.PartitionWall:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
                    break;
                case ObjectType.ConditionalState:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
                    break;
            }
        }
        /// <summary>
        /// Resets double tap, hold, hold time and the stop-shades flag to off or zero, then applies
        /// project preferences.
        /// </summary>
        internal override void InitializeDefaultValuesFromPreference()
        {
            this.allowDoubleTap = false;
            this.allowHold = false;
            this.holdTime = 0;
            this.stopQedShadesIfMoving = false;

            // Models under a time clock event or the domain stop after the reset. They skip the
            // base defaults and every preference lookup.
            if ((BelridorParent is TimeClockEvent) || (BelridorParent is Domain))
            {
                return;
            }

            base.InitializeDefaultValuesFromPreference();
            PreferenceDomainObjectBase ledlogicpreference = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel);
            PreferenceDomainObjectBase heldButtonActionTypePreference = GetProjectPreference(PreferenceInfoType.Keypads_DefaultHeldButtonAction);

            // A hold time taken from existing programming models takes priority. Only when none is
            // found is the hold-time preference read, after which the existing-keypad adjustment
            // is applied.
            if (SetHoldTimeForVariableProgrammingFromExistingProgrammingModels() == false)
            {
                PreferenceDomainObjectBase holdTimePreference = GetProjectPreference(PreferenceInfoType.Blind_Hold_Time);
                if (holdTimePreference != null)
                {
                    holdTime = Convert.ToByte(holdTimePreference.PreferenceValue);
                    SetHoldTimeForHWIKeypadFromExistingProgrammingModel();
                }
            }

            if (ledlogicpreference != null)
            {
                this.LedLogic = (LedLogicType)ledlogicpreference.PreferenceValue;
            }

            // The default held-button action preference is applied only where
            // IsHeldButtonActionAllowed is true. Elsewhere the stored value is left as it is.
            if (IsHeldButtonActionAllowed && heldButtonActionTypePreference != null)
            {
                heldButtonAction = (HeldButtonActionType)heldButtonActionTypePreference.PreferenceValue;
            }
        }
    }
}
