/*
 * Wraps a Preset domain object for the WPF layer. Most queries and edits are forwarded to the
 * Preset, and each PresetAssignment it returns is turned into a model view through
 * PresetAssignmentModelViewCollection.GetModelView. Most add overloads first look for an existing
 * assignment for the same assignable object, or for the same object with a given command group or
 * type, and create one only when none is found, so repeated calls return the same model view.
 * Copying from another preset walks the source assignments, reuses or creates a matching
 * assignment here, and then copies command type, timing, level and thermostat fields. Bulk
 * deletion is followed by recounting the active-object counters on every cached AreaModelView. The
 * where-programmed members push this preset into the child lists of the triggers and programming
 * models that use it, collect assignment children in ChildItemsForWhereProgrammed, and compose the
 * report text from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    public partial class PresetModelView : DomainControlModelViewBase,
                                   IParentModelViewType<DomainModelView, Domain>,
                                   IParentModelViewType<ProgrammingModelView, ProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, AdvancedToggleProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, DualActionProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, MasterRaiseLowerProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, SimpleConditionalProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, SimpleDualActionProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, SingleActionProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, SingleSceneRaiseLowerProgrammingModel>,
                                   IParentModelViewType<ProgrammingModelView, ToggleProgrammingModel>,
                                   IParentModelViewType<SequenceModelView, Sequence>,
                                   IParentModelViewType<SecurityModeSequenceModelView, SecurityModeSequence>,
                                   IParentModelViewType<SequenceStepModelView, SequenceStep>,
                                   IParentModelViewType<SecurityModeSequenceStepModelView, SecurityModeSequenceStep>,
                                   IParentModelViewType<InfraredSensorConnectionModelView, InfraredSensorConnection>,
                                   IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
                                   IParentModelViewType<AdvancedConditionalProgrammingModelView, AdvancedConditionalProgrammingModel>,
                                   IParentModelViewType<AreaModelView, Area>
    {
        #region Private variables

        private PresetAssignmentModelViewCollection presetAssignmentModelViewCollection = null;
        // Backs ExcludeUnaffectedCommandTypes. Its only reader in this class is the one-argument
        // copy overload, which passes it on as the flag for skipping ActivatedUnaffected
        // assignments.
        private bool excludeUnaffectedCommandTypes = false;
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the underlying preset DomainObject as a Preset type
        /// </summary>
        public Preset Preset
        {
            get
            {
                // The 'as' cast yields null when DomainObject is not a Preset. Every member below
                // dereferences Preset without a check, so they all rely on DomainObject being a
                // Preset.
                return DomainObject as Preset;
            }
        }

        /// <summary>
        /// The assignments of the preset, built on first read over its observable assignments; changes keep the security assignments and shade programming in sync.
        /// </summary>
        public PresetAssignmentModelViewCollection PresetAssignmentModelViewCollection
        {
            get
            {
                if (this.presetAssignmentModelViewCollection == null)
                {
                    this.presetAssignmentModelViewCollection = new PresetAssignmentModelViewCollection(this.Preset.ObservablePresetAssignments, this);
                    this.presetAssignmentModelViewCollection.CollectionChanged += presetAssignmentModelViewCollection_CollectionChanged;
                }
                return this.presetAssignmentModelViewCollection;
            }
        }

        public bool IsGPDPreset
        {
            get
            {
                return Preset.IsGPDPreset;
            }
            set
            {
                Preset.IsGPDPreset = value;
            }
        }
        public bool IsAppliedOnProgramming
        {
            get
            {
                // Either condition is enough. The preset counts as applied when at least one
                // execution action refers to it, or when it has any shared-preset reference, even
                // if it has no execution actions.
                return Preset.GetAssociatedExecutionAction().Count > 0 ||
                       Preset.GetSharedPresetReferences().Count > 0;
            }
        }

        public bool IsDoubleTap
        {
            get
            {
                return Preset.IsDoubleTap;
            }
        }
        
        public bool UsePreferenceValues
        {
            get
            {
                return Preset.UsePreferenceValues;
            }
        }

        public bool IsGlobal
        {
            get
            {
                return Preset.IsGlobal;
            }
        }

        public bool IsShared
        {
            get
            {
                return Preset.IsShared;
            }
        }

        public bool IsIHAPreset
        {
            get
            {
                return Preset.IsIHAPreset;
            }
        }

        public TimeClockModeModelView TimeClockModeModelView
        {
            get
            {
                // Assignments are scanned in collection order and the first match wins. A match
                // must target a TimeClockModelView with the SelectTimeClockMode command, and its
                // Level must equal the Id of one of the domain's ObservableTimeClockModes. If a
                // matching assignment's Level names no existing mode, the scan moves on to the
                // next assignment instead of returning. The result is null when nothing qualifies.
                foreach (var presetAssignmentModelView in PresetAssignmentModelViewCollection)
                {
                    if (presetAssignmentModelView.AssignableObjectModelView is TimeClockModelView && presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SelectTimeClockMode)
                    {
                        // Level holds the mode Id here, not a light level. The timeclock-mode
                        // overload of AddNewPresetAssignment writes (int)timeClockModeModelView.Id
                        // into Level, so an assignment with Level 3 resolves to the mode whose Id
                        // casts to 3.
                        var timeclockMode = DomainModelView.Domain.ObservableTimeClockModes.FirstOrDefault(mode => (int)mode.Id == presetAssignmentModelView.Level);

                        if (timeclockMode != null)
                        {
                            return ModelViewCache.GetModelView<TimeClockModeModelView>(timeclockMode);
                        }
                    }
                }

                return null;
            }
        }

        public int GlobalPresetReferenceCount
        {
            get
            {
                return Preset.GetGlobalPresetReferenceCount();
            }
        }

        public bool ExcludeUnaffectedCommandTypes
        {
            get
            {
                return this.excludeUnaffectedCommandTypes;
            }
            set
            {
                // The setter stores the value only when it changes and raises no property-changed
                // notification, so bindings are not told about the new value.
                if (this.excludeUnaffectedCommandTypes != value)
                {
                    this.excludeUnaffectedCommandTypes = value;
                }
            }
        }
        #region Smart Programming Defaults

        /// <summary>
        ///     Gets or sets the smart programming default applied on the preset
        /// </summary>
        public SmartProgrammingDefaultTemplate SmartProgrammingDefault
        {
            get
            {
                // The preset stores only the template GUID. Each read resolves the GUID back to a
                // template through SmartProgrammingDefaultHelper, so the getter returns whatever
                // template currently carries that GUID.
                return SmartProgrammingDefaultHelper.GetTemplateWithGUID(Preset.SmartProgrammingDefaultGUID);
            }

            set
            {
                // Null is replaced by the provider's first template. First() throws
                // InvalidOperationException when the provider has no templates, so a null value
                // requires at least one template to be registered.
                if (value == null)
                {
                    // Fetch the smart programming default of this preset. If not found set it to default because of scaled system
                    //
                    value = Singleton<SmartProgrammingDefaultTemplateProvider>.Instance.SmartProgrammingDefaultTemplates.First();
                }

                Preset.SmartProgrammingDefaultGUID = SmartProgrammingDefaultHelper.GetTemplateGUID(value);
                // The notification is raised here directly. If the Preset also reports
                // SmartProgrammingDefaultGUID as changed, DomainObject_PropertyChanged raises the
                // same notification a second time.
                OnPropertyChanged("SmartProgrammingDefault");
            }
        }

        #endregion Smart Programming Defaults

        #endregion        
     
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Translates Preset property names into model-view notifications. Names not handled
            // here go to the base handler unchanged.
            switch (e.PropertyName)
            {
                case "PresetAssignmentCollection":
                    // A replaced assignment collection on the Preset makes the wrapper clear
                    // itself and reload from the Preset. Clearing first means the reload starts
                    // from an empty list rather than adding to the old model views. Listeners are
                    // then told that PresetAssignmentModelViewCollection changed.
                    PresetAssignmentModelViewCollection.ClearCollection();
                    PresetAssignmentModelViewCollection.LoadCollection();
                    OnPropertyChanged("PresetAssignmentModelViewCollection");
                    break;

                case "SmartProgrammingDefaultGUID":
                    // SmartProgrammingDefault is computed from SmartProgrammingDefaultGUID, so a
                    // change to the stored GUID is re-announced under the computed property's
                    // name.
                    OnPropertyChanged("SmartProgrammingDefault");
                    break;
                default:
                    base.DomainObject_PropertyChanged(sender, e);
                    break;
            }
        }

        #region Public methods

        public bool CanProgramAreaAndZoneTogether(Zone zone, Area area)
        {
            return this.Preset.CanProgramAreaAndZoneTogether(zone, area);
        }

        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Find-or-create keyed only on the assignable object. If the object already has any
            // assignment in this preset, whatever its command group or type, that assignment is
            // returned unchanged. Otherwise the Preset creates one with its own defaults and the
            // wrapper model view is fetched for it.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(assignableObjectModelView.AssignableObject);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        /// <summary>
        /// This method would add a new Preset Assignment if a preset assignment doesn't exist with the specified assignableobject and assignmentcommandgroup
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The command group is used only for the lookup. When nothing matches, the new
            // assignment is created from the assignable object alone, so its group is whatever
            // Preset.AddNewPresetAssignment chooses.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(assignableObjectModelView.AssignableObject);
                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType)
        {
            // This lookup runs over the model-view collection rather than the Preset. It compares
            // the assignable model view by reference and matches the command type exactly, so one
            // object can hold several assignments that differ only in command type.
            PresetAssignmentModelView presetAssignmentModelView = this.PresetAssignmentModelViewCollection.FirstOrDefault(assignment => assignment.AssignableObjectModelView == assignableObjectModelView && assignment.AssignmentCommandType == assignmentCommandType);

            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(assignableObjectModelView.AssignableObject);
                // The command type is set after creation, which replaces the default type the
                // Preset gave the new assignment.
                presetAssignment.AssignmentCommandType = assignmentCommandType;
                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        // Preset Assignment Used For Timeclock
        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType, int level, int fade, int delay)
        {
            // Goes through the find-or-create-by-type overload, then always overwrites Level, Fade
            // and Delay, even when an existing assignment was returned. MovePresetAssignment
            // relies on this so the moved values are applied on the target preset.
            PresetAssignmentModelView presetAssignmentModelView = this.AddNewPresetAssignment(assignableObjectModelView, assignmentCommandType);
            presetAssignmentModelView.Level = level;
            presetAssignmentModelView.Fade = fade;
            presetAssignmentModelView.Delay = delay;

            return presetAssignmentModelView;
        }

        // Preset Assignment used for Timeclock Mode
        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType, TimeClockModeModelView timeClockModeModelView)
        {
            // No lookup is done, so every call creates a further assignment. The command type is
            // passed straight to the Preset, and Level is set to the mode's Id, which the
            // TimeClockModeModelView getter later matches against ObservableTimeClockModes.
            PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandType);
            PresetAssignmentModelView presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            presetAssignmentModelView.Level = (int)timeClockModeModelView.Id;
            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddDefaultOffPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The lookup ignores command groups, so an object with any existing assignment is
            // returned as it is. Only a new assignment gets the default command group for the
            // object's ControlType from DefaultAssignableObjectValues.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView);
            if (presetAssignmentModelView == null)
            {
                AssignmentCommandGroup defaultAssignableGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(assignableObjectModelView.ControlType);
                PresetAssignment presetAssignment = this.Preset.AddDefaultOffPresetAssignment(assignableObjectModelView.AssignableObject, defaultAssignableGroup);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddDefaultOffPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Same as the overload above, but the caller's command group replaces the default
            // group, and the lookup is keyed on both object and group.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddDefaultOffPresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandGroup);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddDefaultOffPresetAssignment(int index, AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The index is handed to the Preset to position the new assignment. It has no effect
            // when an assignment already exists for the object and group.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddDefaultOffPresetAssignment(index, assignableObjectModelView.AssignableObject, assignmentCommandGroup);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddNewPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The lookup uses the command group, but creation passes only the command type to the
            // Preset. The group of a newly created assignment therefore comes from the Preset.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandType);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddNewPresetAssignment(int index, AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Indexed form of the type-and-group overload. The index is used only when a new
            // assignment has to be created.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewPresetAssignment(index, assignableObjectModelView.AssignableObject, assignmentCommandType);

                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddNewUnaffectedPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The lookup is keyed on the object alone. An existing assignment of any command type
            // is returned as it is and is not turned into an unaffected one. Only a new assignment
            // is created through AddNewUnaffectedPresetAssignment with the given group.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(assignableObjectModelView);
            if (presetAssignmentModelView == null)
            {
                PresetAssignment presetAssignment = this.Preset.AddNewUnaffectedPresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandGroup);
                presetAssignmentModelView =  this.PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }
            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddDefaultNLOPresetAssignment(ShadeGroupModelView shadeGroupModelView, NaturalLightOptimizerStageType naturalLightOptimizerStageType)
        {
            // For natural light optimizer stages, an existing assignment for the shade group is
            // kept as it is. Otherwise an off assignment is created for the given stage, using the
            // default command group for the model view's ControlType.
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(shadeGroupModelView);
            if (presetAssignmentModelView == null)
            {
                AssignmentCommandGroup assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(shadeGroupModelView.ControlType);
                PresetAssignment presetAssignment = this.Preset.AddDefaultOffPresetAssignmentForNLO(shadeGroupModelView.ShadeGroup, assignmentCommandGroup, naturalLightOptimizerStageType);
                presetAssignmentModelView = PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public PresetAssignmentModelView AddDefaultNLOPresetAssignmentUsingShow(ShadeGroupModelView shadeGroupModelView, NaturalLightOptimizerStageType naturalLightOptimizerStageType)
        {
            PresetAssignmentModelView presetAssignmentModelView = this.GetPresetAssignment(shadeGroupModelView);
            if (presetAssignmentModelView == null)
            {
                var shadeGroup = shadeGroupModelView.ShadeGroup;
                // Unlike AddDefaultNLOPresetAssignment, the control type is derived from the shade
                // type for the processor rather than taken from the model view. The default
                // command group chosen from it can therefore differ for the same shade group.
                var controlType = shadeGroup.ShadeType.GetControlTypeForProcessor(shadeGroup.ControlType);

                AssignmentCommandGroup assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(controlType);
                PresetAssignment presetAssignment = Preset.AddDefaultOffPresetAssignmentForNLOUsingShow(shadeGroup, assignmentCommandGroup, naturalLightOptimizerStageType);
                presetAssignmentModelView = PresetAssignmentModelViewCollection.GetModelView(presetAssignment);
            }

            return presetAssignmentModelView;
        }

        public bool CanAddPresetAssignment(AssignableObjectModelViewBase assignableObject)
        {
            // Passes the underlying assignable object to the Preset, which decides whether an
            // assignment may be added.
            return Preset.CanAddPresetAssignment(assignableObject.AssignableObject);
        }

        public bool ContainsAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // True when the Preset holds any assignment for the object.
            return this.Preset.ContainsAssignableObject(assignableObjectModelView.AssignableObject);
        }

        public bool ContainsAssignableObject(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Narrower check that also requires the assignment to be in the given command group.
            // The copy loop uses it to decide whether an existing assignment can be reused.
            return this.Preset.ContainsAssignableObject(assignableObjectModelView.AssignableObject, assignmentCommandGroup);
        }

        public void CopyPresetAssignmentsFromPresetModelView(PresetModelView presetModelViewToCopy)
        {
            // Uses the instance's ExcludeUnaffectedCommandTypes flag and no local-load zone, so
            // only dimmer local-load assignments are skipped by the local-load test.
            CopyPresetAssignmentsFromPresetModelView(presetModelViewToCopy, null, ExcludeUnaffectedCommandTypes);
        }

        public void CopyPresetAssignmentsFromPresetModelView(PresetModelView presetModelViewToCopy, ZoneModelView localLoadZoneModelView, bool excludeUnaffectedCommandTypes)
        {
            // Each source assignment is handled by exactly one of five branches: reuse an existing
            // target assignment, rebuild a thermostat set-point detail, add an unaffected
            // assignment, rebuild a Venetian keypad sequence, or find-or-create by object and
            // group. After the branch, the shared tail copies command type, delay, fade and the
            // level fields. A source assignment is skipped before any of this when it is a dimmer
            // local load, or when it targets a zone whose underlying Zone equals the given
            // local-load zone.
            foreach (PresetAssignmentModelView presetAssignmentModelView in presetModelViewToCopy.PresetAssignmentModelViewCollection)
            {
                var tempZoneObject = presetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
                if (presetAssignmentModelView.IsDimmerLocalLoad ||
                    (localLoadZoneModelView != null &&
                    tempZoneObject != null &&
                    tempZoneObject.Zone == localLoadZoneModelView.Zone))
                {
                    continue;
                }

                PresetAssignmentModelView newPresetAssignmentModelView;
                // An existing assignment in the same command group is reused, except when the
                // source is ActivatedUnaffected and unaffected types are excluded. For example, a
                // source ActivatedUnaffected assignment with the flag true fails this test even if
                // a match exists. It then reaches the unaffected branch below and is skipped. A
                // reused assignment is fetched by assignable object and command group.
                if (ContainsAssignableObject(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup) && 
                   !(presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.ActivatedUnaffected && excludeUnaffectedCommandTypes))
                {
                    newPresetAssignmentModelView = GetPresetAssignment(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup);
                }
                else if (presetAssignmentModelView.AssignmentCommandGroup == AssignmentCommandGroup.HVACData)
                {
                    // Thermostat set-point detail assignments are created with both the source
                    // command type and group, then filled according to that type.
                    newPresetAssignmentModelView = AddNewPresetAssignment(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandType, presetAssignmentModelView.AssignmentCommandGroup);

                    // AdjustThermostatSetPoint carries delta and target values. Every other
                    // thermostat command carries absolute heat and cool set points. Schedule
                    // state, operating mode and fan speed are copied in both cases.
                    if (newPresetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.AdjustThermostatSetPoint)
                    {
                        newPresetAssignmentModelView.HeatSetPoint = presetAssignmentModelView.HeatSetPoint;
                        newPresetAssignmentModelView.CoolSetPoint = presetAssignmentModelView.CoolSetPoint;
                        newPresetAssignmentModelView.AdjustSetPoints = presetAssignmentModelView.AdjustSetPoints;
                    }
                    else
                    {
                        newPresetAssignmentModelView.AdjustDeltaValues = presetAssignmentModelView.AdjustDeltaValues;
                        newPresetAssignmentModelView.PositiveDeltaValue = presetAssignmentModelView.PositiveDeltaValue;
                        newPresetAssignmentModelView.NegativeDeltaValue = presetAssignmentModelView.NegativeDeltaValue;
                        newPresetAssignmentModelView.AdjustTarget = presetAssignmentModelView.AdjustTarget;
                        newPresetAssignmentModelView.TargetSetPoint = presetAssignmentModelView.TargetSetPoint;
                    }
                    newPresetAssignmentModelView.HvacScheduleStateValue = presetAssignmentModelView.HvacScheduleStateValue;
                    newPresetAssignmentModelView.HvacOperatingModeValue = presetAssignmentModelView.HvacOperatingModeValue;
                    newPresetAssignmentModelView.HvacFanSpeedValue = presetAssignmentModelView.HvacFanSpeedValue;
                }
                else if (presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.ActivatedUnaffected)
                {
                    // Unaffected assignments are dropped entirely when exclusion is on. Otherwise
                    // they are recreated through the unaffected overload with the source command
                    // group.
                    if (excludeUnaffectedCommandTypes)
                    {
                        continue;
                    }

                    newPresetAssignmentModelView = AddNewUnaffectedPresetAssignment(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup);
                }
                else if (presetAssignmentModelView.PresetModelView != null &&
                         presetAssignmentModelView.PresetModelView.ParentModelView != null &&
                         presetAssignmentModelView.PresetModelView.ParentModelView.ParentModelView is KeypadButtonModelView &&
                         (presetAssignmentModelView.PresetModelView.ParentModelView.ParentModelView as KeypadButtonModelView).LightingControlType == LightingControlType.Venetian &&
                         presetAssignmentModelView.AssignableObjectModelView is SequenceModelView &&
                         (presetAssignmentModelView.AssignableObjectModelView as SequenceModelView).SequenceStepModelViewCollection[0].StepPreset.PresetAssignmentModelViewCollection.Count > 0)
                {
                    // This branch applies when the source preset's grandparent is a Venetian
                    // keypad button and the source targets a sequence whose first step has
                    // assignments. The parent programming model here is switched to Venetian. The
                    // sequence in this preset's first assignment then receives the zones from the
                    // source sequence's first step, spread over four steps: step 0 sets absolute
                    // level (tilt for single blinds), step 1 StopRaiseLower, step 2 the fade
                    // variant, and step 3 ZeroCrossingDelay.
                    PresetAssignmentModelViewCollection scene1Assignments = (presetAssignmentModelView.AssignableObjectModelView as SequenceModelView).SequenceStepModelViewCollection[0].StepPreset.PresetAssignmentModelViewCollection;
                    (ParentModelView as ProgrammingModelView).LightingControlType = LightingControlType.Venetian;
                    // Reads this preset's own first assignment right after the lighting control
                    // type is switched. That assignment must target a SequenceModelView with at
                    // least four steps for the indexing below to succeed, and it is also the
                    // assignment the shared tail then updates.
                    var sequenceModelView = this.PresetAssignmentModelViewCollection[0].AssignableObjectModelView as SequenceModelView;
                    newPresetAssignmentModelView = this.PresetAssignmentModelViewCollection[0];
                    var localSequenceStepModelView = sequenceModelView.SequenceStepModelViewCollection[0];
                    foreach (var scene1Assignment in scene1Assignments)
                    {
                        // Each first-step assignment is cast to ZoneModelView, and its ControlType
                        // is read without a null check. Every assignment in the source's first
                        // step therefore has to target a zone.
                        var zoneModelView = scene1Assignment.AssignableObjectModelView as ZoneModelView;
                        localSequenceStepModelView = sequenceModelView.SequenceStepModelViewCollection[0];
                        if (zoneModelView.ControlType == ControlType.VenetianSingleBlind)
                        {
                            localSequenceStepModelView.StepPreset.AddNewPresetAssignment(zoneModelView, AssignmentCommandType.AbsoluteBlindsLevelTilt);
                            // Single Venetian blinds also carry the source's affected value
                            // (level, tilt or both), copied onto the assignment that was just
                            // found or created.
                            localSequenceStepModelView.StepPreset.GetPresetAssignment(zoneModelView).VenetianBlindAffectedValue = scene1Assignment.VenetianBlindAffectedValue;
                        }
                        else
                        {
                            localSequenceStepModelView.StepPreset.AddNewPresetAssignment(zoneModelView, AssignmentCommandType.AbsoluteLevel);
                        }

                        localSequenceStepModelView = sequenceModelView.SequenceStepModelViewCollection[1];
                        // Steps 1 and 3 only change the command type of an assignment fetched for
                        // the zone. A null from GetPresetAssignment would throw here, so those
                        // step presets must already hold an assignment for every zone. Steps 0 and
                        // 2 add one when missing.
                        localSequenceStepModelView.StepPreset.GetPresetAssignment(zoneModelView).AssignmentCommandType = AssignmentCommandType.StopRaiseLower;

                        localSequenceStepModelView = sequenceModelView.SequenceStepModelViewCollection[2];
                        if (zoneModelView.ControlType == ControlType.VenetianSingleBlind)
                        {
                            // AddNewPresetAssignment(zone) is find-or-create by object. The
                            // returned assignment's command type is overwritten, so an existing
                            // assignment for the zone is converted to the fade variant.
                            localSequenceStepModelView.StepPreset.AddNewPresetAssignment(zoneModelView).AssignmentCommandType = AssignmentCommandType.AbsoluteBlindsLevelTiltFade;
                            localSequenceStepModelView.StepPreset.GetPresetAssignment(zoneModelView).VenetianBlindAffectedValue = scene1Assignment.VenetianBlindAffectedValue;
                        }
                        else
                        {
                            localSequenceStepModelView.StepPreset.AddNewPresetAssignment(zoneModelView).AssignmentCommandType = AssignmentCommandType.AbsoluteLevelFade;
                        }

                        localSequenceStepModelView = sequenceModelView.SequenceStepModelViewCollection[3];
                        localSequenceStepModelView.StepPreset.GetPresetAssignment(zoneModelView).AssignmentCommandType = AssignmentCommandType.ZeroCrossingDelay;
                    }
                }
                else
                {
                    newPresetAssignmentModelView = AddNewPresetAssignment(presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup);                        
                }

                // Every branch that does not continue leaves a target assignment here. Its command
                // type is aligned with the source and is written only when it differs.
                if (newPresetAssignmentModelView.AssignmentCommandType != presetAssignmentModelView.AssignmentCommandType)
                {
                    newPresetAssignmentModelView.AssignmentCommandType = presetAssignmentModelView.AssignmentCommandType;
                }

                newPresetAssignmentModelView.Delay = presetAssignmentModelView.Delay;
                newPresetAssignmentModelView.Fade = presetAssignmentModelView.Fade;

                // Blinds level/tilt commands take Level from the affected value cast to int.
                // Thermostat set points copy heat and cool and leave Level untouched. All other
                // commands copy Level and BlindsTilt directly.
                if (newPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.AbsoluteBlindsLevelTilt ||
                    newPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.AbsoluteBlindsLevelTiltFade)
                {
                    newPresetAssignmentModelView.VenetianBlindAffectedValue = presetAssignmentModelView.VenetianBlindAffectedValue;
                    newPresetAssignmentModelView.Level = (int)presetAssignmentModelView.VenetianBlindAffectedValue;
                }
                else if (newPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.ThermostatSetPoints)
                {
                    newPresetAssignmentModelView.HeatSetPoint = presetAssignmentModelView.HeatSetPoint;
                    newPresetAssignmentModelView.CoolSetPoint = presetAssignmentModelView.CoolSetPoint;
                }
                else
                {
                    newPresetAssignmentModelView.Level = presetAssignmentModelView.Level;
                    newPresetAssignmentModelView.BlindsTilt = presetAssignmentModelView.BlindsTilt;
                }

                // Level options are copied only for button-press and flash commands. Other command
                // types keep the target's own options.
                if (newPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.BelridorButtonPress || newPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
                {
                    newPresetAssignmentModelView.LevelOptions = presetAssignmentModelView.LevelOptions;
                }
            }
        }

        public void DeleteAllPresetAssignments()
        {
            // Clears every assignment except dimmer local loads, so a dimmer's own load stays in
            // the preset.
            DeleteAllPresetAssignments(presetAssignmnet => !presetAssignmnet.IsDimmerLocalLoad);
        }

        /// <summary>
        /// Deletes all the preset assignment using predecate
        /// </summary>
        /// <param name="presetAssignmentCanBeDeleted"> predecate class</param>
        private void DeleteAllPresetAssignments(Func<PresetAssignmentModelView, bool> presetAssignmentCanBeDeleted)
        {
            // Iterates over a snapshot so that Delete calls which change the live collection do
            // not disturb the loop.
            var list = new List<PresetAssignmentModelView>(this.PresetAssignmentModelViewCollection);
            foreach (PresetAssignmentModelView presetAssignmentModelView in list)
            {
                // A null predicate deletes every assignment.
                if (presetAssignmentCanBeDeleted == null || presetAssignmentCanBeDeleted(presetAssignmentModelView))
                {
                    presetAssignmentModelView.Delete();
                }
            }

            // Load Demand was impacted if the preset has a delta change that resulted in zone value change Or if the preset is the active preset 
            // Inorder to remove the load demand impact when a preset is deleted. The area object has to be recalculated
            //
            ClearActiveZoneAndLevelValueForAllArea();
        }

        /// <summary>
        /// Deletes all preset assignment which does not contain load shed
        /// </summary>
        public void DeleteAllNonLoadShedPresetAssignments()
        {
            // Keeps LoadShedDim and LoadShedSwitch assignments and deletes everything else,
            // including dimmer local loads.
            DeleteAllPresetAssignments(presetAssignment => presetAssignment.AssignmentCommandType != AssignmentCommandType.LoadShedDim && presetAssignment.AssignmentCommandType != AssignmentCommandType.LoadShedSwitch);   
        }

        /// <summary>
        /// Deletes all preset assignment which does not contain Occugroup
        /// </summary>
        public void DeleteAllNonOccupancySettingPresetAssignments()
        {
            // Without an occupancy-group ancestor nothing is deleted and the area counts are not
            // recalculated. With one, only assignments targeting that occupancy group itself
            // survive, compared by model-view reference.
            var occupancyGroup = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView;
            if (occupancyGroup != null)
            {
                DeleteAllPresetAssignments(presetAssignment => presetAssignment.AssignableObjectModelView != occupancyGroup);                
            }
        }

        /// <summary>
        /// This method would return the presetassignment object if exists with the specifed assignable object
        /// Or else would return null
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        public PresetAssignmentModelView GetPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Returns null instead of throwing when the Preset has no assignment for the object.
            // Callers use the null to decide whether to create one.
            PresetAssignment pa = this.Preset.GetPresetAssignment(assignableObjectModelView.AssignableObject);
            PresetAssignmentModelView presetAssignmentModelView = null;
            if (pa != null)
            {
                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(pa);
            }
            return presetAssignmentModelView;
        }

        /// <summary>
        /// This method would return the presetassignment object if exists with the specifed assignable object and assigmentcommandgroup
        /// Or else would return null
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        public PresetAssignmentModelView GetPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Same as the single-key lookup, but the Preset must also match the command group.
            PresetAssignment pa = this.Preset.GetPresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandGroup);
            PresetAssignmentModelView presetAssignmentModelView = null;
            if (pa != null)
            {
                presetAssignmentModelView = this.PresetAssignmentModelViewCollection.GetModelView(pa);
            }
            return presetAssignmentModelView;
        }

        public void RemovePresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Removal happens on the Preset only. The model-view collection reflects it only
            // through the Preset's own change notifications.
            this.Preset.RemovePresetAssignment(assignableObjectModelView.AssignableObject);
        }

        public static void RemovePresetAssignment(PresetAssignmentModelView presetAssignment)
        {
            // A null assignment is ignored.
            if (presetAssignment != null)
            {
                presetAssignment.Delete();
            }
        }

        public void RemovePresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Removes only the object's assignment in the given command group.
            this.Preset.RemovePresetAssignment(assignableObjectModelView.AssignableObject, assignmentCommandGroup);
        }

        public void RemoveAllPresetAssignmentsOfAssignableObject(AssignableObjectModelViewBase assignableObject)
        {
            // Removes every assignment the object has in this preset, whatever its group or type.
            this.Preset.RemoveAllPresetAssignmentsOfAssignableObject(assignableObject.AssignableObject);
        }

        public PresetAssignmentModelView MovePresetAssignment(PresetAssignmentModelView presetAssignmentModelView, PresetModelView presetModelViewToMoveTo)
        {
            // Removes the object's assignment here, then re-creates it on the target preset with
            // the same command type, level, fade and delay. The assignable's
            // AssociatedPresetAssignmentModelView is repointed to the new model view, which the
            // area recount treats as the sign that a zone is active.
            var assignableObject = presetAssignmentModelView.AssignableObjectModelView;
            this.RemovePresetAssignment(assignableObject);
            PresetAssignmentModelView newPresetAssignmentModelView = presetModelViewToMoveTo.AddNewPresetAssignment(assignableObject, presetAssignmentModelView.AssignmentCommandType, presetAssignmentModelView.Level, presetAssignmentModelView.Fade, presetAssignmentModelView.Delay);
            assignableObject.AssociatedPresetAssignmentModelView = newPresetAssignmentModelView;
            return newPresetAssignmentModelView;
        }

        public PresetAssignmentModelView MovePresetAssignment(PresetAssignmentModelView presetAssignmentModelView, PresetModelView presetModelViewToMoveTo, int level)
        {
            AssignableObjectModelViewBase assignableObject = presetAssignmentModelView.AssignableObjectModelView;
            this.RemovePresetAssignment(assignableObject);
            // Identical to the overload above, except that the caller's level replaces the source
            // level.
            PresetAssignmentModelView newPresetAssignmentModelView = presetModelViewToMoveTo.AddNewPresetAssignment(assignableObject, presetAssignmentModelView.AssignmentCommandType, level, presetAssignmentModelView.Fade, presetAssignmentModelView.Delay);
            newPresetAssignmentModelView.Level = level;
            assignableObject.AssociatedPresetAssignmentModelView = newPresetAssignmentModelView;
            return newPresetAssignmentModelView;
        }

        public void MovePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            // Passes the underlying PresetAssignment to the Preset. The 'as' cast gives null when
            // the model view wraps some other object type.
            this.Preset.MovePresetAssignment(presetAssignmentModelView.DomainObject as PresetAssignment);
        }

        public void MakeGlobal()
        {
            // Both operations are performed by the Preset. Afterwards IsGlobal or IsShared read
            // the new state through the Preset.
            this.Preset.MakeGlobal();
        }

        public void MakeShared()
        {
            this.Preset.MakeShared();
        }

        public void MakeShared(string name)
        {
            this.Preset.MakeShared(name);
        }

        // Read from the Preset on every access and never cached, so the value always reflects the
        // Preset's current references.
        public int SharedPresetReferenceCount
        {
            get
            {
                return this.Preset.GetSharedPresetReferenceCount();
            }
        }

        public bool IsSupersetOf(PresetModelView presetModelView)
        {
            // True when this Preset's assignments include those of the other Preset, as decided by
            // Preset.IsSupersetOf.
            return this.Preset.IsSupersetOf(presetModelView.Preset);
        }

        public bool IsPresetAssignmentExisting(AssignableObjectModelViewBase assignableObject)
        {
            // Same test as GetPresetAssignment, without creating a model view.
            return Preset.GetPresetAssignment(assignableObject.AssignableObject) != null;
        }

        public bool IsPresetAssignmentExisting(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            return Preset.GetPresetAssignment(assignableObject.AssignableObject, commandGroup) != null;
        }

        public void PastePreset(ProcessorSystemModelView parentProcessorSystem)
        {
            // Only shared presets paste, and only into their own processor system. Because &&
            // short-circuits, the parent is cast and compared only for shared presets.
            if (this.IsShared && (ParentModelView as ProcessorSystemModelView).Equals(parentProcessorSystem))
            {
                Preset.PasteObjectIn(parentProcessorSystem.ProcessorSystem);
            }
        }

        public static void ResetAllValuesForAllArea()
        {
            // Resets the descendant values of every cached AreaModelView, not only this preset's
            // area, and zeroes the sensor association count on every cached HVAC zone.
            foreach (var areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)).Select(modelView => modelView as AreaModelView))
            {
                areaModelView.ResetAllDescendantValues();
            }

            foreach (var HVACModelView in ModelViewCache.GetAllModelViewsByType(typeof(HVACZoneModelView)).Select(modelView => modelView as HVACZoneModelView))
            {
                HVACModelView.DescendantActiveSensorAssociationCount = 0;
            }
        }


        /// <summary>
        /// Clears out all the Active Zone and Level Values For All Areas
        /// </summary>
        private static void ClearActiveZoneAndLevelValueForAllArea()
        {
            // Rebuilds the counters across all cached areas. Dimmed/switched and fan-load counts
            // are recounted from zones that still have an associated preset assignment: for
            // example, an area with five dimmed zones of which two are associated gets a count of
            // 2. HVAC and receptacle counts and the zone-layer values are reset, and the remaining
            // counts are zeroed by ClearActiveCountForArea.
            foreach (var areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)).Cast<AreaModelView>())
            {
                var modelView = areaModelView;
                modelView.DescendantActiveZoneObjectCount = modelView.DescendantDimmedAndSwitchedZones.Values.Count(zone => zone.AssociatedPresetAssignmentModelView != null);
                modelView = areaModelView;
                modelView.DescendantActiveFanLoadZoneObjectCount = modelView.DescendantFanLoadZones.Values.Count(zone => zone.AssociatedPresetAssignmentModelView != null);
                areaModelView.DescendantActiveHvacZoneObjectCount = 0;
                areaModelView.DescendantActiveReceptacleZoneObjectCount = 0;
                areaModelView.ZoneLayerModelViewCollection.ResetAllZoneLayerDescendantValues();
                ClearActiveCountForArea(areaModelView);
            }
        }

        /// <summary>
        /// Clears active count for area
        /// </summary>
        /// <param name="areaModelView">area model view</param>
        public static void ClearActiveCountForArea(AreaModelView areaModelView)
        {
            // One chained assignment sets every listed counter to zero. Assignment is
            // right-associative, so the 0 flows through the whole chain.
            areaModelView.DescendantActiveShadeGroupCount                   =
            areaModelView.DescendantActiveMotorLoadZoneObjectCount          =
            areaModelView.DescendantActiveDMXIntegrationZoneObjectCount     =
            areaModelView.DescendantActiveContactClosuresZoneObjectCount    =
            areaModelView.DescendantActiveControlDeviceCount                =
            areaModelView.DescendantActiveControlThirdPartyDeviceCount      =
            areaModelView.DescendantActivePartitionWallCount                =
            areaModelView.DescendantActiveLeafAreaCount                     =
            areaModelView.DescendantActiveOccGroupCount                     =
            areaModelView.DescendantActiveReceptacleZoneObjectCount         =
            areaModelView.DescendantActiveSensorAssociationCount            =
            areaModelView.DescendantActiveSpectrumZoneCount                 =
            areaModelView.DescendantActiveNLOAreasCount                     = 0;
          
            // Occupancy level counts and HVAC zone sensor counts are reset only on leaf areas.
            if (areaModelView.IsLeaf)
            {
                areaModelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments    = 0;
                areaModelView.DescendantActiveOccGroupWithOccupiedLevelAssignments      = 0;
                areaModelView.HVACZonesCollection.OfType<HVACZoneModelView>().ForEach(zone => zone.DescendantActiveSensorAssociationCount = 0);
            }
        }

        #endregion Public methods

        #region Overrides

        /// <summary>
        /// Returns Id Name and ObjectType.
        /// </summary>
        public override string ToString()
        {
            // Produces a single line of the form "Object ID : {Id} Object Name : {Name}
            // ObjectType: {ObjectType}".
            return string.Format("Object ID : {0} Object Name : {1} ObjectType: {2}", this.DomainObject.Id, this.DomainObject.Name, this.DomainObject.ObjectType);
        }
        #endregion Overrides

        public AreaModelView AncestorArea
        {
            get
            {
                // Resolves the Preset's ancestor area to its cached model view.
                return ModelViewCache.GetModelView<AreaModelView>(this.Preset.GetAncestorArea());
            }
        }

        /// <summary>
        /// Handles the collection changed event of the preset assignment collection and keeps the security preset assignments and shade programming in sync.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void presetAssignmentModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of OldItems or NewItems is processed, so a single notification
            // carrying several items syncs just one. Actions other than Add and Remove leave
            // assignableObject null and skip the shade handling.
            AssignableObjectModelViewBase assignableObject = null;

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var cci = GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) as ContactClosureInputSensorConnectionModelView;
                var processorModelView = GetAncestorObject(ObjectType.Processor) as ProcessorModelView;
                var presetAssignment = (PresetAssignmentModelView)e.OldItems[0];
                assignableObject = presetAssignment.AssignableObjectModelView;
                // Under a security contact-closure input, the assignment is kept in the control
                // station device's security collection. Otherwise it is kept in the processor's
                // security collection. The processor path removes the item only when it is
                // present.
                if (cci != null && cci.IsSecurityCCI)
                {
                    var ccdParentModelView = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                    if (ccdParentModelView != null)
                    {
                        ccdParentModelView.SecurityPresetAssignmentModelViewCollection.Remove(presetAssignment);
                    }
                }
                else if (processorModelView != null && processorModelView.SecurityPresetAssignmentModelViewCollection != null && processorModelView.SecurityPresetAssignmentModelViewCollection.Contains(presetAssignment))
                {
                    processorModelView.SecurityPresetAssignmentModelViewCollection.Remove(presetAssignment);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var cci = GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) as ContactClosureInputSensorConnectionModelView;
                var processorModelView = GetAncestorObject(ObjectType.Processor) as ProcessorModelView;
                assignableObject = ((PresetAssignmentModelView)e.NewItems[0]).AssignableObjectModelView;
                if (cci != null && cci.IsSecurityCCI)
                {
                    var ccdParentModelView = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                    // The Contains checks stop the same assignment from being added twice to
                    // either security collection when Add notifications repeat.
                    if (ccdParentModelView != null && !ccdParentModelView.SecurityPresetAssignmentModelViewCollection.Contains((PresetAssignmentModelView)e.NewItems[0]))
                    {
                        ccdParentModelView.SecurityPresetAssignmentModelViewCollection.Add((PresetAssignmentModelView)e.NewItems[0]);
                    }
                }
                else if (processorModelView != null && processorModelView.SecurityPresetAssignmentModelViewCollection != null && !processorModelView.SecurityPresetAssignmentModelViewCollection.Contains((PresetAssignmentModelView)e.NewItems[0]))
                {
                    processorModelView.SecurityPresetAssignmentModelViewCollection.Add((PresetAssignmentModelView)e.NewItems[0]);
                }
            }

            // Shade changes are reported to the parent programming model when there is one. A
            // preset under any other parent is treated as shared, and every programming model that
            // references it is updated.
            if (assignableObject != null && assignableObject.ControlType.IsShadeGroupControlType())
            {
                if (this.ParentModelView is ProgrammingModelView)
                {
                    OnShadeProgrammingChanged(this.ParentModelView as ProgrammingModelView, e.Action);
                }
                else
                {
                    foreach (var programmingModel in this.Preset.GetSharedPresetProgrammingModelReferences())
                    {
                        OnShadeProgrammingChanged(ModelViewCache.GetModelView<ProgrammingModelView>(programmingModel), e.Action);
                    }
                }
            }
        }

        /// <summary>
        ///     Execute methods when shade preset assignments are added, removed, or moved.
        /// </summary>
        /// <param name="programmingModelView">model view of <see cref="ProgrammingModel"/> being programmed to.</param>
        /// <param name="action">action performed on preset assignments collection.</param>
        private static void OnShadeProgrammingChanged(ProgrammingModelView programmingModelView, NotifyCollectionChangedAction action)
        {
            // A programming model that cannot be resolved is ignored.
            if (programmingModelView == null)
            {
                return;
            }

            programmingModelView.OnPropertyChanged("DoesPresetAssignmentExistWithShades");
            // The global StopShadeIfMoving preference supplies the default used when the first
            // shade is added.
            var preferenceBase = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.Programming_StopShadeIfMoving, PreferenceTypes.Global);

            if (programmingModelView.IsStopShadeIfMovingSupported)
            {
                // Skipped while a paste is in progress, so pasted programming keeps its own
                // stop-shade value.
                if (!ClipboardContext.Instance.IsPasteInProgress)
                {
                    // Counts shade-group assignments across every preset container of the
                    // programming model. For example, adding the first shade gives a count of 1
                    // with Add, which applies the preference. Removing the last shade gives 0,
                    // which clears the flag. Any other count leaves the flag as it is.
                    var shadeGroupCount = programmingModelView.PresetContainerModelViewCollection.
                        Where(p => p.Preset != null).SelectMany(p => p.Preset.PresetAssignmentModelViewCollection).
                        Select(p => p.AssignableObjectModelView).Where(p => p.ControlType.IsShadeGroupControlType()).Count();

                    if (shadeGroupCount == 1 && action == NotifyCollectionChangedAction.Add && preferenceBase != null)
                    {
                        programmingModelView.StopQedShadesIfMoving = (bool)preferenceBase.PreferenceValue;
                    }
                    else if (shadeGroupCount == 0)
                    {
                        programmingModelView.StopQedShadesIfMoving = false;
                    }
                }
            }
            else
            {
                // Programming models that do not support stop-shade-if-moving always have the flag
                // cleared.
                programmingModelView.StopQedShadesIfMoving = false;
            }
        }

        #region Where Programmed Methods

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Runs first so that triggers and referencing programming models see this preset
            // before the child is recorded. A preset parented directly by the domain stores no
            // child itself. A shared one stores the child directly in ChildItemsForWhereProgrammed
            // instead of going through the base.
            this.AddPresetToAssociatedObjectsChildList(displayObjectType);

            if (this.ParentModelView.ObjectType != ObjectType.Domain)
            {
                if (!this.IsShared)
                {
                    base.AddChildToList(child, displayObjectType);
                }
                else
                {
                    this.ChildItemsForWhereProgrammed.Add(child);
                }
            }
        }

        private void AddPresetToAssociatedObjectsChildList(WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Registers this preset as a child of the root trigger behind each execution action
            // that uses it.
            ReadOnlyCollection<ExecutionAction> executionActionColl = this.Preset.GetAssociatedExecutionAction();

            if (executionActionColl.Count > 0)
            {
                foreach (var executionAction in executionActionColl.Select(i => ModelViewCache.GetModelView<ExecutionActionModelView>(i)))
                {
                    TriggerModelView triggerModelView = executionAction.FindRootTriggerModelView();
                    triggerModelView.AddChildToList(this, displayObjectType);
                }
            }

            if (this.IsShared)
            {
                // For shared presets, each reference is resolved to its ProgrammingModel and
                // cached model view, and this preset is added to that model's where-programmed
                // children as well.
                var programmingModelViewReferences = this.Preset.GetSharedPresetReferences().Select(i => ModelViewCache.GetModelView<ProgrammingModelView>(ProgrammingModel.Fetch(i)));

                foreach (var programmingModelView in programmingModelViewReferences)
                {
                    programmingModelView.AddChildToList(this, displayObjectType);
                }
            }
        }

        public bool IsSharedPresetAppliedOnTimeClockEvent()
        {
            return this.Preset.IsSharedPresetAppliedOnTimeClockEvent();
        }

        public bool IsSharedPresetAppliedOnSequence()
        {
            return this.Preset.IsSharedPresetAppliedOnSequence();
        }

        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A preset with no collected children adds no node. Otherwise the node reads as the
            // name followed by the assignment summary in parentheses.
            if (!this.WhereProgrammedReportForSharedScene())
            {
                treeNode = treeNode.AddChildNode();

                // Display the preset name and Zones/Load
                //
                treeNode.DisplayText = string.Format("{0} ({1})", Name, WhereProgrammedDisplayString());
            }
        }

        /// <summary>
        /// WhereProgrammedDisplayString is the list of coding combine for where used report.
        /// </summary>
        public override string WhereProgrammedDisplayString()
        {
            // With no children the result is empty. With one child it is that assignment's own
            // string, and with several it is composed below. The shared-scene decoration is
            // applied in the last two cases.
            string displayString = string.Empty;

            if (this.ChildItemsForWhereProgrammed.Count == 1)
            {
                var presetModelView = this.ChildItemsForWhereProgrammed[0] as PresetAssignmentModelView;
                if (presetModelView != null)
                {
                    displayString = this.GetWhereProrgammingDisplayStringWithSharedScene(presetModelView.WhereProgrammedDisplayString());
                }               
            }
            else if (this.ChildItemsForWhereProgrammed.Count > 1)
            {
                // Cast throws InvalidCastException if any child is not a
                // PresetAssignmentModelView, so with several children every child must be an
                // assignment.
                var presetAssignmentCollection = this.ChildItemsForWhereProgrammed.Cast<PresetAssignmentModelView>();
                string occupancyOccupiedLevelAssignmnet = string.Empty;
                string occupancyUnOccupiedLevelAssignmnet = string.Empty;
                string occupancyOccupiedLevelbutton = string.Empty;
                string occupancyUnOccupiedLevelbutton = string.Empty;
                string dimmedZoneString = string.Empty;
                Dictionary<AssignmentCommandGroup, string> displayStringDictionary = new Dictionary<AssignmentCommandGroup, string>();

                foreach (var presetAssignment in presetAssignmentCollection)
                {
                    // For the dimmed and occupancy groups a later assignment overwrites an earlier
                    // one. For the HVAC groups, assignments in the same group are concatenated
                    // in collection order with no separator.
                    switch (presetAssignment.AssignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.DimmedZone:
                            dimmedZoneString = presetAssignment.WhereProgrammedDisplayString();
                            break;
                        case AssignmentCommandGroup.OccupiedLevel:
                            occupancyOccupiedLevelAssignmnet = presetAssignment.WhereProgrammedDisplayString();
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevel:
                            occupancyUnOccupiedLevelAssignmnet = presetAssignment.WhereProgrammedDisplayString();
                            break;
                        case AssignmentCommandGroup.OccupiedLevelButton:
                            occupancyOccupiedLevelbutton = presetAssignment.WhereProgrammedDisplayString();
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevelButton:
                            occupancyUnOccupiedLevelbutton = presetAssignment.WhereProgrammedDisplayString();
                            break;
                        case AssignmentCommandGroup.HVACData:
                        case AssignmentCommandGroup.OccupiedScheduleState:
                        case AssignmentCommandGroup.UnoccupiedScheduleState:
                            {
                                string existingDisplayString;
                                displayStringDictionary.TryGetValue(presetAssignment.AssignmentCommandGroup, out existingDisplayString);
                                displayStringDictionary[presetAssignment.AssignmentCommandGroup] = existingDisplayString + presetAssignment.WhereProgrammedDisplayString();
                                break;
                            }

                        default:
                            {
                                // Assignments in other groups are concatenated in collection order
                                // with no separator.
                                displayString += presetAssignment.WhereProgrammedDisplayString();
                                break;
                            }
                    }
                }

                // The parts are joined in a fixed order. With plain part "A", occupied "B",
                // unoccupied "C" and dimmed "D" the result is "AB / C / D". With only an
                // unoccupied part it is " / C".
                if (!string.IsNullOrEmpty(occupancyOccupiedLevelAssignmnet))
                {
                    displayString += occupancyOccupiedLevelAssignmnet;
                }

                if (!string.IsNullOrEmpty(occupancyUnOccupiedLevelAssignmnet))
                {
                    displayString = displayString + " / " + occupancyUnOccupiedLevelAssignmnet;
                }

                if (!string.IsNullOrEmpty(dimmedZoneString))
                {
                    displayString = displayString + " / " + dimmedZoneString;
                }

                if (!string.IsNullOrEmpty(occupancyOccupiedLevelbutton) && !string.IsNullOrEmpty(occupancyUnOccupiedLevelbutton))
                {
                    // When both occupancy button strings exist, they replace everything gathered
                    // so far with "occupied / unoccupied".
                    displayString = string.Format("{0} / {1}", occupancyOccupiedLevelbutton, occupancyUnOccupiedLevelbutton);
                }

                if (displayStringDictionary.ContainsKey(AssignmentCommandGroup.HVACData))
                {
                    // HVAC control text is appended directly after the rest, with no separator.
                    displayString += displayStringDictionary[AssignmentCommandGroup.HVACData];
                }

                if (displayStringDictionary.ContainsKey(AssignmentCommandGroup.OccupiedScheduleState))
                {
                    // Schedule states appear alone when nothing precedes them. Otherwise each is
                    // appended after a localized joining string and a space.
                    if (string.IsNullOrEmpty(displayString))
                    {
                        displayString += displayStringDictionary[AssignmentCommandGroup.OccupiedScheduleState];
                    }
                    else
                    {
                        displayString += VisualIdManager.GetManager().GetString(I18NStringKey.GI_MV_PresetModelView_FirstDisplayString, new object[] { }) + " " + displayStringDictionary[AssignmentCommandGroup.OccupiedScheduleState];
                    }
                }

                if (displayStringDictionary.ContainsKey(AssignmentCommandGroup.UnoccupiedScheduleState))
                {
                    if (string.IsNullOrEmpty(displayString))
                    {
                        displayString += displayStringDictionary[AssignmentCommandGroup.UnoccupiedScheduleState];
                    }
                    else
                    {
                        displayString += VisualIdManager.GetManager().GetString(I18NStringKey.GI_MV_PresetModelView_FirstDisplayString, new object[] { }) + " " + displayStringDictionary[AssignmentCommandGroup.UnoccupiedScheduleState];
                    }
                }

                // The shared-scene decoration is applied once, to the fully composed text.
                displayString = GetWhereProrgammingDisplayStringWithSharedScene(displayString);
            }

            return displayString;
        }

        public override void ClearWhereProgrammedChildList()
        {
            // Mirrors AddPresetToAssociatedObjectsChildList. It clears the child lists of the root
            // triggers behind this preset's execution actions.
            ReadOnlyCollection<ExecutionAction> executionActionColl = this.Preset.GetAssociatedExecutionAction();

            if (executionActionColl.Count > 0)
            {
                foreach (var executionAction in executionActionColl.Select(i => ModelViewCache.GetModelView<ExecutionActionModelView>(i)))
                {
                    TriggerModelView triggerModelView = executionAction.FindRootTriggerModelView();
                    triggerModelView.ClearWhereProgrammedChildList();
                }
            }

            if (this.IsShared)
            {
                // For shared presets, every cached programming model is scanned. Those whose
                // preset containers hold this model view, compared by reference, have their child
                // lists cleared.
                var programmingModelViewList = ModelViewCache.GetAllModelViewsByType(typeof(ProgrammingModelView));

                if (programmingModelViewList != null)
                {
                    foreach (var presetContainerModelView in programmingModelViewList)
                    {
                        if ((presetContainerModelView as ProgrammingModelView).PresetContainerModelViewCollection.Any(j => j.Preset == this))
                        {
                            presetContainerModelView.ClearWhereProgrammedChildList();
                        }
                    }
                }
            }

            // The preset's own child list is cleared last, by the base class.
            base.ClearWhereProgrammedChildList();
        }

        /// <summary>
        /// This function will append preset name or area name according to type of preset to display string for how it is programmed report before showing it. 
        /// </summary>
        /// <param name="displayString">display string for whereprogrammed</param>
        /// <returns>appened string of displaystring and area/sharedscenename</returns>
        private string GetWhereProrgammingDisplayStringWithSharedScene(string displayString)
        {
            // Non-shared presets return the text unchanged. Shared ones get " - " plus the preset
            // name when the parent is a root-area parent, or the full path without the root area
            // otherwise: for example, "50%" becomes "50% - Lobby". The first child assignment can
            // override this. A chroma zone programmed for color yields "(" followed by the
            // original text with no area suffix, and DesignSpectrumTuning yields "(text) - area".
            string modifiedDisplayString = displayString;

            if (this.IsShared)
            {
                PresetAssignmentModelView presetModelView = this.ChildItemsForWhereProgrammed.OfType<PresetAssignmentModelView>().FirstOrDefault();

                string areaDisplayString = this.ParentModelView is IRootAreaParentModelView ? this.Name : this.FullPathWithoutRootArea;

                modifiedDisplayString = string.Format("{0} - {1}", modifiedDisplayString, areaDisplayString);

                if (presetModelView != null)
                {
                    if (presetModelView.IsChromaZoneProgrammedForColor)
                    {
                        modifiedDisplayString = "(" + displayString;
                    }
                    else if (presetModelView.AssignmentCommandType == AssignmentCommandType.DesignSpectrumTuning)
                    {
                        modifiedDisplayString = string.Format("({0}) - {1}", displayString, areaDisplayString);
                    }
                }
            }

            return modifiedDisplayString;
        }

        /// <summary>
        /// This function will check whether preset does not have any PresetAssignment and preset is shared. It will return true if it is not applied on anything. 
        /// </summary>
        internal bool WhereProgrammedReportForSharedScene()
        {
            // True only when no children were collected, whether or not the preset is shared.
            // TraverseWhereProgrammedTree uses it to skip adding a node.
            return this.ChildItemsForWhereProgrammed.Count == 0;
        }

        /// <summary>
        /// This function will call recursively to check whether any preset is shared and have applied on Programming, TimeClock, Sequence or Occupancy etc.
        /// </summary>
        public void AddChildForSharedScene()
        {
            // Pushes this preset into the child lists of its triggers and referencing programming
            // models, with the Unknown display type. Nothing is added to this preset's own
            // children.
            this.AddPresetToAssociatedObjectsChildList(WhereProgrammedDisplayObjectType.Unknown);
        }
        #endregion
    }
}
